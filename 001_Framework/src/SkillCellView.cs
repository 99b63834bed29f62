/// <summary>
/// Shows one skill in a list cell: its remaining assembly count, name and icon, plus its activation
/// progress while it is inactive. StartBegin makes the button broadcast "SkillCellClick" with the
/// current SkillId. It also subscribes to "SkillDataChanged", so the cell redraws itself when a
/// server update names its skill. Destroy removes that same stored delegate.
/// </summary>
public class SkillCellView : Framework.ListViewCell {
	[UnityEngine.HideInInspector]
	[UIBind("text_num")]
	public UnityEngine.UI.Text _SkillCountText;

	[UIBind("text_name")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Text _SkillNameText;

	[UnityEngine.HideInInspector]
	[UIBind("text_progress")]
	public UnityEngine.UI.Text _SkillProgressText;

	[UIBind("skillIcon")]
	[UnityEngine.HideInInspector]
	public Framework.MyImage _SkillIcon;

	[UIBind("skillbtn")]
	[UnityEngine.HideInInspector]
	public UnityEngine.UI.Button _SkillBtn;

	/// <summary>
	/// Stored so Destroy can remove the exact delegate instance added in StartBegin.
	/// </summary>
	private System.Action<string> _EventSkillDataChanged;

	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}

	public override void StartBegin() {
		this._SkillBtn.AddSingleListener(delegate () {
			// SkillId is read at click time, so a cell refilled through UpdateUI reports the skill
			// it now shows.
			Framework.EventDispatcher.TriggerEvent<string>("SkillCellClick", this.SkillId);
		});
		this._EventSkillDataChanged = delegate (string skillId) {
			// The event carries every changed id, and ids for other cells are ignored.
			if (skillId != this.SkillId) {
				return;
			}
			this.UpdateUI(skillId);
		};
		Framework.EventDispatcher.AddEventListener<string>("SkillDataChanged", this._EventSkillDataChanged);
	}

	public override void Destroy() {
		base.Destroy();
		Framework.EventDispatcher.RemoveEventListener<string>("SkillDataChanged", this._EventSkillDataChanged);
	}

	public string SkillId {
		get;
		private set;
	}

	public void UpdateUI(string skillId) {
		this.SkillId = skillId;
		MireViaSkill skill = Framework.Singleton<LTSkillManager>.Instance.GetSkill(skillId);
		UnityEngine.UI.Text skillCountText = this._SkillCountText;
		object[] countParts = new object[3];
		// Remaining equals assemblyUpperLimit minus the number of armies using the skill, e.g. a
		// limit of 3 with 1 army shows "2/3".
		countParts[0] = skill.SkillData.assemblyUpperLimit - CardsManager.GetArmyIdWithSkillId(skillId).Count;
		countParts[1] = "/";
		countParts[2] = skill.SkillData.assemblyUpperLimit;
		skillCountText.text = L2RUtils.MergeStr(countParts);
		this._SkillNameText.text = RedAlertTools.GetStringContentSafe(skill.SkillData.skillName);
		Framework.ZaldeVexTools.SetImageSprite(this._SkillIcon, skill.Icon);
		// An active skill gets a normal icon and no progress text. An inactive one gets a grey
		// icon and GetActiveProgress followed by "%".
		if (skill.IsActive) {
			this._SkillIcon.SetGray(false);
			this._SkillProgressText.SetActive(false);
		} else {
			this._SkillIcon.SetGray(true);
			this._SkillProgressText.SetActive(true);
			UnityEngine.UI.Text skillProgressText = this._SkillProgressText;
			object[] progressParts = new object[2];
			progressParts[0] = skill.GetActiveProgress();
			progressParts[1] = "%";
			skillProgressText.text = L2RUtils.MergeStr(progressParts);
		}
	}
}
