/*
 * Lists the march speed-up props the player holds and tracks which one is picked. Initialize scans
 * the bag for stacks with a positive count whose Item row's useLimitation contains "MARCH".
 * FillItemData shows each stack and highlights the picked one. The pick is kept in the static
 * selectedItem.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The list of march speed-up props in the bag (Item rows whose useLimitation holds "MARCH") for the marching troop
/// shown by ViewAccelerateExpeditionLogic.
/// </summary>
public class ViewAccelerateExpeditionAdapter : ListDataAdapter
{
    public const string MARCH_LIMITATION = "MARCH";

    //the marching troop to speed up
    public static WorldExpeditionTroop worldExpeditionTroop;
    public static List<MultiProps> itemList = new List<MultiProps>();
    /// <summary>
    /// Null means nothing is picked yet, so the first cell filled picks itself.
    /// </summary>
    public static GameItem selectedItem = null;
    /// <summary>
    /// The cell whose highlight is on, so that a new pick can turn it off.
    /// </summary>
    private ViewAccelerateWithPropsCellMapper preSelected = null;

    public override void Initialize()
    {
        itemList.Clear();
        // Cleared so that a reopened list starts again from its first prop.
        selectedItem = null;
        foreach (KeyValuePair<long, GameItem> item in ANetModulesDataAtlas.userInfo.itemDic)
        {
            Item fixedItem = ADataAtlasManager.GetDataWithTypeById<Item>(item.Value.id);
            if (fixedItem != null && item.Value.count > 0 && fixedItem.useLimitation != null && fixedItem.useLimitation.Contains(MARCH_LIMITATION))
            {
                itemList.Add(new MultiProps(fixedItem, item.Value));
            }
        }
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewAccelerateWithPropsCellMapper itemCell = item.GetComponent<ViewAccelerateWithPropsCellMapper>();
        MultiProps props = itemList[cellindex];
        ZaldeVexTools.SetImageSprite(itemCell.icon, ADataAtlasManager.GetDataWithTypeById<Iconlist>(props.fixedItem.iconId));
        itemCell.num.text = props.gameItem.count.ToString();
        itemCell.panelSelected.SetActive(false);
        // Cells are reused, so the highlight is reset above and then turned on again only for cell
        // 0 (when nothing is picked) or for the picked stack.
        if ((cellindex == 0 && selectedItem == null) || selectedItem == props.gameItem)
        {
            Select(itemCell, props.gameItem);
        }
        // Removes the listener a reused cell got for an earlier stack before hooking this one.
        itemCell.selectedBtn.onClick.RemoveAllListeners();
        itemCell.selectedBtn.onClick.AddListener(() => Select(itemCell, props.gameItem));
    }

    private void Select(ViewAccelerateWithPropsCellMapper itemCell, GameItem gameItem)
    {
        if (preSelected != null)
        {
            preSelected.panelSelected.SetActive(false);
        }
        preSelected = itemCell;
        itemCell.panelSelected.SetActive(true);
        selectedItem = gameItem;
    }

    public override int GetCount()
    {
        return itemList.Count;
    }
}
