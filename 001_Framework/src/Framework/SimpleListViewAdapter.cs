/*
 * Base adapter describing an empty list: no cells, type 0, and no Init or fill work; subclasses
 * override these methods to give SimpleListView its data.
 */
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// SimpleListView的适配器：单元格个数、类型（SimpleListView.cellPrefabs的下标）与填充
    /// </summary>
    public class SimpleListViewAdapter : MonoBehaviour
    {
        public virtual void Init()
        {
        }

        public virtual int GetCellCount()
        {
            return 0;
        }

        public virtual int GetCellType(int cellIndex)
        {
            return 0;
        }

        public virtual void FillCell(GameObject cell, int cellIndex)
        {
        }
    }
}
