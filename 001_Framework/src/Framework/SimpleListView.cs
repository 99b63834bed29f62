/*
 * Call order: SetAdapter, then Fill, which runs adapter.Init and then Refresh, then SetCollapsible
 * if needed. cells and cellTypes are parallel lists that Refresh rebuilds together. SetCollapsible
 * only wires the title cells that exist at that moment, so after each Refresh it must be called
 * again for the new cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    /// <summary>
    /// 简单列表：按适配器创建全部单元格（cellPrefabs[GetCellType(i)]），由布局组件排列。
    /// SetCollapsible(titleType)后，类型为titleType的单元格作为标题，点击时收起/展开其后直到下一个标题的单元格
    /// </summary>
    public class SimpleListView : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the value the adapter's GetCellType returns.
        /// </summary>
        public GameObject[] cellPrefabs;

        private SimpleListViewAdapter adapter;
        private List<GameObject> cells = new List<GameObject>();
        private List<int> cellTypes = new List<int>();

        public void SetAdapter(SimpleListViewAdapter listAdapter)
        {
            adapter = listAdapter;
        }

        /// <summary>
        /// 适配器准备数据后创建单元格
        /// </summary>
        public void Fill(Action onComplete)
        {
            adapter.Init();
            Refresh(onComplete);
        }

        /// <summary>
        /// 按适配器当前数据重建单元格
        /// </summary>
        public void Refresh(Action onComplete)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                // Unity's Destroy takes effect at the end of the frame, so old cells can still be
                // present briefly next to the new ones.
                Destroy(cells[i]);
            }
            cells.Clear();
            cellTypes.Clear();

            int count = adapter.GetCellCount();
            for (int i = 0; i < count; i++)
            {
                int cellType = adapter.GetCellType(i);
                // A cell type outside cellPrefabs throws IndexOutOfRangeException.
                GameObject cell = Tools.InActiveInstantiate(cellPrefabs[cellType]);
                cell.transform.SetParent(transform, false);
                cell.transform.localScale = Vector3.one;
                // Cells are named by their index.
                cell.name = i.ToString();
                cell.SetActive(true);
                // The adapter fills the cell after it is active and parented.
                adapter.FillCell(cell, i);
                cells.Add(cell);
                cellTypes.Add(cellType);
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void SetCollapsible(int titleType)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                if (cellTypes[i] != titleType)
                {
                    continue;
                }
                Button button = cells[i].GetComponent<Button>();
                if (button == null)
                {
                    continue;
                }
                int titleIndex = i;
                button.onClick.AddListener(() => ToggleGroup(titleIndex, titleType));
            }
        }

        private void ToggleGroup(int titleIndex, int titleType)
        {
            for (int i = titleIndex + 1; i < cells.Count && cellTypes[i] != titleType; i++)
            {
                // Flips each cell instead of setting one state for all. Example: with types
                // [0,1,1,0,1] and titleType 0, clicking cell 0 flips cells 1 and 2, and clicking
                // cell 3 flips cell 4. Cells before the first title are never toggled.
                cells[i].SetActive(!cells[i].activeSelf);
            }
        }
    }
}
