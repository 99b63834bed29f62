using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "build a new building" dialog of an empty slot: the list of buildings the slot allows (ViewBuildingItemsAdapter),
/// the selected one's name, description and time, and the build / build-at-once buttons.
/// </summary>
public class ViewBuildingLogic : UIViewDataBind
{
    public static ViewBuildingLogic instance;
    //1: build, 2: build at once with gold (the way ViewLevelUpLogic.Build is asked after a queue is bought)
    public static int buildState = 0;
    public static Button buildingBtn;
    public static Button buildingFastBtn;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        Building building = ViewBuildingItemsAdapter.selectedBuilding;
        switch (dataBind.key)
        {
            case "building_list":
                ListView listView = dataBind.GetComponentInChildren<ListView>();
                listView.Adapter = listView.gameObject.AddComponentSafe<ViewBuildingItemsAdapter>();
                break;
            case "building_name":
                dataBind.Text.text = building == null ? "" : RedAlertTools.GetStringContentSafe(building.buildingName);
                break;
            case "building_desc":
                dataBind.Text.text = building == null ? "" : RedAlertTools.GetStringContentSafe(building.buildingDescription);
                break;
            case "time":
                if (building != null)
                {
                    Buildinglevel level = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[0]);
                    dataBind.Text.text = RATime.SecondsAsFormattedString((int)(level.time / BuffAtlas.GetPowerLoadBuff(true)));
                }
                break;
            case "btn_build":
                buildingBtn = dataBind.GetComponent<Button>();
                buildingBtn.onClick.RemoveAllListeners();
                buildingBtn.onClick.AddListener(() =>
                {
                    buildState = 1;
                    ViewLevelUpLogic.Build(1);
                });
                break;
            case "btn_buildFast":
                buildingFastBtn = dataBind.GetComponent<Button>();
                buildingFastBtn.onClick.RemoveAllListeners();
                buildingFastBtn.onClick.AddListener(() =>
                {
                    buildState = 2;
                    ViewLevelUpLogic.Build(2);
                });
                break;
        }
        yield break;
    }

    /// <summary>
    /// Shows the building selected in the list.
    /// </summary>
    public void Init()
    {
        RefreshDataBind("building_name");
        RefreshDataBind("building_desc");
        RefreshDataBind("time");
    }

    /// <summary>
    /// The text of the guide dialog's "expected to finish": what the building is doing (its server state) and the time still needed.
    /// </summary>
    public static string GetMsgUpgradeNeedTime(BuildingUpdateInfo.LogType logType, int remainSeconds)
    {
        string time = RATime.SecondsAsFormattedString(remainSeconds);
        if (logType == BuildingUpdateInfo.LogType.Building)
        {
            return RedAlertTools.GetStringContentSafe("txt_levelUp") + " " + time;
        }
        return time;
    }

    /// <summary>
    /// True if the city has a building buildingID of level or higher (a building's prerequisite).
    /// </summary>
    public static bool TrySearchForPreBuilding(string buildingID, int level)
    {
        if (string.IsNullOrEmpty(buildingID) || level <= 0)
        {
            return true;
        }
        foreach (KeyValuePair<long, BuildingInfo> item in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
        {
            if (item.Value.buildingID == buildingID && item.Value.level >= level)
            {
                return true;
            }
        }
        return false;
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        buildState = 0;
        instance = null;
    }
}
