/*
 * Shows only the setting entries whose button is switched on. Initialize records which children of
 * the cell prefab pass GameSwitch.IsBtnOpen, and each list cell activates the child at the
 * matching recorded position.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewGameSettingListAdapter : ListViewAdapter
{
    private List<int> needOpenIndex = new List<int>();

    public static Image countryflag;

    public int count;

    bool isOn;

    public override int GetCount()
    {
        return needOpenIndex.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        // Maps a cell position to a prefab child index: with children 0–3 and only 0 and 2 open,
        // needOpenIndex is [0, 2] and cell 1 activates child 2.
        item.transform.GetChild(needOpenIndex[cellindex]).gameObject.SetActive(true);
    }

    public override void Initialize()
    {
        isOn = GameSwitch.GetSocialCenterSwitch();
        needOpenIndex.Clear();
        for (int i = 0; i < listview.cellprefab.transform.childCount; i++)
        {
            Transform child = listview.cellprefab.transform.GetChild(i);
            if (GameSwitch.IsBtnOpen(child.name))
            {
                needOpenIndex.Add(i);
            }
        }
    }
}
