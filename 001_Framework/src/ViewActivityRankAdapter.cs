/*
 * Fills a list view with the first activity rank table: Initialize copies that table's rows into a
 * local list, GetCount sizes the list from it, and FillItemData writes each row's rank, player
 * name and score into the cell's DataBind texts, matched by key.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 活动排行榜：服务器发来的排名（名次、玩家名、积分）
/// </summary>
public class ViewActivityRankAdapter : ListViewAdapter
{
    private List<ActivityRankInnerInfo> rankList = new List<ActivityRankInnerInfo>();

    public override void Initialize()
    {
        rankList.Clear();
        // With no rank table the local list stays empty, so GetCount returns 0 and no cell is
        // filled.
        if (ANetModulesDataAtlas.activityInfo.activityRankInfoList.Count > 0)
        {
            rankList.AddRange(ANetModulesDataAtlas.activityInfo.activityRankInfoList[0].activityRankInnerInfoList);
        }
    }

    public override int GetCount()
    {
        return rankList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ActivityRankInnerInfo info = rankList[cellindex];
        foreach (DataBind dataBind in item.GetComponentsInChildren<DataBind>(true))
        {
            switch (dataBind.key)
            {
                case "rank_num":
                    dataBind.Text.text = info.index.ToString();
                    break;
                case "player_name":
                    dataBind.Text.text = info.playerName;
                    break;
                case "player_score":
                    dataBind.Text.text = info.playerScore.ToString();
                    break;
            }
        }
    }
}
