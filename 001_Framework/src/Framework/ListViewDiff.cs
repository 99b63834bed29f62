/*
 * Lays out each cell by its own RectTransform sizeDelta after filling, falling back to cellSize
 * when the cell has no RectTransform.
 */
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 单元格大小各不相同的列表：每个单元格按其自身RectTransform的大小排列
    /// </summary>
    public class ListViewDiff : ListView
    {
        protected override Vector2 GetCellSize(GameObject cell)
        {
            RectTransform rectTransform = cell.GetComponent<RectTransform>();
            return rectTransform != null ? rectTransform.sizeDelta : cellSize;
        }
    }
}
