/*
 * Handlers for the tech centre's research screen. SelectBuilding stores a building of the current
 * city in ANetModulesDataAtlas.currentBuilding and reports whether one was found. The research,
 * cancel and gold-acceleration handlers take no target of their own and leave the choice of
 * building and tech to state held by their logic classes.
 */
using Framework;

public static partial class ACustomExpression
{
    #region Building -> TechCenter research
    /// <summary>
    /// 选中当前城市中的某种建筑（ANetModulesDataAtlas.currentBuilding）：SelectBuilding(TechCenter)
    /// </summary>
    public static object SelectBuilding(object[] args)
    {
        ProtoExpression.CheckArgCount("SelectBuilding", args, new string[] { "buildingId" });
        string buildingId = args[0].ToString();
        // Indexing the dictionary throws KeyNotFoundException if currentCityId is not one of
        // cityDic's keys.
        CityInfo city = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        // This is a linear search in which the first building whose buildingID matches wins. When
        // none matches, currentBuilding keeps its previous value and false is returned.
        foreach (BuildingInfo info in city.buildingDataDic.Values)
        {
            if (info.buildingID == buildingId)
            {
                ANetModulesDataAtlas.currentBuilding = info;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 研究选中的科技：ResearchTech(0) 开始研究，ResearchTech(1) 立即完成
    /// </summary>
    public static object ResearchTech(object[] args)
    {
        ProtoExpression.CheckArgCount("ResearchTech", args, new string[] { "state" });
        // int.Parse throws on a non-numeric argument, and the parsed number is passed on
        // unchecked.
        ViewResearchTechLevelUpLogic.Research(int.Parse(args[0].ToString()));
        return 0;
    }

    /// <summary>
    /// 取消研究：CancelResearch()
    /// </summary>
    public static object CancelResearch(object[] args)
    {
        ProtoExpression.CheckArgCount("CancelResearch", args);
        ViewResearchTechLevelUpLogic.CancelResearch();
        return 0;
    }

    /// <summary>
    /// 用金币完成当前建筑的倒计时（研究加速）：AccelerateGold()
    /// </summary>
    public static object AccelerateGold(object[] args)
    {
        ProtoExpression.CheckArgCount("AccelerateGold", args);
        ViewLevelUpLogic.SendAccGoldMessage();
        return 0;
    }
    #endregion
}
