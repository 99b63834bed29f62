/// <summary>
/// List header cell showing the localized name that LTSkillManager.GetTypeDesc returns for a skill
/// type.
/// </summary>
public class SkillCollectionTitleView : Framework.ListViewCell {
	[UIBind("title")]
	public UnityEngine.UI.Text title;

	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}

	public void UpdateUI(int skillType) {
		this.title.text = Framework.Singleton<LTSkillManager>.Instance.GetTypeDesc(skillType);
	}
}
