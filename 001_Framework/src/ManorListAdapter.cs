/*
 * Feeds the territory list, showing every player city first and then the chosen manor list;
 * SetDataSource must run before GetCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManorListAdapter : Framework.ListViewAdapter
{
    private List<ManorInfo> _ManorInfoList;

    public void SetDataSource(List<ManorInfo> source)
    {
        _ManorInfoList = source;
    }

    public override int GetCount()
    {
        return ((Framework.Singleton<LTManorManager>.Instance.PlayerCityInfoList.Count) + _ManorInfoList.Count);
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ManorCellView manorCell = item.GetComponent<ManorCellView>();
        ManorBaseInfo data = null;
        // Indices below the city count read cities, and later ones are offset by that count. With
        // 2 cities, index 5 reads _ManorInfoList[3].
        if (cellindex < Framework.Singleton<LTManorManager>.Instance.PlayerCityInfoList.Count) 
            data = Framework.Singleton<LTManorManager>.Instance.PlayerCityInfoList[cellindex];
        else
            data = _ManorInfoList[cellindex - Framework.Singleton<LTManorManager>.Instance.PlayerCityInfoList.Count];
        manorCell.UpdateUI(data);
    }
}
