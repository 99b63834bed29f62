/*
 * Lists what a box item contains. Initialize follows the item in
 * ViewItemMoreInfoLogic.gameItemInfo to its Item row, then through effectAfterUse to an Itembox
 * row. It copies that box's item ids and counts into two parallel lists, which GetCount and
 * FillItemData read by cell index.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// What a box item holds (ViewShowItemDetailLogic's "prize_list"): the Itembox row named by the item's effectAfterUse,
/// one cell per item of its itemlist with its number.
/// </summary>
public class ViewShowItemDetailAdapter : ListDataAdapter
{
    /// <summary>
    /// itemIds and itemNums are parallel: entry i of each describes the same cell, so both are
    /// filled together and always have the same length.
    /// </summary>
    public List<string> itemIds = new List<string>();
    public List<string> itemNums = new List<string>();

    public override void Initialize()
    {
        itemIds.Clear();
        itemNums.Clear();
        GameItem gameItem = ViewItemMoreInfoLogic.gameItemInfo;
        Item item = gameItem == null ? null : ADataAtlasManager.GetDataWithTypeById<Item>(gameItem.id);
        Itembox box = item == null ? null : ADataAtlasManager.GetDataWithTypeById<Itembox>(item.effectAfterUse);
        // With no shown item, no Item row, no box row or no itemlist, the lists stay empty because
        // they were cleared above, so the list shows zero cells.
        if (box == null || box.itemlist == null)
        {
            return;
        }
        for (int i = 0; i < box.itemlist.Count; i++)
        {
            itemIds.Add(box.itemlist[i]);
            // A count missing from numberlist falls back to "1". For itemlist [a, b, c] with
            // numberlist ["5"], the cells read 5, 1 and 1.
            itemNums.Add(box.numberlist != null && i < box.numberlist.Count ? box.numberlist[i] : "1");
        }
    }

    public override int GetCount()
    {
        return itemIds.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        Item fixedItem = ADataAtlasManager.GetDataWithTypeById<Item>(itemIds[cellindex]);
        UIViewDataBind cell = item.GetComponent<UIViewDataBind>();
        // A cell whose id names no Item row, or whose object has no UIViewDataBind, is left as it
        // was.
        if (fixedItem == null || cell == null)
        {
            return;
        }
        DataBind icon = cell.GetDataBind("icon");
        if (icon != null)
        {
            ZaldeVexTools.SetImageSprite(icon.MyImage, ADataAtlasManager.GetDataWithTypeById<Iconlist>(fixedItem.iconId));
        }
        DataBind name = cell.GetDataBind("name");
        if (name != null)
        {
            name.Text.text = ZaldeVexTools.GetStringContentFormat(fixedItem.itemName);
        }
        DataBind num = cell.GetDataBind("num");
        if (num != null)
        {
            num.Text.text = itemNums[cellindex];
        }
    }
}
