/// <summary>
/// Dialog for one skill, opened in one of five states: Study, Upgrade, Equip, Hold or LookInto. The
/// state is stored and forwarded to the Dialog component. Create opens the prefab and calls
/// UpdateUI, which stores the skill, army and slot ids, fills the fixed info and then calls
/// UpdateEquipArmyInfo and UpdateLevelDesc. The buttons send skill operations through LTSkillProto
/// (0 to equip, 1 to unload after a confirmation, 2 to upgrade) or switch to SkillStudyView. A
/// "SkillOperation" reply of type 2 refreshes the level section in place.
/// </summary>
public class SkillDetailView : UIViewDataBind {
	public static readonly string STATE_STUDY = "Study";

	public static readonly string STATE_UPGRADE = "Upgrade";

	public static readonly string STATE_EQUIP = "Equip";

	public static readonly string STATE_HOLD = "Hold";

	public static readonly string STATE_LOOKINTO = "LookInto";

	[UIBind("text_title")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _SkillTitleText;

	[UnityEngine.HideInInspector]
	[UIBind("text_name")]
	public UnityEngine.UI.Text _SkillNameText;

	[UnityEngine.HideInInspector]
	[UIBind("img_icon")]
	public Framework.MyImage _SkillIconImg;

	[UnityEngine.HideInInspector]
	[UIBind("text_num")]
	public UnityEngine.UI.Text _SkillCountText;

	[UIBind("text_info1")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _SkillTypeText;

	[UnityEngine.HideInInspector]
	[UIBind("text_info2")]
	public UnityEngine.UI.Text _ArmyTypeText;

	[UIBind("text_info3")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _ValidDistanceText;

	[UIBind("text_info4")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _EquipArmyText;

	[UIBind("text_info5")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _TargetCountText;

	[UIBind("skillinfo1")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _CurrentSkillLevelDescText;

	[UIBind("skillinfo2")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _NextSkillLevelDescText;

	[UnityEngine.HideInInspector]
	[UIBind("next_level")]
	public UnityEngine.GameObject _NextLevelState;

	[UnityEngine.HideInInspector]
	[UIBind("btn_study")]
	public UnityEngine.UI.Button _BtnStudy;

	[UIBind("Btn_equip")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Button _BtnEquip;

	[UIBind("btn_unload")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Button _BtnEquipOff;

	/// <summary>
	/// Captured in StartBegin before any repositioning, so UpdateLevelDesc can restore the designed
	/// layout or offset from it.
	/// </summary>
	private UnityEngine.Vector3 _BtnEquipOffPos;

	[UnityEngine.HideInInspector]
	[UIBind("Btn_upgrade")]
	public UnityEngine.UI.Button _BtnUpgrade;

	private UnityEngine.Vector3 _BtnUpgradePos;

	[UIBind("state_levelup")]
	[UnityEngine.HideInInspector]
	public UnityEngine.GameObject _LevelUpState;

	[UnityEngine.HideInInspector]
	[UIBind("state_levelmax")]
	public UnityEngine.GameObject _LevelMaxState;

	[UIBind("number")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _UpgradeCostText;

	[UnityEngine.HideInInspector]
	[UIBind("number2")]
	public UnityEngine.UI.Text _SkillFragmentText;

	[UIBind("textleft_lv")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _CurrentSkillLevelText;

	[UnityEngine.HideInInspector]
	[UIBind("textright_lv")]
	public UnityEngine.UI.Text _NextSkillLevelText;

	[UnityEngine.HideInInspector]
	[UIBind("text_hold")]
	public UnityEngine.UI.Text _HoldText;

	[UnityEngine.HideInInspector]
	[UIBind("text_equip")]
	public UnityEngine.UI.Text _EquipText;

	private System.Action<int> _EventHandlerSkillOperation;

	public string SkillId {
		get;
		private set;
	}

	public string ArmyId {
		get;
		private set;
	}

	/// <summary>
	/// The slot id passed to Create. It is sent with the equip operation, and a value of 1 also
	/// changes icon greying and button layout.
	/// </summary>
	public int HoleId {
		get;
		private set;
	}

	public string State {
		get;
		private set;
	}

	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}

	/// <summary>
	/// The dialog is opened by prefab path here but closed elsewhere by the name "SkillDetailView".
	/// </summary>
	public static SkillDetailView Create(string armyId, int holdId, string skillId, string state) {
		Framework.Dialog dialog = Framework.AUIManager.OpenDialog("default/Game/Prefabs/UIView/SkillDetailView", null, null);
		SkillDetailView component = dialog.GetComponent<SkillDetailView>();
		component.UpdateUI(armyId, holdId, skillId, state);
		return component;
	}

	public override void StartBegin() {
		base.StartBegin();
		this._BtnStudy.AddSingleListener(delegate () {
			Framework.AUIManager.CloseDialog("SkillDetailView");
			SkillStudyView.Create(this.SkillId);
		});
		this._BtnEquip.AddSingleListener(delegate () {
			// Equip sends HoleId as the slot and closes both this dialog and the selection dialog
			// without waiting for the server reply.
			LTSkillProto.SendInstruction_SkillOperation(0, this.ArmyId, this.SkillId, this.HoleId);
			Framework.AUIManager.CloseDialog("SkillDetailView");
			Framework.AUIManager.CloseDialog("SkillSelectView");
		});
		// Operation 1 is sent only from the confirmation's sure action, and this dialog closes
		// only then.
		this._BtnEquipOff.AddSingleListener(delegate () {
			Cards armyWithId = CardsManager.GetArmyWithId(this.ArmyId);
			MireViaSkill skill = Framework.Singleton<LTSkillManager>.Instance.GetSkill(this.SkillId);
			SecondConfirmView item = SecondConfirmView.Create().SetTitleUseStringContent("text_Prompt", new object[0]);
			string infoKey = "info_unloadskill";
			object[] formatArgs = new object[2];
			formatArgs[0] = RedAlertTools.GetStringContentSafe(armyWithId.army.armyName);
			formatArgs[1] = RedAlertTools.GetStringContentSafe(skill.SkillData.skillName);
			SecondConfirmView secondConfirmView = item.SetInfoUseStringContent(infoKey, formatArgs);
			string tipsKey = "tips_unloadskill";
			formatArgs = new object[1];
			formatArgs[0] = "80%";
			secondConfirmView.SetTipsUseStringContent(tipsKey, formatArgs).SetSureAction(delegate () {
				LTSkillProto.SendInstruction_SkillOperation(1, this.ArmyId, this.SkillId, -1);
				Framework.AUIManager.CloseDialog("SkillDetailView");
			});
		});
		this._BtnEquipOffPos = this._BtnEquipOff.transform.localPosition;
		this._BtnUpgrade.AddSingleListener(delegate () {
			// Upgrade leaves the dialog open; the "SkillOperation" reply handler refreshes the
			// level text.
			LTSkillProto.SendInstruction_SkillOperation(2, this.ArmyId, this.SkillId, -1);
		});
		this._BtnUpgradePos = this._BtnUpgrade.transform.localPosition;
		this._EventHandlerSkillOperation = delegate (int type) {
			// Only type 2 is handled here; the other operation replies are ignored by this dialog.
			if (2 == type) {
				this.UpdateLevelDesc();
				RedAlertTools.ShowEffectTips("skill_up_success");
			}
		};
		Framework.EventDispatcher.AddEventListener<int>("SkillOperation", this._EventHandlerSkillOperation);
	}

	public override void Destroy() {
		base.Destroy();
		Framework.EventDispatcher.RemoveEventListener<int>("SkillOperation", this._EventHandlerSkillOperation);
	}

	public void UpdateUI(string armyId, int holdId, string skillId, string state) {
		this.SkillId = skillId;
		this.ArmyId = armyId;
		this.HoleId = holdId;
		// State has to be set first, because UpdateEquipArmyInfo and UpdateLevelDesc branch on it.
		this.SetDialogState(state);
		MireViaSkill skill = Framework.Singleton<LTSkillManager>.Instance.GetSkill(skillId);
		UnityEngine.UI.Text skillTitleText = this._SkillTitleText;
		UnityEngine.UI.Text skillNameText = this._SkillNameText;
		string stringContentSafe = RedAlertTools.GetStringContentSafe(skill.SkillData.skillName);
		skillNameText.text = stringContentSafe;
		skillTitleText.text = stringContentSafe;
		Framework.ZaldeVexTools.SetImageSprite(this._SkillIconImg, skill.Icon);
		// The icon is grey only when the skill is inactive and holdId is not 1.
		this._SkillIconImg.SetGray(!skill.IsActive && 1 != holdId);
		this._SkillTypeText.text = Framework.Singleton<LTSkillManager>.Instance.GetTypeDesc(skill.SkillData.skillType);
		this._ArmyTypeText.text = Framework.Singleton<LTSkillManager>.Instance.GetArmyTypeDesc(skill.SkillData.armsTypeLimit);
		this._ValidDistanceText.text = skill.SkillData.range.ToString();
		if (skill.SkillData.effectTargetCount != null && skill.SkillData.effectTargetCount.Count > 0) {
			// Only the first effectTargetCount entry is shown, with colons turned into dashes,
			// e.g. "1:3" becomes "1-3".
			this._TargetCountText.text = skill.SkillData.effectTargetCount[0].Replace(":", "-");
		} else {
			this._TargetCountText.text = string.Empty;
		}
		// The hold and equip labels both get the same formatted text built from
		// assemblyUpperLimit.
		this._HoldText.text = (this._EquipText.text = Framework.ZaldeVexTools.GetStringContentFormat("xinjineng_jnyjcg", new object[]
		{
			skill.SkillData.assemblyUpperLimit.ToString()
		}));
		this.UpdateEquipArmyInfo();
		this.UpdateLevelDesc();
	}

	private void UpdateLevelDesc() {
		// The level defaults to 1. It is read from the army's slot only when ArmyId is set and
		// State is not Equip, so an Equip dialog always shows level 1.
		int skillLevel = 1;
		if (this.ArmyId != null && SkillDetailView.STATE_EQUIP != this.State) {
			Cards armyWithId = CardsManager.GetArmyWithId(this.ArmyId);
			if (armyWithId != null) {
				skillLevel = armyWithId.GetSkillSlot(this.SkillId).skillLevel;
			}
		}
		MireViaSkill skill = Framework.Singleton<LTSkillManager>.Instance.GetSkill(this.SkillId);
		// Max level is reached when the next level would exceed levelUpperLimit, e.g. a limit of 5
		// at level 5 gives 6 > 5 and shows the max state, while level 4 shows the upgrade state.
		if (skillLevel + 1 > skill.SkillData.levelUpperLimit) {
			this._LevelUpState.SetActive(false);
			this._LevelMaxState.SetActive(true);
		} else {
			this._LevelUpState.SetActive(true);
			this._LevelMaxState.SetActive(false);
		}
		int nextLevel = skillLevel + 1;
		this._CurrentSkillLevelText.text = "LV." + skillLevel;
		this._NextSkillLevelText.text = "LV." + nextLevel;
		this._CurrentSkillLevelDescText.text = skill.GetDesc(skillLevel);
		this._NextSkillLevelDescText.text = skill.GetDesc(nextLevel);
		// The next-level panel appears only when LevelUpCostDict has an entry for the next level.
		this._NextLevelState.SetActive(skill.LevelUpCostDict.ContainsKey(skillLevel + 1));
		int count = skill.SkillData.assemblyUpperLimit - CardsManager.GetArmyIdWithSkillId(this.SkillId).Count;
		// LookInto and Upgrade show "LV." plus the level; every other state shows the remaining
		// count as free/limit.
		this._SkillCountText.text = ((!(this.State == SkillDetailView.STATE_LOOKINTO) && !(this.State == SkillDetailView.STATE_UPGRADE)) ? L2RUtils.MergeStr(new object[]
		{
			count,
			"/",
			skill.SkillData.assemblyUpperLimit
		}) : ("LV." + skillLevel));
		// The cost is indexed by the current level, so the dictionary must hold that key even at
		// max level. E.g. a cost of 500 with 300 exp shows the exp in red and greys the upgrade
		// button.
		this._UpgradeCostText.text = skill.LevelUpCostDict[skillLevel].ToString();
		string hex = (skill.LevelUpCostDict[skillLevel] > ANetModulesDataAtlas.userInfo.ArmySkillExp) ? "FF0000FF" : "FFFFFFFF";
		this._SkillFragmentText.text = L2RUtils.MergeColorLabel(hex, ANetModulesDataAtlas.userInfo.ArmySkillExp.ToString());
		this._BtnUpgrade.GetComponent<Framework.MyImage>().SetGray(ANetModulesDataAtlas.userInfo.ArmySkillExp < skill.LevelUpCostDict[skillLevel]);
		// In Upgrade state with slot 1, unload is hidden and upgrade is centred at x 0. At max
		// level, unload is centred. Otherwise both buttons show, and upgrade returns to its
		// captured position.
		if (SkillDetailView.STATE_UPGRADE == this.State && 1 == this.HoleId) {
			this._BtnEquipOff.SetActive(false);
			this._BtnUpgrade.transform.localPosition = new UnityEngine.Vector3(0f, this._BtnUpgradePos.y, this._BtnUpgradePos.z);
		} else if (skillLevel + 1 > skill.SkillData.levelUpperLimit) {
			this._BtnEquipOff.SetActive(true);
			this._BtnEquipOff.transform.localPosition = new UnityEngine.Vector3(0f, this._BtnEquipOffPos.y, this._BtnEquipOffPos.z);
		} else {
			this._BtnEquipOff.SetActive(true);
			this._BtnUpgrade.transform.localPosition = this._BtnUpgradePos;
		}
	}

	/// <summary>
	/// With an ArmyId and a non-Equip state, only that army's name is shown. Otherwise every army
	/// using the skill is listed, comma-separated. A non-empty result is wrapped in brackets; an
	/// empty one leaves the label empty.
	/// </summary>
	private void UpdateEquipArmyInfo() {
		System.Collections.Generic.List<string> armyIdWithSkillId = CardsManager.GetArmyIdWithSkillId(this.SkillId);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (this.ArmyId != null && SkillDetailView.STATE_EQUIP != this.State) {
			Cards armyWithId = CardsManager.GetArmyWithId(this.ArmyId);
			if (armyWithId != null) {
				stringBuilder.Append(RedAlertTools.GetStringContentSafe(CardsManager.GetArmyWithId(this.ArmyId).army.armyName));
			}
		} else if (armyIdWithSkillId != null && 0 != armyIdWithSkillId.Count) {
			for (int i = 0; i < armyIdWithSkillId.Count; i++) {
				stringBuilder.Append(RedAlertTools.GetStringContentSafe(CardsManager.GetArmyWithId(armyIdWithSkillId[i]).army.armyName));
				if (i != armyIdWithSkillId.Count - 1) {
					stringBuilder.Append(",");
				}
			}
		}
		string text = stringBuilder.ToString();
		this._EquipArmyText.text = (string.IsNullOrEmpty(text) ? string.Empty : string.Format("[{0}]", text));
	}

	private void SetDialogState(string state) {
		this.State = state;
		// GetComponent is called on this GameObject, so the prefab must carry a Framework.Dialog
		// next to this view.
		base.gameObject.GetComponent<Framework.Dialog>().SetDialogState(state);
	}
}
