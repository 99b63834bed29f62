/*
 * Supplies the union shop purchase record list. GetCount picks member records when the store panel
 * is active and union records otherwise, and FillItemData formats the chosen list. Each row's text
 * is a localized template filled with colon-separated parameters, where the third parameter (an
 * item id) is replaced by its localized item name. The row's age is shown in minutes, hours or
 * days.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using System;


public class ViewUnionBuyRecordAdapter : ListViewAdapter
{
    public ViewUnionStoreLogic logicInstance;
    public List<UnionRecord> buyRecordList;

    /// <summary>
    /// Reads ViewUnionStoreLogic.Instance, so that view must be alive when the adapter initializes.
    /// </summary>
    public override void Initialize()
    {
        logicInstance = ViewUnionStoreLogic.Instance;
        buyRecordList = new List<UnionRecord>();
    }

    public override int GetCount()
    {
        // FillItemData indexes whichever list this picks, so both calls depend on the store
        // panel's state staying the same between them.
        if (logicInstance.panelStore.activeInHierarchy)
        {
            buyRecordList = UnionInfo.UserUnion.memberBuyRecordList;
        }
        else
        {
            buyRecordList = UnionInfo.UserUnion.unionBuyRecordList;
        }
        return buyRecordList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewUnionBuyRecordMapper mapper = item.GetComponent<ViewUnionBuyRecordMapper>();
		mapper.cellIndex = cellindex;
        string str = RedAlertTools.GetStringContentSafe(buyRecordList[cellindex].stringcontentID);
        // Needs at least three parts. For "x:y:1001", paramStr[2] is "1001", which is looked up as
        // an Item id.
        String[] paramStr = buyRecordList[cellindex].paramsList.Split(':');
        String itemName = ADataAtlasManager.GetDataWithTypeById<Item>(paramStr[2]).itemName;
        // 把道具id换成道具名称
        paramStr[2] = RedAlertTools.GetStringContentSafe(itemName);
        // The string array is passed as the format arguments array, so {0}, {1} and {2} in the
        // template take the split parts.
        mapper.buyInfo.text = string.Format(str, paramStr);

        String timeString = "";
        String specificTime = "";
        // The record's age, measured between the current server time and the record time converted
        // by ServerTime2ClientTime.
        TimeSpan ts = Global.serverTime - ZaldeVexTools.ServerTime2ClientTime( buyRecordList[cellindex].time);
        // Examples: 45 minutes shows 45 in the minute template; 90 minutes has TotalHours 1.5 and
        // shows ts.Hours = 1; 30 hours shows ts.Days = 1.
        if (ts.TotalHours < 1)
        {
            timeString = "alliance_shop_txt_hour";
            specificTime = RedAlertTools.GetStringContentSafe(timeString);
            mapper.buyTime.text = string.Format(specificTime, ts.Minutes);
        }
        else if (ts.TotalHours < 24)
        {
            timeString = "alliance_shop_txt_time";
            specificTime = RedAlertTools.GetStringContentSafe(timeString);
            mapper.buyTime.text = string.Format(specificTime, ts.Hours);
        }
        else
        {
            timeString = "alliance_shop_txt_day";
            specificTime = RedAlertTools.GetStringContentSafe(timeString);
            mapper.buyTime.text = string.Format(specificTime, ts.Days);
        }
    }
}
