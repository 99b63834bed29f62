/*
 * Fills the skill tip from the static selectedSkill, which the learn dialog's skill buttons set
 * before the tip opens; selectedSkill must be non-null when the tip binds.
 */
using Framework;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ViewSoldierSkillTipsLogic : UIViewDataBind
{
	public static ViewSoldierSkillTipsLogic instance;
	/// <summary>
	/// This is shared static state rather than per-instance, so it holds the last skill picked.
	/// </summary>
	public static Skill selectedSkill;

	public override void Awake ()
	{
		instance = this;

		base.Awake ();
	}

	public override void StartBegin ()
	{

	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "skill_icon":
			Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist> (selectedSkill.skillicon);
			dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab (iconlist.foldername, iconlist.uID);
			break;

		case "skill_info":
			dataBind.Text.text = RedAlertTools.GetStringContentSafe(selectedSkill.skilldesc);
			break;

		case "skill_name":
			dataBind.Text.text = RedAlertTools.GetStringContentSafe(selectedSkill.name);
			break;
		}
		yield break;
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
