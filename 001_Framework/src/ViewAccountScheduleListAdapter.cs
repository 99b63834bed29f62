/*
 * Feeds the account-choice list from ViewAccountScheduleLogic.roleInfos, using one cell prefab for
 * every row. Initialize copies the list reference, so the roles must be set before it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class ViewAccountScheduleListAdapter : ListViewAdapter
{
    List<AcconutInfo> AcconutsInfo = new List<AcconutInfo>();

    public override int GetCellPrefabIndex(int index)
    {
        return 0;
    }

    public override int GetCount()
    {
        return AcconutsInfo.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewAccountScheduleCellMapper cell = item.GetComponent<ViewAccountScheduleCellMapper>();
        // cellindex indexes the same list whose Count GetCount returns.
        cell.FillData(AcconutsInfo[cellindex]);
    }

    public override void Initialize()
    {
        aListview = GetComponent<AListView>();
        AcconutsInfo = ViewAccountScheduleLogic.roleInfos;
    }


}
