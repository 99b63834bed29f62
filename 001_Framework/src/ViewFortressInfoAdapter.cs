/*
 * Builds and fills a list of the player's buildings that produce one resource, picked by the
 * static resourceId. Initialize filters the shared building dictionary into buildingInfoList,
 * GetCount reports its size, and FillItemData writes each row's level and icon into a
 * ViewFortressInfoMapper cell. resourceId must be set before Initialize, or no building matches.
 */
using System.Collections.Generic;
using Framework;

public class ViewFortressInfoAdapter : ListDataAdapter
{
    public static string resourceId;
    
    public List<BuildingInfo> buildingInfoList = new List<BuildingInfo>();
    public override void Initialize()
    {
        // Clearing first keeps a repeated Initialize from appending duplicates of the same
        // buildings.
        buildingInfoList.Clear();
        foreach (KeyValuePair<long,BuildingInfo> kv in  Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
        {
            if (IsCorrectBuilding(kv.Value))
            {
                buildingInfoList.Add(kv.Value);
            }
        }
    }

    public override int GetCount()
    {
        return buildingInfoList.Count;
    }

    public override void FillItemData(UnityEngine.GameObject item, int cellindex)
    {
        var itemView = item.GetComponent<ViewFortressInfoMapper>();
        if (itemView.icon == null || itemView.level == null || itemView.amount == null)
        {
            ADebug.Log("some component is miss");
            return;
        }
        var building = ADataAtlasManager.GetDataWithTypeById<Building>(buildingInfoList[cellindex].buildingID);
        // Levels start at 1 while levelDataList starts at 0, so level 3 reads entry 2.
        var buildingLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[buildingInfoList[cellindex].level-1]);
        itemView.level.text = buildingInfoList[cellindex].level.ToString();
        ZaldeVexTools.SetImageSprite(itemView.icon,building.buildingIconID);
    }

    /// <summary>
    /// Maps each producing building to its resource. For resourceId "metal" only Smelter entries
    /// pass, and any other building ID falls through with false.
    /// </summary>
    private bool IsCorrectBuilding(BuildingInfo buildingInfo)
    {
        var ret = false;
        switch (buildingInfo.buildingID)
        {
            case "FoodFact":
                ret = resourceId == "food";
                break;
            case "Smelter":
                ret = resourceId == "metal";
                break;
            case "Refinery":
                ret = resourceId == "oil";
                break;
            case "TitaniumPlant":
                ret = resourceId == "alloy";
                break;
        }
        return ret;
    }
}
