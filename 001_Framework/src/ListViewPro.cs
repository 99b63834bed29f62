/*
 * Builds a two-level list inside the base ListView's cells. FillCells creates each main cell from
 * the adapter, wires its Button to toggle its group, and inserts that group's minor cells right
 * after it. triggerArray records which groups are open and keeps its values while the item count
 * is unchanged, so refills keep groups expanded. A click flips the group's state, asks
 * OnItemExtendChange for consent, then SwitchMinorGroup shows or hides the minors and recalculates
 * the size.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 两级列表：主单元格（prefabs[GetCellPrefabIndex(i)]）下各有GetChildCount(i)个子单元格（minorPrefabs[GetMinorCellPrefabIndex(i, j)]）。
/// 点击主单元格时调用OnItemExtendChange(主单元格列表, 序号, 是否展开)，返回true时由列表自己展开/收起该组
/// </summary>
public class ListViewPro : ListView
{
    public GameObject[] minorPrefabs;

    [HideInInspector]
    public List<GameObject> itemMainList = new List<GameObject>();
    [HideInInspector]
    public bool[] triggerArray = new bool[0];

    public Func<List<GameObject>, int, bool, bool> OnItemExtendChange;

    private List<List<GameObject>> itemMinorList = new List<List<GameObject>>();

    protected override void SetAdapterOwner(ListViewAdapter adapter)
    {
        adapter.listviewPro = this;
    }

    protected override void FillCells()
    {
        itemMainList.Clear();
        itemMinorList.Clear();
        int count = Adapter.GetCount();
        // Reallocated only when the count changes; a new array starts every group closed.
        if (triggerArray.Length != count)
        {
            triggerArray = new bool[count];
        }
        for (int i = 0; i < count; i++)
        {
            // Main cells are appended at the end of cells, so the minors inserted after each one
            // come before the next main cell.
            GameObject main = CreateCell(prefabs[Adapter.GetCellPrefabIndex(i)], cells.Count);
            SetCellInfo(main, i);
            Adapter.FillItemData(main, i);
            AddCell(main, cells.Count);
            itemMainList.Add(main);

            int mainIndex = i;
            Button button = main.GetComponent<Button>();
            if (button != null)
            {
                // mainIndex is copied on each pass so every listener keeps its own index rather
                // than the loop variable's final value.
                button.onClick.AddListener(() => OnMainItemClick(mainIndex));
            }

            itemMinorList.Add(new List<GameObject>());
            FillMinorCells(i);
        }
    }

    private void FillMinorCells(int mainIndex)
    {
        List<GameObject> minors = itemMinorList[mainIndex];
        // The insert position comes from the main cell's current place in cells. For example, a
        // main cell at 4 with 2 children puts them at 5 and 6.
        int insertIndex = cells.IndexOf(itemMainList[mainIndex]) + 1;
        int childCount = Adapter.GetChildCount(mainIndex);
        for (int j = 0; j < childCount; j++)
        {
            GameObject minor = CreateCell(minorPrefabs[Adapter.GetMinorCellPrefabIndex(mainIndex, j)], insertIndex + j);
            Adapter.FillMinorItemData(minor, mainIndex, j);
            AddCell(minor, insertIndex + j);
            minor.SetActive(triggerArray[mainIndex]);
            minors.Add(minor);
        }
    }

    private void OnMainItemClick(int mainIndex)
    {
        bool isOpen = !triggerArray[mainIndex];
        // A null callback lets the list toggle by itself; a false return leaves triggerArray and
        // the minors unchanged.
        if (OnItemExtendChange == null || OnItemExtendChange(itemMainList, mainIndex, isOpen))
        {
            SwitchMinorGroup(mainIndex, isOpen);
        }
    }

    /// <summary>
    /// 展开/收起第mainIndex组的子单元格
    /// </summary>
    public void SwitchMinorGroup(int mainIndex, bool isOpen)
    {
        if (mainIndex < 0 || mainIndex >= itemMinorList.Count)
        {
            return;
        }
        triggerArray[mainIndex] = isOpen;
        List<GameObject> minors = itemMinorList[mainIndex];
        for (int i = 0; i < minors.Count; i++)
        {
            minors[i].SetActive(isOpen);
        }
        RecalculateSize();
    }

    /// <summary>
    /// 按适配器当前数据重建各组的子单元格，保持展开状态
    /// </summary>
    public void RefreshMinorCells(Action onComplete)
    {
        for (int i = 0; i < itemMinorList.Count; i++)
        {
            List<GameObject> minors = itemMinorList[i];
            for (int j = 0; j < minors.Count; j++)
            {
                // Each minor is removed from cells and cellSizes at the same index so the two
                // lists stay aligned. It is then returned to ObjectRecycler, or destroyed if it
                // did not come from there.
                int index = cells.IndexOf(minors[j]);
                cells.RemoveAt(index);
                cellSizes.RemoveAt(index);
                ObjectRecycler.Instance.Deactivate(minors[j], true);
            }
            minors.Clear();
            FillMinorCells(i);
        }
        RecalculateSize();
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
