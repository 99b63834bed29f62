/*
 * Supplies the union application list. Every count and fill reads
 * UnionInfo.UserUnion.applyInfoList directly. GetCount also switches the logic view between its
 * empty and non-empty panels. FillItemData writes each applicant's icon, name and fight value into
 * the cell's mapper, and stores the row index that the mapper's buttons use later.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionApplyListAdapter : ListViewAdapter
{
    ViewUnionApplyListLogic logicInstance;

    /// <summary>
    /// Needs ViewUnionApplyListLogic.Instance and its listViewInstance to be set already; it asks
    /// the list to rebuild whenever the adapter is enabled.
    /// </summary>
    public void OnEnable()
    {
        logicInstance = ViewUnionApplyListLogic.Instance;
        logicInstance.listViewInstance.RefreshData(null);
    }

    /// <summary>
    /// Has a side effect: a count of zero shows panelNobody and hides panelSomebody, and any other
    /// count does the reverse.
    /// </summary>
    public override int GetCount()
    {
        int num = UnionInfo.UserUnion.applyInfoList.Count;

        if (num == 0)
        {
            logicInstance.panelNobody.SetActive(true);
            logicInstance.panelSomebody.SetActive(false);
        }
        else
        {
            logicInstance.panelNobody.SetActive(false);
            logicInstance.panelSomebody.SetActive(true);
        }

        return num;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewUnionApplyListMapper mapper = item.GetComponent<ViewUnionApplyListMapper>();

        // The icon is written only for HERO entries; for other icon types applierIcon.sprite is
        // left as it is.
        if (UnionInfo.UserUnion.applyInfoList[cellindex].iconType == (byte)RANK_ICON_TYPE.HERO)
        {
            // Two lookups: iconId gives a Heroicon row, whose heroIcon id gives an Iconlist row
            // with the folder and uID of the sprite.
            Heroicon id = ADataAtlasManager.GetDataWithTypeById<Heroicon>(UnionInfo.UserUnion.applyInfoList[cellindex].iconId.ToString());
            Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(id.heroIcon);
            mapper.applierIcon.sprite = AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);
        }

        mapper.applierName.text = UnionInfo.UserUnion.applyInfoList[cellindex].name;

        mapper.applierFight.text = UnionInfo.UserUnion.applyInfoList[cellindex].fight.ToString();

        // The mapper's click handlers use this to find the same applyInfoList entry when clicked.
        mapper.applierIndex = cellindex;
    }
}
