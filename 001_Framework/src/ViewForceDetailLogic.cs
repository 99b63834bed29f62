/*
 * Drives the force detail view. StartBegin totals the defending and injured soldiers of the
 * current city. Bind writes those totals and other city figures into the bound texts and installs
 * a fresh list adapter. RefreshDialog repeats that sequence on the live view, reached through the
 * static instance.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
/// <summary>
/// 部队明细，实现逻辑控制。
/// </summary>
public class ViewForceDetailLogic : UIViewDataBind
{
	public static ViewForceDetailLogic instance;
	int armyCount;
	int woundedArmyCount;

	/// <summary>
	/// Yields nothing; the totals it shows come from the most recent StartBegin.
	/// </summary>
	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "force_num":
			dataBind.Text.text = armyCount.ToString ();
			break;
		case "force_cost":
			dataBind.Text.text = ANetModulesDataAtlas.cityDic [ANetModulesDataAtlas.currentCityId].foodConsuming.ToString () + "/h";
			break;
		case "force_totalMarch":
			// The march count adds the static troops of every garrison type to the player's
			// expedition troops.
			List<WorldTroop> list = WorldTroop.GetMyStaticTroopsByType (WorldTroop.GarrisonInfoType.All, WorldTroop.SortType.None, 0, 0);
			List<WorldExpeditionTroop> list1 = WorldExpeditionTroop.GetSelfExpeditionInfoList ();
			int cout = list.Count + list1.Count;
			dataBind.Text.text = cout.ToString();
			break;
		case "woundedSoldier":
			dataBind.Text.text = woundedArmyCount.ToString();
			break;
		case "force_list":
			// Removes any existing adapter and adds a new one, so each binding starts clean;
			// Unity's Destroy takes effect at the end of the frame.
			ViewForceDetailAdapter adapter = dataBind.GetComponent<ViewForceDetailAdapter>();
			if (adapter != null)
				Destroy (adapter);
			adapter = dataBind.gameObject.AddComponent<ViewForceDetailAdapter>();
			ListViewPro listView = dataBind.GetComponent<ListViewPro> ();
			listView.Adapter = adapter;
			// Swaps the open and closed arrows on the expanded main cell and always returns true.
			listView.OnItemExtendChange = (List<GameObject> mainitemList, int mainIndex, bool isOpen) => {
				ViewForceDetailSoldierMapper mapper = mainitemList[mainIndex].GetComponent<ViewForceDetailSoldierMapper>();
				if(isOpen) {
					mapper.open.SetActive(true);
					mapper.close.SetActive(false);
				}
				else {
					mapper.open.SetActive(false);
					mapper.close.SetActive(true);
				}
				return true;
			};
			break;
		}
		yield break;
	}

	public override void StartBegin ()
	{
		instance = this;
		armyCount = 0;
		woundedArmyCount = 0;
		// Adds up counts across every army entry of the current city; states other than defend and
		// injured are skipped.
		foreach(var v in ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic)
		{
			foreach(var city in v.Value)
			{
				if(city.Key == ZaldeVexConst.ArmyState.defend)
				{
					armyCount += city.Value.count;
				}
				else if(city.Key == ZaldeVexConst.ArmyState.injured)
				{
					woundedArmyCount += city.Value.count;
				}
			}
		}
	}

	public static void RefreshDialog ()
	{
		// Needs a spawned view, since instance is used without a check. The adapter is read again
		// after RefreshDataBind because rebinding force_list replaces it with a new component.
		DataBind dataBind = instance.GetDataBind ("force_list");
		ListViewPro listView = dataBind.GetComponent<ListViewPro> ();
		ViewForceDetailAdapter velocity = listView.Adapter as ViewForceDetailAdapter;
		velocity.OnDestroy ();
		instance.StartBegin ();
		instance.RefreshDataBind ();
		velocity = listView.Adapter as ViewForceDetailAdapter;
		velocity.Initialize ();
		listView.RefreshMinorCells (null);
		velocity.RefreshMainCells ();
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
