/*
 * Supplies the alliance ranking rows. Initialize collects every Rankinglist entry of type 2, and
 * FillItemData shows the alliance panel on a cell, hides the hero panel, hands the cell its entry
 * and writes its title.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewRankBottomAdapter : ListViewAdapter
{
    /// <summary>
    /// Never cleared, so a second Initialize call appends the same entries again and doubles
    /// GetCount.
    /// </summary>
    private List<Rankinglist> rankBottomList = new List<Rankinglist>();

    public override int GetCount()
    {
        return rankBottomList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewRankCellMapper viewRankCellMapper = item.GetComponent<ViewRankCellMapper>();
        viewRankCellMapper.GetDataBind("panel_hero").gameObject.SetActive(false);
        viewRankCellMapper.GetDataBind("panel_alliance").gameObject.SetActive(true);
        viewRankCellMapper.rankList = this.rankBottomList[cellindex];
        
        // The title is the localized "union" string, two spaces, then the localized rank name.
        viewRankCellMapper.rankName.text = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("union").content + "  " + RedAlertTools.GetStringContentSafe(this.rankBottomList[cellindex].rankName);
    }

    public override void Initialize()
    {
        foreach (var dataLevel in  ADataAtlasManager.GetDataWithType<Rankinglist>())
        {
            if (dataLevel.Value.type == 2)
            {
                rankBottomList.Add(dataLevel.Value);
            }
        }
        
    }
}
