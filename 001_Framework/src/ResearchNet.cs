/*
 * Handles two server pushes. Tech levels replace techDic. A city push replaces the city and the
 * gold amount in the data atlas. Each push first reads into the data atlas, and in a second phase
 * refreshes timers, the city map, notifications and any open research dialogs from that data.
 */
using Framework;
using Talritec.UI;

/// <summary>
/// 研究相关的服务器推送：科技等级（10008，同 TransTechDic）和城市（10009，研究开始、取消、完成、加速后）。
/// 研究（8）、取消（33）的发送与回复见 ViewResearchTechLevelUpLogic，金币加速（9）见 ViewLevelUpLogic / ButtonBuilding。
/// </summary>
public static class ResearchNet
{
    public const int SC_TECHS = 10008;
    public const int SC_CITY = 10009;

    /// <summary>
    /// 推送 10008：Int32 数量，各科技（String16 id，Int32 等级）
    /// </summary>
    [Net(1, 0, SC_TECHS)]
    public static void ReadTechs(NetStream reader)
    {
        // Cleared first, so techs absent from the push are removed rather than kept at an old
        // level.
        ANetModulesDataAtlas.techDic.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string techID = reader.ReadString16();
            // A repeated id keeps the last level read.
            ANetModulesDataAtlas.techDic[techID] = reader.ReadInt32();
        }
    }

    [Net(1, 1, SC_TECHS)]
    public static void OnTechs()
    {
        // The tech tree is only redrawn while its dialog is open.
        if (AUIManager.openedDialogs.ContainsKey("researchTechView"))
        {
            ViewTechOrSkillTreeLogic.instance.TechTreeRefresh();
        }
    }

    /// <summary>
    /// 推送 10009：城市（同登录里的 CityInfo），然后 Int32 金币
    /// </summary>
    [Net(1, 0, SC_CITY)]
    public static void ReadCity(NetStream reader)
    {
        CityInfo city = new CityInfo();
        city.ReadFromNet(reader);
        // Replaces any earlier CityInfo with the same ID.
        ANetModulesDataAtlas.cityDic[city.ID] = city;
        // Gold comes after the city in the stream, so it must be read after city.ReadFromNet.
        ANetModulesDataAtlas.userInfo.money = reader.ReadInt32();
        BuildingInfo current;
        // currentBuilding is pointed at the new BuildingInfo with the same dataBaseId, so screens
        // that hold it see the pushed data. If the building is not in this city, the old object is
        // kept.
        if (ANetModulesDataAtlas.currentBuilding != null && city.buildingDataDic.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId, out current))
        {
            ANetModulesDataAtlas.currentBuilding = current;
        }
    }

    [Net(1, 1, SC_CITY)]
    public static void OnCity()
    {
        CityInfo city = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        foreach (BuildingInfo info in city.buildingDataDic.Values)
        {
            // Timers are rebuilt for every building of the current city.
            TimerManager.SetBuildingTimer(info);
        }
        if (CityMapManager.instance != null)
        {
            CityMapManager.RefreshAllBuilding();
        }
        else
        {
            // 没有城市地图时只更新建筑数据
            foreach (BuildingInfo info in city.buildingDataDic.Values)
            {
                // Without a city map, the buildings are written straight into the host data
                // buffer, keyed by dataBaseId.
                Singleton<AHostDataBuffer>.Instance.BuildingDataDic[info.dataBaseId] = info;
            }
        }
        ANotifications.OnGoldChange();
        ANotifications.OnResouceOnceChange();
        ANotifications.OnBuildQueueChanged();
        if (AUIManager.openedDialogs.ContainsKey("researchTechView"))
        {
            ViewTechOrSkillTreeLogic.instance.TechTreeRefresh();
        }
        // An open level-up dialog is torn down and rebuilt in place, so it shows the new research
        // state.
        if (ViewResearchTechLevelUpLogic.instance != null && AUIManager.IsDialogOpen("researchTechLevelUp"))
        {
            ViewResearchTechLevelUpLogic.instance.Destroy();
            ViewResearchTechLevelUpLogic.instance.StartBegin();
            ViewResearchTechLevelUpLogic.instance.RefreshDataBind();
        }
    }
}
