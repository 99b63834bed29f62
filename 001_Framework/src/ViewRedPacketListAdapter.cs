/*
 * Lists the player's red packet items. Initialize collects owned items whose Item data has
 * itemType 88, and FillItemData writes each item's name, count and id into its
 * ViewRedPacketCellMapper.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
public class ViewRedPacketListAdapter : ListViewAdapter
{
    private List<GameItem> redPList = new List<GameItem>();

    public override int GetCount()
    {
        return redPList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewRedPacketCellMapper mapper = item.GetComponent<ViewRedPacketCellMapper>();
        GameItem data = redPList[cellindex];
        Item itemData = ADataAtlasManager.GetDataWithTypeById<Item>(data.id);
        mapper.nameLabel.text = ZaldeVexTools.GetStringContentFormat(itemData.itemName);
        mapper.numLabel.text = data.count.ToString();
        mapper.itemId = itemData.id;

    }

    public override void Initialize()
    {
        // Clearing first keeps repeated Initialize calls from duplicating entries.
        redPList.Clear();
        
        foreach (KeyValuePair<long, GameItem> pair in ANetModulesDataAtlas.userInfo.itemDic)
        {
            Item item = ADataAtlasManager.GetDataWithTypeById<Item>(pair.Value.id);
            // Owned items without Item data are skipped, and the order follows the enumeration
            // order of itemDic.
            if (item != null && item.itemType == 88)
            {
                redPList.Add(pair.Value);
            }
        }
    }
}
