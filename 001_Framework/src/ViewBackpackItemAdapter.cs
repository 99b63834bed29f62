/*
 * Builds the bag list from the player's items and binds each cell. Initialize rebuilds the static
 * list from the item dictionary, keeping only prop items that have a table row and a positive
 * count, and sorts them. FillItemData records each cell under its item id, fills icon, count, new
 * tag, face value and selection, and wires the click. The click stores the chosen item in static
 * fields shared with the item info and use dialogs, then opens the info dialog.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The bag's item list (ViewBackpackLogic): every item the player has, one per cell; a click selects it and opens its info.
/// backpackCellDic finds the cell of an item id (for the use animation and the guide).
/// </summary>
public class ViewBackpackItemAdapter : ListDataAdapter
{
    public static List<BackpackInnerItem> itemList = new List<BackpackInnerItem>();
    public static Dictionary<string, ViewBackpackCellMapper> backpackCellDic = new Dictionary<string, ViewBackpackCellMapper>();
    public static GameItem selectedItem = null;
    public static Item fixedItemInfo = null;

    public override void Initialize()
    {
        itemList.Clear();
        // The cell map is cleared together with the list, so it only holds cells filled since the
        // last Initialize.
        backpackCellDic.Clear();
        foreach (KeyValuePair<long, GameItem> item in ANetModulesDataAtlas.userInfo.itemDic)
        {
            Item fixedItem = ADataAtlasManager.GetDataWithTypeById<Item>(item.Value.id);
            if (fixedItem != null && item.Value.count > 0 && item.Value.itemType == ZaldeVexConst.ItemType.props)
            {
                itemList.Add(new BackpackInnerItem(fixedItem, item.Value));
            }
        }
        // The sort key is itemType*100 + itemLevel: type 2 level 5 gives 205 and comes before type
        // 3 level 1 at 301; a level of 100 or more would reach into the next type's range.
        itemList.Sort((a, b) => (a.item.itemType * 100 + a.item.itemLevel) - (b.item.itemType * 100 + b.item.itemLevel));
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewBackpackCellMapper cell = item.GetComponent<ViewBackpackCellMapper>();
        BackpackInnerItem inner = itemList[cellindex];
        backpackCellDic[inner.gameItem.id] = cell;
        if (cell.cellIcon != null)
        {
            ZaldeVexTools.SetImageSprite(cell.cellIcon, ADataAtlasManager.GetDataWithTypeById<Iconlist>(inner.item.iconId));
        }
        if (cell.cellNum != null)
        {
            cell.cellNum.text = inner.gameItem.count.ToString();
        }
        if (cell.tagNew != null)
        {
            cell.tagNew.SetActive(inner.gameItem.isNewAdd);
        }
        ZaldeVexTools.SetFaceValue(inner.item, cell.faceValue, cell.valuable);
        if (cell.selected != null)
        {
            cell.selected.SetActive(selectedItem != null && selectedItem.id == inner.gameItem.id);
        }
        cell.clickCell = () =>
        {
            selectedItem = inner.gameItem;
            fixedItemInfo = inner.item;
            inner.gameItem.isNewAdd = false;
            ViewItemMoreInfoLogic.gameItemInfo = inner.gameItem;
            ViewItemMoreInfoLogic.fixedItemInfo = inner.item;
            ViewGeneraUseLogic.gameItemInfo = inner.gameItem;
            View viewData = ADataAtlasManager.GetDataWithTypeById<View>("itemMoreInfo");
            AUIManager.OpenDialog(viewData.path + viewData.uID);
        };
    }

    public override int GetCount()
    {
        return itemList.Count;
    }
}
