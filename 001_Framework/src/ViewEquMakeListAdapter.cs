/*
 * Feeds a two-level list with the Equip rows whose equipType matches the slot picked in
 * ViewEquUnloadLogic, sorted by use limitation and then quality. Initialize rebuilds equipList
 * from the data atlas. Each main cell shows the equipment's name and icon, and opens to exactly
 * one child cell. That child's make button stores the equipment id for ViewEquMakeLogic and opens
 * the make dialog.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The equipment that can be made for the selected slot (ViewEquUnloadLogic.selectedEquType), in ViewEquMakeListLogic's two-level list:
/// a main cell per Equip row (name, icon), opening to its make cell whose "btn_make" picks it for ViewEquMakeLogic.
/// </summary>
public class ViewEquMakeListAdapter : ListDataAdapter
{
    public List<Equip> equipList = new List<Equip>();

    public override void Initialize()
    {
        // Cleared first so a repeated Initialize doesn't append duplicates.
        equipList.Clear();
        foreach (KeyValuePair<string, Equip> item in ADataAtlasManager.GetDataWithType<Equip>())
        {
            if (item.Value.equipType == (int)ViewEquUnloadLogic.selectedEquType)
            {
                equipList.Add(item.Value);
            }
        }
        // The sort key is useLimitation*100 + equipQuality, so limitation outranks quality while
        // quality stays under 100. For example, limitation 2 with quality 3 gives 203, which sorts
        // ahead of limitation 3 with quality 1 at 301.
        equipList.Sort((a, b) => (a.useLimitation * 100 + a.equipQuality) - (b.useLimitation * 100 + b.equipQuality));
    }

    public override int GetCount()
    {
        return equipList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        Equip equip = equipList[cellindex];
        UIViewDataBind cell = item.GetComponent<UIViewDataBind>();
        DataBind nameBind = cell.GetDataBind("equip_name");
        if (nameBind != null)
        {
            nameBind.Text.text = ZaldeVexTools.GetStringContentFormat(equip.equipName);
        }
        DataBind iconBind = cell.GetDataBind("equip_icon");
        if (iconBind != null)
        {
            ZaldeVexTools.SetImageSprite(iconBind.MyImage, ADataAtlasManager.GetDataWithTypeById<Iconlist>(equip.iconId));
        }
    }

    public override int GetChildCount(int mainIndex)
    {
        return 1;
    }

    public override void FillMinorItemData(GameObject item, int mainIndex, int cellIndex)
    {
        Equip equip = equipList[mainIndex];
        UIViewDataBind cell = item.GetComponent<UIViewDataBind>();
        DataBind makeBind = cell.GetDataBind("btn_make");
        if (makeBind != null)
        {
            Button button = makeBind.GetComponent<Button>();
            // Cells are reused, so earlier listeners are dropped; otherwise one click would also
            // fire for rows this cell showed before.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // equip is captured per call, so the click picks the row this cell was last filled
                // for.
                ViewEquMakeLogic.selectedEquipId = equip.id;
                ZaldeVexTools.ShowDialog("EquMakeView");
            });
        }
    }
}
