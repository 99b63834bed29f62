/*
 * Feeds the union help list from ViewUnionHelpMessagesLogic.Instance.helperInfoList. The count is
 * 0 while the logic or its list is missing, and each cell gets the entry at its own index.
 */
using Framework;
using UnityEngine;

/// <summary>
/// 联盟帮助列表：ViewUnionHelpMessagesLogic.helperInfoList 的每一条求助
/// </summary>
public class ViewUnionHelpMessagesAdapter : ListViewAdapter
{
    public override int GetCount()
    {
        if (ViewUnionHelpMessagesLogic.Instance == null || ViewUnionHelpMessagesLogic.Instance.helperInfoList == null)
        {
            return 0;
        }
        return ViewUnionHelpMessagesLogic.Instance.helperInfoList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewUnionHelpMessageCell cell = item.GetComponent<ViewUnionHelpMessageCell>();
        // Expects the item to carry a ViewUnionHelpMessageCell and the index to be below GetCount.
        cell.FillData(ViewUnionHelpMessagesLogic.Instance.helperInfoList[cellindex], cellindex);
    }
}
