/*
 * Lists the owned props that the nuclear fuel dialog can use, and tracks which one the player has
 * picked. IsContainValidAccProps rebuilds the static itemList from the user's item dictionary and
 * sorts it. GetCount and FillItemData read that same list. FillItemData selects the first cell
 * when nothing is selected yet. Each cell's button stores its item in selectedItem and then asks
 * ViewUseNuclearFuelLogic.instance to refresh, so that instance must exist while cells are filled
 * and clicked. All state is held in static fields, so every adapter instance shares it.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 继承ListView的自定义Adapater
/// </summary>

public class ViewUseNuclearAdapter : ListDataAdapter
{
    /// <summary>
    /// Static, so the list that the logic class rebuilds through IsContainValidAccProps is the same
    /// one this adapter displays.
    /// </summary>
    public static List<MultiProps> itemList = new List<MultiProps>();
    /// <summary>
    /// The item the player picked. The logic class reads it to fill the slider, the input field and
    /// the hold time, and null means nothing is picked yet.
    /// </summary>
    public static GameItem selectedItem = null;
    /// <summary>
    /// The cell whose selection highlight is currently shown, kept so that a later click can hide
    /// it.
    /// </summary>
    public static ViewAccelerateWithPropsCellMapper preSelectedItemGameobject = null;

    public override void Initialize()
    {
        // Clearing the selection lets FillItemData auto-select cell 0 again on the next fill.
        selectedItem = null;
        IsContainValidAccProps();
    }

    public void CloseThisDialog()
    {
        AUIManager.DestroyDialog(ViewUseNuclearFuelLogic.instance.gameObject.GetComponent<Dialog>(), true);
    }

    /// <summary>
    /// 在ListView中把每个item显示出来
    /// </summary>
    /// <param name="item">克隆出来的item</param>
    /// <param name="cellindex">当前滚动时的显示的第几个cell</param>
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewAccelerateWithPropsCellMapper itemCell = item.GetComponent<ViewAccelerateWithPropsCellMapper>();

        // If any referenced widget is missing, the cell is left unfilled and gets no click
        // listener.
        if (itemCell.qualityBg == null ||
           itemCell.icon == null ||
           itemCell.numBg == null ||
           itemCell.numBg == null ||
           itemCell.panelSelected == null ||
           itemCell.selectedBtn == null
           )
        {
            ADebug.Log("some component is miss");
            return;
        }

        // The item level, as a string, keys the Itemquality row. Its bottom field names the
        // Iconlist entry used for the background frame.
        Iconlist qualityIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Itemquality>(itemList[cellindex].fixedItem.itemLevel.ToString()).bottom);
        itemCell.qualityBg.sprite = AResource.LoadSpriteFromPrefab(qualityIconList.foldername, qualityIconList.uID);

        Iconlist itemIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemList[cellindex].fixedItem.iconId);
        ZaldeVexTools.SetImageSprite(itemCell.icon, itemIconList);

        // The corner field of the same quality row gives the background behind the count.
        Iconlist numBgIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Itemquality>(itemList[cellindex].fixedItem.itemLevel.ToString()).corner);
        itemCell.numBg.sprite = AResource.LoadSpriteFromPrefab(numBgIconList.foldername, numBgIconList.uID);
        itemCell.num.text = itemList[cellindex].gameItem.count.ToString();
        itemCell.panelSelected.SetActive(false);

        ZaldeVexTools.SetFaceValue(itemList[cellindex].fixedItem, itemCell.faceValue, itemCell.panelFaceValue);

        // Only cell 0 is auto-selected, and only while no selection exists. Refreshing the dialog
        // then fills the slider, the input field and the hold time for it.
        if (cellindex == 0 && selectedItem == null)
        {
            itemCell.panelSelected.SetActive(true);
            selectedItem = itemList[cellindex].gameItem;
            ViewUseNuclearFuelLogic.instance.RefreashDialog();
            preSelectedItemGameobject = itemCell;
        }

        // A per-call copy of the index, captured by the click lambda so each button reads its own
        // row of itemList.
        int temp = cellindex;

        // Cells are reused while scrolling, so earlier listeners are removed before this cell's
        // listener is added.
        itemCell.selectedBtn.onClick.RemoveAllListeners();
        itemCell.selectedBtn.onClick.AddListener(
            () =>
            {
                if (preSelectedItemGameobject != null)
                {
                    preSelectedItemGameobject.panelSelected.SetActive(false);
                    preSelectedItemGameobject = itemCell;
                }
                itemCell.panelSelected.SetActive(true);
                selectedItem = itemList[temp].gameItem;
                ViewUseNuclearFuelLogic.instance.RefreashDialog();
            }
                );
    }

    public override int GetCount()
    {
        return itemList.Count;
    }


    /// <summary>
    /// Returns true when at least one matching prop is owned. The logic class uses the result to
    /// show either the use button or the buy button.
    /// </summary>
    public static bool IsContainValidAccProps()
    {
        itemList.Clear();
        foreach (KeyValuePair<long, GameItem> item in ANetModulesDataAtlas.userInfo.itemDic)
        {
            // Owned items with no Item table row come back null and are skipped by the condition
            // below.
            Item nowItem = ADataAtlasManager.GetDataWithTypeById<Item>(item.Value.id);
            if (item.Value.itemType == ZaldeVexConst.ItemType.props && nowItem != null && nowItem.itemType == (int)EToolsType.TYPE_PROPS_AFTER_ADVANCED_BUILDINGCOOL)
            {
                itemList.Add(new MultiProps(nowItem, item.Value));
            }
        }

        if (itemList.Count == 0)
        { return false; }
        else
        {
            // Orders rows by the itemType of their table entry, ascending.
            itemList.Sort(
                (a, b) =>
                {
                    return a.fixedItem.itemType - b.fixedItem.itemType;
                }
            );
            return true;
        }
    }

}
