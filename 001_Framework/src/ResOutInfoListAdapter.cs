/*
 * Binds each row of the resource list to the matching LTManorManager.ResOutInfoList entry, reading
 * the manager on every call.
 */
using UnityEngine;
using Framework;

//领土 产出信息
public class ResOutInfoListAdapter : ListViewAdapter
{
    public override int GetCount()
    {
        return Singleton<LTManorManager>.Instance.ResOutInfoList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ResOutInfoCellView cellView = item.GetComponent<ResOutInfoCellView>();
        ResOutInfo info = Framework.Singleton<LTManorManager>.Instance.ResOutInfoList[cellindex];
        cellView.UpdateUI(info);
    }
}
