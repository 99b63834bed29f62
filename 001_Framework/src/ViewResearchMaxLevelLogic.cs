/*
 * Shows a tech from the tech tree at its current level only: its name, icon, description, level
 * out of maxPoints and current effect. StartBegin takes the tech selected in
 * ViewTechOrSkillTreeLogic and loads its level and upgrade row, and Bind then fills the bound
 * texts and the icon. The static instance points to this view while it is spawned.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Talritec.UI;

public class ViewResearchMaxLevelLogic : UIViewDataBind {

	public int techLevel = 0;
	public Tech tech;
	public Techupgrade currentTechUpgradeInfo;

	public static ViewResearchMaxLevelLogic instance;

	public override void Awake() {
		ViewResearchMaxLevelLogic.instance = this;
		base.Awake();
	}
	public override void StartBegin() {
		// The tech tree view must have set currentSelectedTech before this view starts; an
		// unlearned tech gets level 0 and a placeholder whose buffList[1] is "0".
		this.tech = ViewTechOrSkillTreeLogic.currentSelectedTech;
		if (ANetModulesDataAtlas.techDic.ContainsKey(this.tech.id))
		{
			this.techLevel = ANetModulesDataAtlas.techDic[this.tech.id];
			Singleton<AHostDataBuffer>.Instance.GetTechUpgradeByTechIDAndTeckLevel(this.tech.id, this.techLevel, out this.currentTechUpgradeInfo);
		}
		else
		{
			this.techLevel = 0;
			Techupgrade techUpgradeInfo = new Techupgrade();
			techUpgradeInfo.buffList = new List<string>();
			techUpgradeInfo.buffList.Add("x");
			techUpgradeInfo.buffList.Add("0");
			this.currentTechUpgradeInfo = techUpgradeInfo;
		}
	}

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case ("currentLevel_effect"):
				// buffList[1] is the effect value; datatype "2" formats it as a percentage with
				// one decimal.
				float currentValue = float.Parse(this.currentTechUpgradeInfo.buffList[1]);
				if (this.tech.datatype[0] == "2")
				{
					dataBind.Text.text = ZaldeVexTools.FloatToPercentString(currentValue, 1);
				}
				else
				{
					dataBind.Text.text = currentValue.ToString();
				}
				break;
			case ("tech_effect"):
				dataBind.Text.text = RedAlertTools.GetStringContentSafe(this.tech.description);
				break;
			case ("tech_icon"):
				// The icon id is resolved to an Iconlist row, whose folder name and uID locate the
				// sprite.
				Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(this.tech.iconId);
				dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);
				break;
			case ("tech_level"):
				// Shows the level over maxPoints, for example "10/10".
				dataBind.Text.text = L2RUtils.MergeStr(this.techLevel.ToString(), "/" + this.tech.maxPoints);
				break;
			case ("tech_name"):
				dataBind.Text.text = RedAlertTools.GetStringContentSafe(this.tech.name);
				break;
			case ("title"):
				dataBind.Text.text = RedAlertTools.GetStringContentSafe(this.tech.name);
				break;
		}
		yield break;
	}

	public override void OnSpawn()
	{
		instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		instance = null;
	}
}
