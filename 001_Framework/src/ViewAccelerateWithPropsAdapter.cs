/*
 * Supplies the speed-up prop list. IsContainValidAccProps rebuilds the static itemList from the
 * bag for the current building, and Initialize calls it when the list starts. FillItemData draws
 * each cell and tracks the chosen prop in selectedItem and preSelectedItemGameobject. These
 * statics outlive the list, so ClearData resets them. With no selection, the cell at index 0
 * becomes selected when drawn. Clicking a cell moves the highlight and asks
 * ViewAccelerateWithPropsLogic to refresh.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The list of speed-up props in the bag that fit the current building's running timer (ViewAccelerateWithPropsLogic).
/// A prop fits when its Item row's useLimitation holds the timer's kind (LEVEL, CREATE, REMOVE, TRAIN, RESEARCH, CURE,
/// MANUFACTUREEQUIP, REFITEQUIP, SOLDIERUPGRADE) or "ALL", and its effectAfterUse is the seconds it takes off.
/// </summary>
public class ViewAccelerateWithPropsAdapter : ListDataAdapter
{
    /// <summary>
    /// A timer key is the building's dataBaseId followed by one of these kinds. SOLDIERUPGRADE is
    /// left out because its key is built from the selected army instead.
    /// </summary>
    public static readonly string[] TIMER_KINDS = { "LEVEL", "CREATE", "REMOVE", "TRAIN", "RESEARCH", "CURE", "MANUFACTUREEQUIP", "REFITEQUIP" };

    //name of the speed-up dialog's prefab (the guide finds the list under "<listPropId>(Clone)")
    public static string listPropId = "buildingSpeedUp";
    public static List<MultiProps> itemList = new List<MultiProps>();
    public static GameItem selectedItem = null;
    public static ViewAccelerateWithPropsCellMapper preSelectedItemGameobject = null;

    public static void ClearData()
    {
        itemList.Clear();
        selectedItem = null;
        preSelectedItemGameobject = null;
    }

    public override void Initialize()
    {
        IsContainValidAccProps();
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewAccelerateWithPropsCellMapper itemCell = item.GetComponent<ViewAccelerateWithPropsCellMapper>();
        // A cell missing any of these four parts is logged and left unfilled.
        if (itemCell.icon == null || itemCell.num == null || itemCell.panelSelected == null || itemCell.selectedBtn == null)
        {
            ADebug.Log("some component is miss");
            return;
        }
        MultiProps props = itemList[cellindex];
        ZaldeVexTools.SetImageSprite(itemCell.icon, ADataAtlasManager.GetDataWithTypeById<Iconlist>(props.fixedItem.iconId));
        itemCell.num.text = props.gameItem.count.ToString();
        ZaldeVexTools.SetFaceValue(props.fixedItem, itemCell.faceValue, itemCell.panelFaceValue);

        // With no selection, cell 0 is picked. Otherwise the match is by item id, so two stacks of
        // one item id both highlight and the last one drawn becomes selectedItem.
        bool isSelected = selectedItem == null ? cellindex == 0 : selectedItem.id == props.gameItem.id;
        itemCell.panelSelected.SetActive(isSelected);
        if (isSelected)
        {
            selectedItem = props.gameItem;
            preSelectedItemGameobject = itemCell;
        }

        int temp = cellindex;
        // Cells are reused for other indices, so the old click handler is dropped before the one
        // for this index is added.
        itemCell.selectedBtn.onClick.RemoveAllListeners();
        itemCell.selectedBtn.onClick.AddListener(() =>
        {
            if (preSelectedItemGameobject != null)
            {
                // Only the previously highlighted cell is cleared; other cells keep their state
                // until they are drawn again.
                preSelectedItemGameobject.panelSelected.SetActive(false);
            }
            preSelectedItemGameobject = itemCell;
            itemCell.panelSelected.SetActive(true);
            selectedItem = itemList[temp].gameItem;
            if (ViewAccelerateWithPropsLogic.instance != null)
            {
                ViewAccelerateWithPropsLogic.instance.RefreashDialog();
            }
        });
    }

    public override int GetCount()
    {
        return itemList.Count;
    }

    /// <summary>
    /// Fills itemList with the bag's props that can speed up a running timer of the current building; true if there is one.
    /// </summary>
    public static bool IsContainValidAccProps()
    {
        // The list is emptied first, so every early false also leaves no props to show.
        itemList.Clear();
        BuildingInfo building = ANetModulesDataAtlas.currentBuilding;
        if (building == null || ANetModulesDataAtlas.userInfo == null)
        {
            return false;
        }
        List<string> runningKinds = new List<string>();
        for (int i = 0; i < TIMER_KINDS.Length; i++)
        {
            // Example: building dataBaseId "1001" with an upgrade running has the key "1001LEVEL".
            if (TimerManager.timerMapper.ContainsKey(building.dataBaseId + TIMER_KINDS[i]))
            {
                runningKinds.Add(TIMER_KINDS[i]);
            }
        }
        // Here the kind comes first and the army id second, as in "SOLDIERUPGRADE" plus the id.
        if (ViewSoldierOperationLogic.selectedArmy != null && TimerManager.timerMapper.ContainsKey("SOLDIERUPGRADE" + ViewSoldierOperationLogic.selectedArmy.id))
        {
            runningKinds.Add("SOLDIERUPGRADE");
        }
        // With no running timer, it returns false without scanning the bag.
        if (runningKinds.Count == 0)
        {
            return false;
        }
        foreach (KeyValuePair<long, GameItem> item in ANetModulesDataAtlas.userInfo.itemDic)
        {
            Item fixedItem = ADataAtlasManager.GetDataWithTypeById<Item>(item.Value.id);
            int seconds;
            // A prop is skipped when its row is missing, its stack is empty, it has no
            // useLimitation, or effectAfterUse is not a positive whole number.
            if (fixedItem == null || item.Value.count <= 0 || fixedItem.useLimitation == null || !int.TryParse(fixedItem.effectAfterUse, out seconds) || seconds <= 0)
            {
                continue;
            }
            // A prop fits on "ALL" or on any running kind; the loop stops at the first match.
            bool fits = fixedItem.useLimitation.Contains("ALL");
            for (int i = 0; i < runningKinds.Count && !fits; i++)
            {
                fits = fixedItem.useLimitation.Contains(runningKinds[i]);
            }
            if (fits)
            {
                itemList.Add(new MultiProps(fixedItem, item.Value));
            }
        }
        // Sorts ascending by seconds, for example 300 before 3600. int.Parse cannot fail here
        // because every kept prop passed TryParse.
        itemList.Sort((a, b) => int.Parse(a.fixedItem.effectAfterUse) - int.Parse(b.fixedItem.effectAfterUse));
        return itemList.Count > 0;
    }
}
