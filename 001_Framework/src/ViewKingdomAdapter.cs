/*
 * Feeds a two-section expandable list from `ViewKingdomLogic.Instance.npccity` and the static
 * `ViewKingdomLogic.kingdom`. Section 0 holds official posts and section 1 prisoner posts. Each
 * section has a header with a filled/total count and child rows of up to four names. `post[0]` is
 * the king's post, shown separately by the logic class, so it is skipped and every official index
 * is offset by one.
 */
using System;
using Framework;
using UnityEngine;

public class ViewKingdomAdapter : ListViewAdapter
{
    public override int GetCount()
    {
        return 2;
    }

    public override int GetChildCount(int i)
    {
        if (i == 0)
        {
            if (ViewKingdomLogic.Instance.npccity.post.Count == 0)
            {
                return 0;
            }
            // This is ceil((Count - 1) / 4) over the posts after the first. With 9 posts, 8
            // remain, giving (9 - 2) / 4 + 1 = 2 rows.
            return (ViewKingdomLogic.Instance.npccity.post.Count - 2) / 4 + 1;
        }
        else
        {
            if (ViewKingdomLogic.Instance.npccity.lowpost.Count == 0)
            {
                return 0;
            }
            // This is ceil(Count / 4) over all prisoner posts. For example, 5 entries give (5 - 1)
            // / 4 + 1 = 2 rows.
            return (ViewKingdomLogic.Instance.npccity.lowpost.Count - 1) / 4 + 1;
        }
    }

    /// <summary>
    /// Prefab 0 holds official rows and prefab 1 holds prisoner rows. These match the cell
    /// components fetched in `FillMinorItemData`.
    /// </summary>
    public override int GetMinorCellPrefabIndex(int mainIndex, int minorIndex)
    {
        if (mainIndex == 0)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewKingdomTitleCell cell = item.GetComponent<ViewKingdomTitleCell>();
        if (cellindex == 0)
        {
            SoldierHelper.SetI18NName(cell.titleName, "officeholder");
            // Both sides subtract one, so the king is left out of the filled count and the king's
            // post out of the total.
            SoldierHelper.SetName(cell.titleCount, L2RUtils.MergeStr(new object[] { ViewKingdomLogic.kingdom.officials.Count - 1, "/", ViewKingdomLogic.Instance.npccity.post.Count - 1 }));
            cell.officialIcon.SetActive(true);
            cell.slaveIcon.SetActive(false);
        }
        else
        {
            SoldierHelper.SetI18NName(cell.titleName, "prisoner");
            SoldierHelper.SetName(cell.titleCount, L2RUtils.MergeStr(new object[] { ViewKingdomLogic.kingdom.slaves.Count, "/", ViewKingdomLogic.Instance.npccity.lowpost.Count }));
            cell.officialIcon.SetActive(false);
            cell.slaveIcon.SetActive(true);
        }
    }

    public override void FillMinorItemData(GameObject item, int mainIndex, int cellIndex)
    {
        if (mainIndex == 0)
        {
            // The offset of one skips `post[0]`, so row 1 covers posts 5 to 8. `end` is clamped to
            // the list length, so the last row may hold fewer than four names.
            var start = 1 + (cellIndex) * 4;
            var end = Math.Min(start + 4, ViewKingdomLogic.Instance.npccity.post.Count);
            var officialCell = item.GetComponent<ViewKingdomOfficialCell>();
            for (int i = start; i < end; i++)
            {
                string official = ViewKingdomLogic.Instance.npccity.post[i];
                officialCell.officialNames.Add(official);
            }
            officialCell.FillCell();
        }
        else
        {
            // Prisoner rows start at zero, so row 1 covers entries 4 to 7.
            var start = cellIndex * 4;
            var end = Math.Min(start + 4, ViewKingdomLogic.Instance.npccity.lowpost.Count);
            var slaveCell = item.GetComponent<ViewKingdomSlaveCell>();
            for (int i = start; i < end; i++)
            {
                string slave = ViewKingdomLogic.Instance.npccity.lowpost[i];
                slaveCell.slaveNames.Add(slave);
            }
            slaveCell.FillCell();
        }
    }
}
