/*
 * List adapter that reports one row per string in activity7DaysRushList; Initialize empties that
 * list, so no rows show until strings are added.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;
using UnityEngine.UI;

public class ViewActivity7DaysRushAdapter : Framework.ListDataAdapter {

    public static string citybuffId;

    public List<string> activity7DaysRushList = new List<string>();

    public override void Initialize()
    {
        activity7DaysRushList.Clear();
    }

    public override int GetCount()
    {
        return activity7DaysRushList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        int cellindex_temp = cellindex;
    }
}
