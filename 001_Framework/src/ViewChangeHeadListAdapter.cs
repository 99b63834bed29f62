/*
 * Feeds the head-picker list. Initialize grabs the change button and gathers every Heroicon record
 * sorted by numeric id. FillItemData then fills each cell, marks the user's current head and wires
 * a click that moves the single selection mark. The static selectIconId carries the choice to the
 * change-head send and reply handlers.
 */
#region

using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class ViewChangeHeadListAdapter : ListViewAdapter {
    /// <summary>
    /// Read by ViewChangeHeadLogic when it sends the request and when it applies a successful
    /// reply.
    /// </summary>
    public static byte selectIconId = 0;
    public List<Heroicon> heroIconsList = new List<Heroicon>();
    /// <summary>
    /// The selection mark shown last; it is hidden on the next pick so only one cell is marked.
    /// </summary>
    private GameObject lastSelet;
    private bool isChange = false;
    private Button btn;
    public override int GetCount() {
        return heroIconsList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex) {
        var mapper = item.GetComponent<ViewChangeHeadCellMapper>();
        Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(heroIconsList[cellindex].heroPic);
        // If foldername is "a" and uID is "b", this loads "default/image/middle/a/b".
        mapper.icon.sprite = AResource.WeakLoad<Sprite>(string.Format("{0}{1}/{2}/{3}", "default/image/", "middle",
            icon.foldername, icon.uID));
        // Heroicon ids must parse as a byte (0 to 255) for this comparison.
        if (ANetModulesDataAtlas.userInfo.iconId == byte.Parse(heroIconsList[cellindex].id)) {
            mapper.select.SetActive(true);
            lastSelet = mapper.select;
            ZaldeVexTools.MakeButtonGrey(btn);
        }
        else {
            mapper.select.SetActive(false);
        }

        mapper.id = byte.Parse(heroIconsList[cellindex].id);
        // Listeners are cleared first so that refilling the same cell object does not stack click
        // handlers.
        mapper.selectBtn.onClick.RemoveAllListeners();
        mapper.selectBtn.onClick.AddListener(() => {
            selectIconId = mapper.id;
            if (lastSelet != null) {
                lastSelet.SetActive(false);
            }
            mapper.select.SetActive(true);

            lastSelet = mapper.select;
            // The change button is greyed when the pick equals the current head and enabled
            // otherwise.
            if (ANetModulesDataAtlas.userInfo.iconId == selectIconId) {
                ZaldeVexTools.MakeButtonGrey(btn);
                isChange = false;
            }
            else {
                ZaldeVexTools.MakeButtonNormal(btn);
                isChange = true;
            }
        });
    }

    /// <summary>
    /// Must run after ViewChangeHeadLogic has set its instance, because the button comes from that
    /// view.
    /// </summary>
    public override void Initialize() {
        btn = ViewChangeHeadLogic.instance.GetDataBind("btn_ChangingImage").GetComponent<Button>();
        selectIconId = ANetModulesDataAtlas.userInfo.iconId;
        Dictionary<string, Heroicon> icons = ADataAtlasManager.GetDataWithType<Heroicon>();
        heroIconsList.Clear();
        foreach (KeyValuePair<string, Heroicon> kv in icons) {
            heroIconsList.Add(kv.Value);
        }

        // Sorts in numeric order, so "10" comes after "9" rather than after "1".
        heroIconsList.Sort(delegate(Heroicon icon1, Heroicon icon2) { return int.Parse(icon1.id) - int.Parse(icon2.id); });
    }
}
