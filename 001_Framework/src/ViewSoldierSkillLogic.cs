/*
 * Shows the current tree's skill points and the reset options. StartBegin copies each branch's
 * points out of the unlock map for the tree id of the current building, and Bind writes them into
 * the texts by key. The learn dialog's reply handlers call StartBegin and then RefreshDataBind
 * after a change.
 */
using Framework;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ViewSoldierSkillLogic : UIViewDataBind
{
	public static ViewSoldierSkillLogic instance;
	private List<int> branchPointsList = new List<int>();

	public override void Awake ()
	{
		instance = this;

		base.Awake ();
	}

	public override void StartBegin ()
	{
		// The list is cleared first because the reply handlers run StartBegin again on the same
		// instance.
		branchPointsList.Clear ();
		// Points are listed in the order the dictionary enumerates them; skill_point1 to
		// skill_point3 read indexes 0 to 2.
		foreach (KeyValuePair<int, int> item in ANetModulesDataAtlas.soldierUnlockInfoMapper[ViewSoldierSkillList.SoldierTreeIDGetter()].branchPointMapper)
			branchPointsList.Add(item.Value);
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "bottom_text":
			break;

		case "num_gold":
			// The reset item's goldPrice is used as a Shop id, and that entry's normalPrice is
			// what is shown.
			dataBind.Text.text = ADataAtlasManager.GetDataWithTypeById<Shop> (ADataAtlasManager.GetDataWithTypeById<Item> ("userArmy_resetting").goldPrice).normalPrice.ToString();
			break;

		case "skill_point1":
			dataBind.Text.text = branchPointsList [0].ToString();
			break;

		case "skill_point2":
			dataBind.Text.text = branchPointsList [1].ToString();
			break;

		case "skill_point3":
			dataBind.Text.text = branchPointsList [2].ToString();
			break;

		case "tech_list":
			break;

		case "title":
			break;

		case "total_point":
			dataBind.Text.text = ANetModulesDataAtlas.soldierUnlockInfoMapper[ViewSoldierSkillList.SoldierTreeIDGetter()].leftPoints.ToString();
			break;

		case "Panel_btn_prop":
			GameItem gameitem;
			// The item button and the gold button are exclusive: owning a "userArmy_resetting"
			// item shows the item button and hides the gold one.
			if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId ("userArmy_resetting", out gameitem))
				dataBind.gameObject.SetActive (true);
			else
				dataBind.gameObject.SetActive (false);
			break;

		case "Panel_btn_gold":
			if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId ("userArmy_resetting", out gameitem))
				dataBind.gameObject.SetActive (false);
			else
				dataBind.gameObject.SetActive (true);
			break;
		}
		yield break;
	}

	public override void StartEnd ()
	{
		// For the AirCom army type, the three stat labels are replaced with air-combat strings.
		if (ViewSoldierProductItemsAdapter.ArmyTypeGetter () == ZaldeVexConst.ArmyType.AirCom) {
			GetDataBind ("text_live").GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("fighter_attack_air");
			GetDataBind ("text_airdefense").GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("fighter_attack_ground");
			GetDataBind ("text_damage").GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("fighter_attack_city");
		}
	}

	public override void OnSpawn ()
	{
		instance = this;
		
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		
		instance = null;
	}
}
