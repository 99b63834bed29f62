using System.Collections.Generic;
using Framework;
using UnityEngine;
/// <summary>
/// View rank top adapter.
/// </summary>
public class ViewRankTopAdapter : ListViewAdapter
{
    List<Rankinglist> rankTopList = new List<Rankinglist>();
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <returns>The count.</returns>
        public override int GetCount()
        {
            return rankTopList.Count;
        }

        /// <summary>
        /// Fills the item data.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="cellindex">Cellindex.</param>
        public override void FillItemData(GameObject item, int cellindex)
        {
            var rankCellMapper = item.GetComponent<ViewRankCellMapper>();
            // cellindex must be below GetCount, or the list indexer throws.
            rankCellMapper.rankList = rankTopList[cellindex];
            // Shows the "commander" string, two spaces, then the rank name.
            rankCellMapper.rankName.text = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("commander").content + "  " + RedAlertTools.GetStringContentSafe(rankTopList[cellindex].rankName);
        } 
        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public override void Initialize()
        {
            // Clearing first keeps repeated Initialize calls from stacking duplicate rows.
            rankTopList.Clear();
            foreach (var item in ADataAtlasManager.GetDataWithType<Rankinglist>())
            {
                // Only type 1 entries are kept, so GetCount and cell indexes count that filtered
                // subset.
                if (item.Value.type == 1)
                {
                    rankTopList.Add(item.Value);
                }
            }
           
        }
    

}
