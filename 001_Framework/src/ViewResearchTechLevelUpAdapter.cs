/*
 * Supplies the rows of the tech level-up list. Initialize builds researchCellList from the
 * building's research state and from the next upgrade's techLimit and researchCostList, then looks
 * up the research timer. GetCount and FillItemData read that list to fill each
 * ViewResearchTechLevelUpCellMapper. The time row hooks SetTimer and Refresh onto the timer,
 * Refresh rebuilds ViewResearchTechLevelUpLogic when the timer finishes, and OnDestroy removes
 * both handlers.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewResearchTechLevelUpAdapter : ListDataAdapter
{
    /// <summary>
    /// Static, so it holds the time label of the last time row filled by any adapter, and SetTimer
    /// writes there.
    /// </summary>
    static Text timerText;
    public List<ResearchCellData> researchCellList = new List<ResearchCellData>();
    Framework.Timer timer;

    public override void Initialize()
    {
        // Cleared so that each Initialize call rebuilds the rows rather than adding to them.
        researchCellList.Clear();
        Techupgrade tp = ViewResearchTechLevelUpLogic.instance.nextTechUpgradeInfo;
        Research res = ((global::Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]);
        if (res.state == 1)
        {
            string desc = RedAlertTools.GetStringContentSafe(ADataAtlasManager.GetDataWithTypeById<Tech>(res.techID).name);
            // While research runs (state 1), the first row names the tech being researched and
            // shows the time and speed-up panels.
            researchCellList.Add(new ResearchCellData(null, desc, true, false, true, false));
        }
        // With no upgrade info the loop runs over an empty list. Each entry is type:id:level, and
        // a level that is not a number leaves i at 0.
        foreach (string str in tp != null ? tp.techLimit : new List<string>())
        {

            string[] s2;
            s2 = str.Split(new char[] { ':' });
            string limtionTypeId = s2[0];
            string limtionitemId = s2[1];
            int i = 0;
            int.TryParse(s2[2], out i);

            string desc = null;
            switch (limtionTypeId)
            {
                case "buildinglevel":
                    var b = ADataAtlasManager.GetDataWithTypeById<Building>(limtionitemId);
                    Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(b.buildingIconID);
                    desc = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(b.buildingName).content + i.ToString();
                    //这些 需要最高级别的建筑， 从城市的建筑map 找到
                    int ccc = 0;
                    foreach (System.Collections.Generic.KeyValuePair<long, BuildingInfo> pair in AHostDataBuffer.Instance.BuildingDataDic)
                    {
                        if (pair.Value.buildingID == limtionitemId)
                        {
                            if (pair.Value.level >= ccc)
                            {
                                ccc = pair.Value.level;
                            }
                        }
                    }
                    researchCellList.Add(new ResearchCellData(icon, desc, false, ccc >= i, false, false));
                    continue;
                case "techupgrade":
                    var t = ADataAtlasManager.GetDataWithTypeById<Tech>(limtionitemId);
                    desc = ZaldeVexTools.GetStringContentFormat(t.name) + i.ToString();
                    // Satisfied only when techDic holds the required tech with at least i points.
                    researchCellList.Add(new ResearchCellData(null, desc, false, ANetModulesDataAtlas.techDic.ContainsKey(limtionitemId) ? ANetModulesDataAtlas.techDic[limtionitemId] >= i : false, false, false));
                    continue;
                // Limit types not listed add no row.
                default:
                    continue;
            }
        }

        for (int index = 0; tp != null && index < tp.researchCostList.Count; index++)
        {
            // Each cost entry is resourceId:amount, and amounts of 0 or less add no row.
            if (int.Parse(tp.researchCostList[index].Split(new char[] { ':' })[1]) > 0)
            {
                int skillIconIndex = 0;
                Resourcestype res_type = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(tp.researchCostList[index].Split(new char[] { ':' })[0]);
                string iconID = res_type.iconId;
                Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconID);

                string key = tp.researchCostList[index].Split(new char[] { ':' })[0];
                // The resource key must exist in the current city's resouceDic, or the dictionary
                // indexer throws.
                long myHave = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic[key];

                long need = long.Parse(tp.researchCostList[index].Split(new char[] { ':' })[1]);
                bool isSatisfy;
                if (myHave < need)
                {
                    isSatisfy = false;
                    // A resource index is picked only for an unmet cost of food, oil, metal or
                    // alloy. Other keys and met costs keep 0.
                    switch (key)
                    {
                        case "food":
                            skillIconIndex = (int)ResourcesIconIndex.food;
                            break;
                        case "oil":
                            skillIconIndex = (int)ResourcesIconIndex.oil;
                            break;
                        case "metal":
                            skillIconIndex = (int)ResourcesIconIndex.steel;
                            break;
                        case "alloy":
                            skillIconIndex = (int)ResourcesIconIndex.alloy;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    isSatisfy = true;
                }
                // isGet is the inverse of isSatisfy. The index is passed as resourcesIndex, so
                // cost rows carry 0 or a resource index, never the default -1.
                researchCellList.Add(new ResearchCellData(icon, need.ToString(), false, isSatisfy, false, !isSatisfy, skillIconIndex));
            }
        }
        // timer stays null when no research timer exists under this key.
        TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "RESEARCH", out timer);
    }
    public override int GetCount()
    {
        return researchCellList.Count;
    }
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewResearchTechLevelUpCellMapper mapper = item.GetComponent<ViewResearchTechLevelUpCellMapper>();
        // The row is skipped with a log message if the cell lacks its icon or tag image.
        if (mapper.icon == null || mapper.tagImg == null)
        {
            ADebug.Log("some component is miss");
            return;
        }
        // Rows built without an icon leave the cell's current sprite in place.
        if (researchCellList[cellindex].icon != null)
            ZaldeVexTools.SetImageSprite(mapper.icon, researchCellList[cellindex].icon);
        mapper.desc.text = researchCellList[cellindex].desc;
        mapper.panelTime.SetActive(researchCellList[cellindex].isHaveTime);
        mapper.panelSpeedUp.SetActive(researchCellList[cellindex].isSpeedUp);
        Iconlist icon;
        if (researchCellList[cellindex].isSatisfy)
        {
            icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>("satisfy");
        }
        else
        {
            icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>("Not_satisfied");
        }
        mapper.tagImg.sprite = AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);

        if (researchCellList[cellindex].isHaveTime)
        {
            timerText = mapper.timeResearching;
            if (timer != null)
            {
                // Removing before adding keeps a single handler of each kind, even when the time
                // row is filled again.
                timer.doEveryFrame -= SetTimer;
                timer.doTimerDone -= Refresh;
                timer.doEveryFrame += SetTimer;
                timer.doTimerDone += Refresh;
            }
        }
        // Cleared first so a refilled item keeps no handler from an earlier row. The delegate
        // reads researchCellList at click time, and an index of -1 gets no handler.
        mapper.clickCell = null;
        if (researchCellList[cellindex].resourcesIndex != -1)
            mapper.clickCell = delegate { ViewResPropsMainLogic.toggleIndex = researchCellList[cellindex].resourcesIndex; };
    }
    public static bool IsBuildingLimitionSatisfy(string techID)
    {
        Tech info = ADataAtlasManager.GetDataWithTypeById<Tech>(techID);
        // Each limitation is buildingId:level. An empty list returns true, and the first unmet
        // requirement returns false.
        for (int i = 0; i < info.limitation.Count; i++)
        {
            string[] s2 = info.limitation[i].Split(new char[] { ':' });
            // Starts at -1, so a building the city lacks fails even a level 0 requirement.
            int buildingLev = -1;
            foreach (System.Collections.Generic.KeyValuePair<long, BuildingInfo> pair in AHostDataBuffer.Instance.BuildingDataDic)
            {
                if (pair.Value.buildingID == s2[0])
                {
                    if (pair.Value.level >= buildingLev)
                    {
                        buildingLev = pair.Value.level;
                    }
                }
            }
            if (buildingLev < int.Parse(s2[1]))
            {
                return false;
            }
        }
        return true;
    }
    public static bool IsPreTechSatisfy(string techID)
    {
        Tech tech = ADataAtlasManager.GetDataWithTypeById<Tech>(techID);
        for (int i = 0; i < tech.precedingTechList.Count; i++)
        {
            // Only checks that the tech is present in techDic, whatever its point count.
            if (!ANetModulesDataAtlas.techDic.ContainsKey(tech.precedingTechList[i]))
            {
                return false;
            }
        }
        return true;
    }
    public void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        timerText.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
    }
    public void Refresh()
    {
        // Runs when the timer finishes. It tears down the logic view, unhooks this adapter's
        // handlers, then restarts and rebinds the view.
        ViewResearchTechLevelUpLogic.instance.Destroy();
        OnDestroy();
        ViewResearchTechLevelUpLogic.instance.StartBegin();
        ViewResearchTechLevelUpLogic.instance.RefreshDataBind();
    }
    public void OnDestroy()
    {
        if (timer != null)
        {
            timer.doEveryFrame -= SetTimer;
            timer.doTimerDone -= Refresh;
        }
    }
}

/// <summary>
/// Data for one row of the level-up list. resourcesIndex defaults to -1, which FillItemData treats
/// as having no click handler.
/// </summary>
public class ResearchCellData
{
    public Iconlist icon;
    public string desc;
    public bool isHaveTime;
    public bool isSatisfy;
    public bool isSpeedUp;
    public bool isGet;
    public int resourcesIndex;
    public ResearchCellData(Iconlist icon, string desc, bool isHaveTime, bool isSatisfy, bool isSpeedUp, bool isGet, int resourcesIndex = -1)
    {
        this.icon = icon;
        this.desc = desc;
        this.isHaveTime = isHaveTime;
        this.isSatisfy = isSatisfy;
        this.isSpeedUp = isSpeedUp;
        this.isGet = isGet;
        this.resourcesIndex = resourcesIndex;
    }
}
