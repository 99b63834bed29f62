/*
 * Fills the upgrade dialog for the union warehouse held in
 * ANetModulesDataAtlas.currentWorldObject. StartBegin copies the level, and for warehouse objects
 * the max level, cost table and next build time. Bind then shows the level, requirements and
 * timers; most cases depend on whether the level is below maxLevel. The contribution case records
 * in isRequireOK whether the union's donation covers the cost, and StartEnd uses it to enable or
 * grey the upgrade button. All three buttons close the dialog when clicked.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Framework;
using System.Collections.Generic;

public class ViewUnionStorageLevelUpLogic: UIViewDataBind
{
	private static ViewUnionStorageLevelUpLogic instance;

	/// <summary>
	/// Stays -1 until StartBegin reads the world object's level.
	/// </summary>
	public int currentLevel = -1;
	public int maxLevel = 0;
	public int nextLevelTime = 0;
	public Dictionary<string, long>  costdic;
	/// <summary>
	/// Only the require_num6 case changes it; it stays true if that case never runs.
	/// </summary>
	private bool isRequireOK = true;
	public WorldObjectUnionStorage unionStorage;
	private Button upgradeButton;
	
	public static ViewUnionStorageLevelUpLogic Instance {
		get { 
			return instance; 
		}
	}
	
	public override void Awake ()
	{
		AUIManager.CloseDialog(PlayerPanelType.modulesDialogWorld.ToString());
		instance = this;
		base.Awake ();
	}

	public override void StartBegin()
	{
		currentLevel = ANetModulesDataAtlas.currentWorldObject.GetLevel ();
		if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_WAREHOUSE) {
			// For any other object type, costdic stays null and maxLevel stays 0, so the
			// level-below-max cases take their maxed branch.
			unionStorage = ANetModulesDataAtlas.currentWorldObject as WorldObjectUnionStorage;
			costdic = unionStorage.costdic;
			maxLevel = unionStorage.maxLevel;
			nextLevelTime = unionStorage.nextConstuctTime;
		}
	}
	
	public override IEnumerator<float>  Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "buid_lvl":
			// A level below 1 hides the level label entirely.
			if(ANetModulesDataAtlas.currentWorldObject.GetLevel () < 1)
			{
				dataBind.gameObject.SetActive(false);
				yield break;
			}
			dataBind.gameObject.SetActive(true);
			dataBind.Text.text = string.Format("{0}/{1}", currentLevel, maxLevel);
			break;
		case "requirelayout":
			if (ANetModulesDataAtlas.currentWorldObject.GetLevel () < maxLevel) {
				dataBind.gameObject.SetActive (true);
			} else {
				dataBind.gameObject.SetActive (false);
			}
			break;
		case "text_Maxed":
			if (ANetModulesDataAtlas.currentWorldObject.GetLevel () < maxLevel) {
				dataBind.gameObject.SetActive (false);
			} else {
				dataBind.gameObject.SetActive (true);
			}
			break;
		case "require_num6":
			if (ANetModulesDataAtlas.currentWorldObject.GetLevel () < maxLevel) {
				// Compares the "allianceContr" cost with the union's donation: a cost of 2000
				// against 1500 shows red text and blocks the upgrade in StartEnd.
				long unionContri = costdic["allianceContr"];
				long currentUnionContri = UnionInfo.UserUnion.donation;
				if(unionContri>currentUnionContri){
					isRequireOK = false;
					dataBind.Text.text ="<color=red>"+unionContri.ToString()+"</color>";
				}else{
					isRequireOK = true;
					dataBind.Text.text =unionContri.ToString();
				}
			} else {
                dataBind.gameObject.SetActive(false);
			}
			break;
		case "time_num_build":
			{
				//判断再往下升级需要多长建造时间
				int time = WorldFortress.GetLevelUpTime(currentLevel);
				dataBind.Text.text = RATime.SecondsAsFormattedString(time);
			}
			break;
		case "time_num_upgrade":
			if (ANetModulesDataAtlas.currentWorldObject.GetLevel () < maxLevel) {
				dataBind.Text.text = RATime.SecondsAsFormattedString(nextLevelTime);
			} else {
				dataBind.gameObject.SetActive (false);
			}
			break;
		case "time_num_delete":
			{
				// Kept so UpdateLabelTime can write the countdown into it.
				deleteTime = dataBind.GetComponent<Text> ();
			}
			break;
		}
	}

	public override void BindModule (DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
			case "Btn_lvUp"://升级按钮
				// Stored so StartEnd can grey or enable it.
				upgradeButton = button;
				CloseUpLevelDialog (button);
				break;
			case "btn_delete"://拆除
				CloseUpLevelDialog (button);
				break;
			case "Btn_cancel"://取消
				CloseUpLevelDialog (button);
				break;
        }
    }

	public void CloseUpLevelDialog(Button button){
		button.onClick.AddListener (() => {
			AUIManager.CloseDialog (PlayerPanelType.allianceStorehouse_upgrade.ToString ());
		});
	}

	public override void StartEnd()
	{
		Text upandLowText = ZaldeVexTools.FindDeepChild (transform, "info").GetComponent<Text> ();
		if (isRequireOK) {
			ZaldeVexTools.MakeButtonNormal (upgradeButton);
		} else {
			ZaldeVexTools.MakeButtonGrey (upgradeButton);
		}
		if (ANetModulesDataAtlas.currentWorldObject.GetLevel () < maxLevel) {
			string content = RedAlertTools.GetStringContentSafe("txt_storehouse");
			// Below max, the txt_storehouse text shows the next level (level 3 shows 4); at max,
			// the existing info text is formatted with the current level.
			upandLowText.text = string.Format(content, currentLevel + 1);
		} else {
			if(ANetModulesDataAtlas.currentWorldObject.GetLevel () >= maxLevel)
			{
				ZaldeVexTools.MakeButtonGrey (upgradeButton);
			}
			upandLowText.text = string.Format (upandLowText.text, currentLevel);
		}
	}
	
	public Text deleteTime ;
	/// <summary>
	/// 更新倒计时
	/// </summary>
	public void UpdateLabelTime()
	{
		BuildingTimer mytimer =ANetModulesDataAtlas.currentWorldObject.GetBuildTimer() ;
		GameTimer localTimerData =mytimer.linkTimer;
		int timeSeconds = 0;
		// If no linked timer exists, the label shows zero seconds.
		if (localTimerData != null) {
			timeSeconds = (int)localTimerData.leftSeconds;
		}
		deleteTime.text = RATime.SecondsAsFormattedString (timeSeconds);
	}

	public override void OnSpawn (){
		instance = this;
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance = null;
	}
}
