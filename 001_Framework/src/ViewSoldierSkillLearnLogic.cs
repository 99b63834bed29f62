/*
 * Drives the dialog for one soldier type from the skill tree: it shows the soldier's skills, its
 * building and soldier prerequisites and its lock state, and it sends the unlock and point-reset
 * requests. Awake takes the soldier that ViewSoldierSkillTreeLogic has selected. BindModule and
 * Bind then read that soldier by key, using the static checks below against the host's building
 * data and the unlock map for the tree index that ViewSoldierSkillList stores. For each request,
 * one handler stores the reply byte in a static field and a second handler acts on it: on 0 the
 * unlock reply closes this dialog, and both replies refresh the skill and tree views.
 */
using System;
using Framework;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ViewSoldierSkillLearnLogic : UIViewDataBind
{
	/// <summary>
	/// Static handle to the live dialog, set by Awake and OnSpawn and cleared by OnDeSpawn.
	/// UnlockSoldier reads soldierID through it, so an instance must be alive when that call runs.
	/// </summary>
	public static ViewSoldierSkillLearnLogic instance;
	private Soldierstt soldiertt;
	private string soldierID;
	/// <summary>
	/// Carries the reply byte from UnlockSoldierHandler to UnlockSoldierHandlerDoEvent; it is
	/// static because both handlers are static.
	/// </summary>
	private static byte unlockSoldierResult;
	private static byte resetSoldierResult;

	public override void Awake ()
	{
		instance = this;
		// The tree view must store its selection before this dialog wakes, or soldiertt is null
		// and the next line throws.
		soldiertt = ViewSoldierSkillTreeLogic.currentSelectedSoldierstt;
        soldierID = soldiertt.id;
		base.Awake ();
	}

	public override void StartBegin ()
	{

	}

	/// <summary>
	/// Each skill button that exists gets a delegate that copies its skill into
	/// ViewSoldierSkillTipsLogic.selectedSkill, which the tips view reads when it binds. Skill
	/// slots beyond the count in skillID are hidden.
	/// </summary>
	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
		case "btn_lock":
			// The button stays usable unless prerequisites are met and the soldier is already
			// learned; only that combination greys and disables it.
			if (!IsPrebuildingAndPresoldierSatisfy (soldierID) || !IsLearned (soldierID)) {
				ZaldeVexTools.MakeButtonNormal (button);
				button.enabled=true;
			}
			else {
				ZaldeVexTools.MakeButtonGrey (button);
				button.enabled=false;
			}
			break;

		case "btn_skill1":
			if (soldiertt.skillID.Count >= 1) {
				dataBind.gameObject.SetActive (true);
				instance.actionInModuleBegin += delegate {
					ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill> (soldiertt.skillID[0]);
				};
			}
			else
				dataBind.gameObject.SetActive (false);
			break;

		case "btn_skill2":
			if (soldiertt.skillID.Count >= 2) {
				dataBind.gameObject.SetActive (true);
				instance.actionInModuleBegin += delegate {
						ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill> (soldiertt.skillID[1]);
				};
			}
			else
				dataBind.gameObject.SetActive (false);
			break;

		case "btn_skill3":
			if (soldiertt.skillID.Count >= 3) {
				dataBind.gameObject.SetActive (true);
				instance.actionInModuleBegin += delegate {
					ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill> (soldiertt.skillID [2]);
				};
			}
			else
				dataBind.gameObject.SetActive (false);
			break;
		}
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		// This local shadows the field; only text_need2 assigns it, to hold the prerequisite
		// soldier, so the other cases use this.soldiertt.
		Soldierstt soldiertt;
		Skill skill;
		Iconlist iconlist;

		string[] strs;
		Stringcontent stringcontent;
		ListView lv;

		switch (dataBind.key) {
		case "panel_noSkill":
			if (this.soldiertt.skillID.Count == 0)
				dataBind.gameObject.SetActive (true);
			else
				dataBind.gameObject.SetActive (false);
			break;

		// The panels split on two checks: panel_require shows while prerequisites are unmet,
		// panel_lock while they are met but the soldier is not learned, and panel_unlock and
		// panel_btn once they are met, with panel_unlock only when the soldier is also learned.
		case "panel_btn":
			if (IsPrebuildingAndPresoldierSatisfy (this.soldierID))
				dataBind.gameObject.SetActive (true);
			else
				dataBind.gameObject.SetActive (false);
			break;

		case "panel_lock":
			bool isLocked = !IsPrebuildingAndPresoldierSatisfy (this.soldierID) || IsLearned (this.soldierID);
			if (isLocked)
				dataBind.gameObject.SetActive (false);
			else
				dataBind.gameObject.SetActive (true);
			break;

		case "panel_require":
			if (IsPrebuildingAndPresoldierSatisfy (this.soldierID))
				dataBind.gameObject.SetActive (false);
			else
				dataBind.gameObject.SetActive (true);
			break;

		case "panel_unlock":
			bool isUnlocked = IsPrebuildingAndPresoldierSatisfy (this.soldierID) && IsLearned (this.soldierID);
			if (isUnlocked)
				dataBind.gameObject.SetActive (true);
			else
				dataBind.gameObject.SetActive (false);
			break;

		case "soldier_require":
			// The literal "ture" in precedingTech is the value the checks treat as having no
			// prerequisite soldier, so the second requirement row is hidden.
			if (this.soldiertt.precedingTech == "ture")
				dataBind.gameObject.SetActive (false);
			else
				dataBind.gameObject.SetActive (true);
			break;

		case "require_icon1":
			// This reads limitation[0] unconditionally, so the soldier needs at least one
			// limitation entry in the form "buildingId:level".
			dataBind.MyImage.SetImageSprite (this.soldiertt.limitation [0].Split(':')[0]);
			break;

		case "require_icon2":
			if (this.soldiertt.precedingTech != "ture")
				dataBind.MyImage.SetImageSprite (ADataAtlasManager.GetDataWithTypeById<Soldierstt> (this.soldiertt.precedingTech).iconId);
			break;

		case "require_tag1":
			// The two requirement tags test each prerequisite separately, so the player sees which
			// of the two is unmet.
			if (IsPrebuildingSatisfy (this.soldierID))
				iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> ("satisfy");
			else
				iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> ("Not_satisfied");
			dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab (iconlist.foldername, iconlist.uID);
			break;

		case "require_tag2":
			if (IsPresoldierSatisfy (this.soldierID))
				iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> ("satisfy");
			else
				iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> ("Not_satisfied");
			dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab (iconlist.foldername, iconlist.uID);
			break;

		case "skill_icon1":
			if (this.soldiertt.skillID.Count >= 1) {
				skill = ADataAtlasManager.GetDataWithTypeById<Skill> (this.soldiertt.skillID [0]);
				iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> (skill.skillicon);
				dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab (iconlist.foldername, iconlist.uID);
			}
			break;

		case "skill_icon2":
			if (this.soldiertt.skillID.Count >= 2) {
				skill = ADataAtlasManager.GetDataWithTypeById<Skill> (this.soldiertt.skillID [1]);
				iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> (skill.skillicon);
				dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab (iconlist.foldername, iconlist.uID);
			}
			break;

		case "skll_icon3":
			if (this.soldiertt.skillID.Count >= 3) {
				skill = ADataAtlasManager.GetDataWithTypeById<Skill> (this.soldiertt.skillID [2]);
				iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> (skill.skillicon);
				dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab (iconlist.foldername, iconlist.uID);
			}
			break;

		case "skill_name1":
			if (this.soldiertt.skillID.Count >= 1) {
				skill = ADataAtlasManager.GetDataWithTypeById<Skill> (this.soldiertt.skillID [0]);
				dataBind.Text.text = RedAlertTools.GetStringContentSafe(skill.name);
			}
			break;

		case "skill_name2":
			if (this.soldiertt.skillID.Count >= 2) {
				skill = ADataAtlasManager.GetDataWithTypeById<Skill> (this.soldiertt.skillID [1]);
				dataBind.Text.text = RedAlertTools.GetStringContentSafe(skill.name);
			}
			break;

		case "skill_name3":
			if (this.soldiertt.skillID.Count >= 3) {
				skill = ADataAtlasManager.GetDataWithTypeById<Skill> (this.soldiertt.skillID [2]);
				dataBind.Text.text = RedAlertTools.GetStringContentSafe(skill.name);
			}
			break;

		case "soldierName":
			dataBind.Text.text = RedAlertTools.GetStringContentSafe(this.soldiertt.armyName);
			break;

		case "soldier_icon":
			iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> (this.soldiertt.iconId);
			dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab (iconlist.foldername, iconlist.uID);
			break;

		case "soldier_info":
			dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(this.soldiertt.armydes);
			break;

		case "text_need1":
			strs = this.soldiertt.limitation[0].Split(':');
			// For a limitation "B:5", this shows the content of string id "B_name" with "5"
			// appended directly after it.
			dataBind.Text.text = ADataAtlasManager.GetDataWithTypeById<Stringcontent> (strs [0] + "_name").content + strs [1];
			break;

		case "text_need2":
			if (this.soldiertt.precedingTech != "ture") {
				soldiertt = ADataAtlasManager.GetDataWithTypeById<Soldierstt> (this.soldiertt.precedingTech);
				stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent> (soldiertt.armyName);
				dataBind.Text.text = stringcontent.content;
			}
			break;

		case "soldierProperty_list":
			lv = dataBind.GetComponentInChildren<ListView>();
			// The adapter is added only when the ListView's object lacks one, so binding again
			// does not stack adapters.
			if(lv.gameObject.GetComponent<ViewSoldierSkillLearnAdapter>()==null)
			{
				lv.Adapter = lv.gameObject.AddComponent<ViewSoldierSkillLearnAdapter>();
			}
			break;
		}
		yield break;
	}

	/// <summary>
	/// Returns true only if every "buildingId:level" entry in the soldier's limitation list is met
	/// by some owned building, and true for an empty list. int.Parse throws if the level part is
	/// not numeric.
	/// </summary>
	public static bool IsPrebuildingSatisfy(string soldierID)
	{
		var data = ADataAtlasManager.GetDataWithTypeById<Soldierstt>(soldierID);

        for (int i = 0; i < data.limitation.Count; ++i)
        {
            bool exist = false;
            string[] item = data.limitation[i].Split(':');
            // max tracks the highest level among owned buildings with this id. For example, with
            // the need "B:3" and two B buildings at levels 2 and 4, max ends at 4 and the entry
            // passes.
            int max = 0;
            foreach (var builddata in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
            {
                if (builddata.Value.buildingID == item[0] && builddata.Value.level >= max)
                {
                    exist = true;
                    max = builddata.Value.level;
                }
            }
            // exist separates "no such building" from a match at level 0.
            if (!exist || max < int.Parse(item[1]))
            {
                return false;
            }
        }
		return true;
	}

	/// <summary>
	/// Looks in the unlock map for the tree index that ViewSoldierSkillList.Start stores; that
	/// index is -1 until Start has run.
	/// </summary>
	public static bool IsPresoldierSatisfy(string soldierID)
	{
		var soldierData = ADataAtlasManager.GetDataWithTypeById<Soldierstt>(soldierID);
		bool isPresoldierSatisfy = false;

		if (soldierData.precedingTech == "ture")
			isPresoldierSatisfy = true;
		else if (ANetModulesDataAtlas.soldierUnlockInfoMapper[ViewSoldierSkillList.soldierSkillTreeIndex].armyUnlockMapper.ContainsKey (soldierData.precedingTech))
			isPresoldierSatisfy = true;
		else
			isPresoldierSatisfy = false;

		return isPresoldierSatisfy;
	}

	public static bool IsPrebuildingAndPresoldierSatisfy(string soldierID)
	{
		return (IsPrebuildingSatisfy(soldierID) && IsPresoldierSatisfy (soldierID));
	}

	/// <summary>
	/// A soldier counts as learned when its id is a key in the current tree's armyUnlockMapper.
	/// </summary>
	public static bool IsLearned(string soldierID)
	{
		if (ANetModulesDataAtlas.soldierUnlockInfoMapper[ViewSoldierSkillList.soldierSkillTreeIndex].armyUnlockMapper.ContainsKey (soldierID))
			return true;
		else
			return false;
	}

	/// <summary>
	/// Clears the saved production preference for the current army type before sending the unlock
	/// request.
	/// </summary>
	public static void UnlockSoldier()
	{
        PlayerPrefs.SetString("productPreference" + ViewSoldierProductItemsAdapter.ArmyTypeGetter(), string.Empty);
        PlayerPrefs.Save();
		ANetManager.SocketGameSend(writer => {
			// The same code 0x54 appears in the NetAttribute of both reply handlers below.
			writer.WriteInt32(0x54);
			writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
			writer.WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
			// Reads through instance, so this throws if the dialog has been despawned.
			writer.WriteString16(instance.soldierID);
		},
			delegate {
				ADebug.Log("UnlockSoldier message has been send");
			});
	}
	/// <summary>
	/// state is written as the message's last Int32; its reply code 0x55 matches the two reset
	/// handlers.
	/// </summary>
	public static void ResetSoldierPoints(int state)
	{
		ANetManager.SocketGameSend(delegate(NetStream writer) 
			{
				writer.WriteInt32(0x55);
				writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
				writer.WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
				writer.WriteInt32(state);
			},
			delegate
			{
				ADebug.Log("ResetSoldierPoints message has been send");
			}
		);
	}

	[NetAttribute(0,0,0x54)]
	public static void UnlockSoldierHandler(NetStream reader)
	{
		ADebug.Log("[UnlockSoldier responsed]");
		unlockSoldierResult = reader.ReadByte();
	}
	[NetAttribute(0,1,0x54)]
	public static void UnlockSoldierHandlerDoEvent()
	{
		// Only a result of 0 acts; it closes this dialog, then runs StartBegin before
		// RefreshDataBind so the skill view rebinds from fresh point data, and redraws the tree.
		// Any other byte does nothing.
		switch (unlockSoldierResult) {
		case 0:
			AUIManager.CloseDialog ("soldierSkill_learn");
			ViewSoldierSkillLogic.instance.StartBegin ();
			ViewSoldierSkillLogic.instance.RefreshDataBind ();
			ViewSoldierSkillTreeLogic.instance.SoldierSkillTreeRefresh ();
			break;

		default:
			break;
		}
	}

	[NetAttribute(0,0,0x55)]
	public static void ResetSoldierPointsHandler(NetStream reader)
	{
		ADebug.Log("[ResetSoldierPoints responsed]");
		resetSoldierResult = reader.ReadByte();
	}
	[NetAttribute(0,1,0x55)]
	public static void ResetSoldierPointsHandlerDoEvent()
	{
		// Unlike the unlock reply, this leaves the learn dialog open and only refreshes the skill
		// view and tree.
		switch (resetSoldierResult) {
		case 0:
			ViewSoldierSkillLogic.instance.StartBegin ();
			ViewSoldierSkillLogic.instance.RefreshDataBind ();
			ViewSoldierSkillTreeLogic.instance.SoldierSkillTreeRefresh ();
			break;
			
		default:
			break;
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
