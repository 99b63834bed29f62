/*
 * Feeds a list view of alliance buildings of a single type. SetShowBuildType sets the type, and
 * UpdateDataSource then filters UnionInfo.allUnionBuildingList into uBuildingList, which backs
 * GetCount and FillItemData; so the type must be set before the source is rebuilt. On enable the
 * adapter asks ViewAllianceBuildingLogic to refresh whichever of its four list views matches the
 * type. The two RefreshCellData overloads let callers update the countdown on one visible cell.
 */
using UnityEngine;

public class ViewAllianceBuildingAdapter : Framework.ListViewAdapter
{
    public ViewAllianceBuildingLogic logicInstance;
    protected UnionBuilding.UBuildingType buildingType;
    protected System.Collections.Generic.List<UnionBuilding> uBuildingList = new System.Collections.Generic.List<UnionBuilding>();
    public void OnEnable()
    {
        RefreshListview();
    }

    /// <summary>
    /// Each type maps to its own list view on the logic instance; any other type refreshes nothing.
    /// </summary>
    void RefreshListview()
    {
        logicInstance = ViewAllianceBuildingLogic.Instance;
        if (buildingType == UnionBuilding.UBuildingType.DefenseBuilding)
        {
            logicInstance.listViewDefenseBuilding.RefreshData(null);
            return;
        }
        if (buildingType == UnionBuilding.UBuildingType.SuperMine)
        {
            logicInstance.listViewSuperMine.RefreshData(null);
            return;
        }
        if (buildingType == UnionBuilding.UBuildingType.Depot)
        {
            logicInstance.listViewDepot.RefreshData(null);
            return;
        }
        if (buildingType == UnionBuilding.UBuildingType.SpecialBuilding)
        {
            logicInstance.listViewSpecialBuilding.RefreshData(null);
            return;
        }
    }
    public override int GetCount()
    {
        return uBuildingList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        // The building is assigned before FillDataBind, since most of the mapper's bindings read
        // uBuildingInfo.
        ViewAllianceBuildingCellMapper mapper = item.GetComponent<ViewAllianceBuildingCellMapper>();
        mapper.uBuildingInfo = uBuildingList[cellindex];
        mapper.FillDataBind();
    }
    public void RefreshCellData(UnionBuilding buildInfo)
    {
        Transform tra;
        ViewAllianceBuildingCellMapper mapper;
        UnionBuilding unionBuilding;
        int childCount;
        childCount = transform.childCount;
        // Only cells that currently exist as children are scanned, so a building without an
        // instantiated cell is skipped.
        for (int i = 0; i < childCount; i++)
        {
            tra = transform.GetChild(i);
            mapper = tra.GetComponent<ViewAllianceBuildingCellMapper>();
            unionBuilding = mapper.uBuildingInfo;
            if (unionBuilding != null)
            {
                // Buildings at position -1 are never matched, even if buildInfo is also at -1.
                if (unionBuilding.position != -1)
                {
                if (unionBuilding.position == buildInfo.position)
                {
                    mapper.RefreshTimeData();
                }
                }
            }
        }
    }
    public void RefreshCellData(WorldUnionBaseBuilding worldUnionBaseBuilding)
    {
        Transform tra;
        ViewAllianceBuildingCellMapper mapper;
        int childCount;
        Vector2 coordinate;
        childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            tra = transform.GetChild(i);
            mapper = tra.GetComponent<ViewAllianceBuildingCellMapper>();
            coordinate = mapper.coordinate;
            // Matches the world building's tile position against the coordinate the mapper cached
            // while binding Coordinate_X or Coordinate_Y.
            if (worldUnionBaseBuilding.linkedTile.tilePos == coordinate)
            {
                mapper.RefreshTimeData();
            }
        }
    }
    public void SetShowBuildType(UnionBuilding.UBuildingType bType)
    {
        buildingType = bType;
    }
    public void UpdateDataSource()
    {
        // Rebuilt from scratch each time, keeping the order of the source list.
        uBuildingList.Clear();
        System.Collections.Generic.List<UnionBuilding> UBuildings = UnionInfo.allUnionBuildingList;
        for (int i = 0; i < UBuildings.Count; i++)
        {
            UnionBuilding u = UBuildings[i];
            if (buildingType == u.buildType)
            {
                uBuildingList.Add(u);
            }
        }
    }
}
