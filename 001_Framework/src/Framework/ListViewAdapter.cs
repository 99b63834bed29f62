/*
 * Base class whose defaults describe an empty list: zero counts, prefab index 0, and empty fill,
 * select and Initialize methods, so every real list overrides them. A ListView sets the listview
 * field to itself through SetAdapterOwner, calls Initialize, then asks GetCount and, for each
 * index, GetCellPrefabIndex followed by FillItemData.
 */
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 列表适配器：挂在列表节点上，向ListView/ListViewPro/AListView提供数据个数、单元格预制体序号并填充单元格。
    /// ListViewPro的两级列表另用GetChildCount/GetMinorCellPrefabIndex/FillMinorItemData
    /// </summary>
    public class ListViewAdapter : MonoBehaviour
    {
        /// <summary>
        /// 默认选中的序号
        /// </summary>
        public static int defaultIndex = 0;

        [HideInInspector]
        public ListView listview;
        [HideInInspector]
        public ListViewPro listviewPro;
        [HideInInspector]
        public AListView aListview;

        /// <summary>
        /// 准备数据
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// The default of 0 makes an owning ListView create no cells.
        /// </summary>
        public virtual int GetCount()
        {
            return 0;
        }

        /// <summary>
        /// 第index个单元格所用预制体在列表prefabs中的序号
        /// </summary>
        public virtual int GetCellPrefabIndex(int index)
        {
            return 0;
        }

        public virtual void FillItemData(GameObject item, int cellindex)
        {
        }

        /// <summary>
        /// 第mainIndex个主单元格下的子单元格个数
        /// </summary>
        public virtual int GetChildCount(int mainIndex)
        {
            return 0;
        }

        public virtual int GetMinorCellPrefabIndex(int mainIndex, int minorIndex)
        {
            return 0;
        }

        public virtual void FillMinorItemData(GameObject item, int mainIndex, int cellIndex)
        {
        }

        /// <summary>
        /// 选中第index个单元格
        /// </summary>
        public virtual void SelectItemWithIndex(int index)
        {
        }
    }
}
