/*
 * Fills a scroll content by recycling all existing cells and then creating one cell per adapter
 * entry, laying them end to end along one axis and resizing the content's RectTransform to the
 * total length. A fill starts from the Adapter setter while the object is active, or otherwise
 * from OnEnable or Start. Initialize also snaps the content back to the local position captured on
 * its first run, while RefreshData keeps the current scroll. RecalculateSize records each cell's
 * start offset, and GotoIndex and GetCurrentIndex use those offsets to convert between a cell
 * index and a content position relative to that captured position.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 列表：挂在ScrollRect的content上。按适配器(ListViewAdapter)的个数创建单元格（prefabs[GetCellPrefabIndex(i)]），
    /// 由适配器填充，并沿滚动方向依次排列（每个单元格大小为填充后的cellSize）
    /// </summary>
    public class ListView : MonoBehaviour
    {
        /// <summary>
        /// 单元格预制体，下标即适配器GetCellPrefabIndex的返回值
        /// </summary>
        public GameObject[] prefabs;
        /// <summary>
        /// Read for each cell after the adapter's FillItemData, so an adapter that changes cellSize
        /// while filling affects that cell and every later one.
        /// </summary>
        public Vector2 cellSize = new Vector2(100f, 100f);
        public bool isHorizontal = false;

        [HideInInspector]
        public bool fillDataRuning = false;

        [SerializeField]
        private ListViewAdapter _adapter;

        /// <summary>
        /// cells and cellSizes are always changed together at the same index; cellOffsets is
        /// rebuilt only by RecalculateSize, which RemoveAtIndex does not call.
        /// </summary>
        protected List<GameObject> cells = new List<GameObject>();
        protected List<Vector2> cellSizes = new List<Vector2>();
        protected List<float> cellOffsets = new List<float>();

        private bool isInitialized = false;
        private bool started = false;
        /// <summary>
        /// Set when the adapter was assigned while the list was hidden; OnEnable then waits until
        /// Start has run before filling.
        /// </summary>
        private bool adapterSetWhileHidden = false;
        private bool hasStartPosition = false;
        /// <summary>
        /// The content's local position at the first Initialize, used as scroll position zero by
        /// Initialize, GotoIndex and GetCurrentIndex.
        /// </summary>
        private Vector3 startPosition;

        public GameObject cellprefab
        {
            get { return prefabs != null && prefabs.Length > 0 ? prefabs[0] : null; }
        }

        /// <summary>
        /// 单元格个数
        /// </summary>
        public int Count
        {
            get { return cells.Count; }
        }

        /// <summary>
        /// 设置适配器：列表已激活时立即准备数据并填充，否则在激活时填充
        /// </summary>
        public ListViewAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                isInitialized = false;
                // Recorded before the null check, so assigning null while hidden also sets it.
                adapterSetWhileHidden = !gameObject.activeInHierarchy;
                if (_adapter != null)
                {
                    SetAdapterOwner(_adapter);
                    if (gameObject.activeInHierarchy)
                    {
                        _adapter.Initialize();
                        Initialize();
                    }
                }
            }
        }

        protected virtual void SetAdapterOwner(ListViewAdapter adapter)
        {
            adapter.listview = this;
        }

        /// <summary>
        /// 隐藏时设的适配器常是后加到列表节点上的组件，首次显示时它的OnEnable在列表之后：这时列表到Start才填充
        /// </summary>
        protected virtual void Start()
        {
            started = true;
            OnEnable();
        }

        /// <summary>
        /// Example: if an adapter is set while the list is hidden, the first OnEnable skips the
        /// fill and Start fills it with started true. A later disable and enable does not refill,
        /// because isInitialized stays true.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (_adapter != null && !isInitialized && (started || !adapterSetWhileHidden))
            {
                SetAdapterOwner(_adapter);
                _adapter.Initialize();
                Initialize();
            }
        }

        /// <summary>
        /// 重新创建全部单元格并回到开头
        /// </summary>
        public void Initialize(Action onComplete = null)
        {
            isInitialized = true;
            // The first call captures the scroll origin; every later call moves the content back
            // to it.
            if (!hasStartPosition)
            {
                startPosition = transform.localPosition;
                hasStartPosition = true;
            }
            else
            {
                transform.localPosition = startPosition;
            }
            FillData();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// 按适配器当前数据重新填充，保持滚动位置
        /// </summary>
        public void RefreshData(Action onComplete = null)
        {
            // Before the first Initialize, this fills only while the object is active; when
            // hidden, nothing happens and onComplete is not called.
            if (!hasStartPosition)
            {
                if (gameObject.activeInHierarchy)
                {
                    Initialize(onComplete);
                }
                return;
            }
            FillData();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// 数据失效：重新填充并回到开头
        /// </summary>
        public void Invalid(Action onComplete)
        {
            Initialize(onComplete);
        }

        /// <summary>
        /// Old cells are recycled before new ones are created, then layout runs once for the whole
        /// set.
        /// </summary>
        protected void FillData()
        {
            fillDataRuning = true;
            ClearCells();
            if (_adapter != null)
            {
                FillCells();
            }
            RecalculateSize();
            fillDataRuning = false;
        }

        protected virtual void FillCells()
        {
            int count = _adapter.GetCount();
            for (int i = 0; i < count; i++)
            {
                // The adapter's prefab index selects from prefabs, and an index outside that array
                // throws.
                GameObject cell = CreateCell(prefabs[_adapter.GetCellPrefabIndex(i)], cells.Count);
                SetCellInfo(cell, i);
                _adapter.FillItemData(cell, i);
                AddCell(cell, cells.Count);
            }
        }

        /// <summary>
        /// 实例化单元格（经DialogManager的子资源缓存），激活后再由适配器填充
        /// </summary>
        protected GameObject CreateCell(GameObject prefab, int index)
        {
            // The cell is activated before the adapter fills it, and its name is set to its index.
            GameObject cell = DialogManager.Instance != null ? DialogManager.Instance.InstantiateListCell(prefab) : Tools.InActiveInstantiate(prefab);
            cell.transform.SetParent(transform, false);
            cell.transform.localScale = Vector3.one;
            cell.name = index.ToString();
            cell.SetActive(true);
            return cell;
        }

        protected void SetCellInfo(GameObject cell, int index)
        {
            ListViewCell listViewCell = cell.GetComponent<ListViewCell>();
            if (listViewCell != null)
            {
                listViewCell.listView = this;
                listViewCell.cellIndex = index;
            }
        }

        protected void AddCell(GameObject cell, int index)
        {
            // Inserting into both lists and setting the sibling index keeps the data order and the
            // hierarchy order the same.
            cells.Insert(index, cell);
            cellSizes.Insert(index, GetCellSize(cell));
            cell.transform.SetSiblingIndex(index);
        }

        /// <summary>
        /// 单元格大小：填充后的cellSize（适配器可按内容修改cellSize）
        /// </summary>
        protected virtual Vector2 GetCellSize(GameObject cell)
        {
            return cellSize;
        }

        protected void ClearCells()
        {
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i] != null)
                {
                    ObjectRecycler.Instance.Deactivate(cells[i], true);
                }
            }
            cells.Clear();
            cellSizes.Clear();
            cellOffsets.Clear();
        }

        /// <summary>
        /// 在末尾加一个单元格（cellprefab），以ListViewCell.FillData填充data；之后调用RecalculateSize排列
        /// </summary>
        public GameObject AddNewItem(object data)
        {
            return InsertAtIndex(cells.Count, data);
        }

        /// <summary>
        /// 在index处插入一个单元格（cellprefab），以ListViewCell.FillData填充data
        /// </summary>
        public GameObject InsertAtIndex(int index, object data)
        {
            // Clamped so that any index past the end appends; for example, 10 with 3 cells becomes
            // 3.
            index = Mathf.Clamp(index, 0, cells.Count);
            GameObject cell = CreateCell(cellprefab, index);
            SetCellInfo(cell, index);
            ListViewCell listViewCell = cell.GetComponent<ListViewCell>();
            if (listViewCell != null)
            {
                listViewCell.FillData(data, index);
            }
            AddCell(cell, index);
            // An insert shifts every later cell, so names and ListViewCell.cellIndex are rewritten
            // for all of them.
            RenumberCells();
            RecalculateSize();
            return cell;
        }

        public void RemoveAtIndex(int index)
        {
            if (index < 0 || index >= cells.Count)
            {
                return;
            }
            GameObject cell = cells[index];
            cells.RemoveAt(index);
            cellSizes.RemoveAt(index);
            ObjectRecycler.Instance.Deactivate(cell, true);
            // Positions and the content size are unchanged here until RecalculateSize is called.
            RenumberCells();
        }

        private void RenumberCells()
        {
            for (int i = 0; i < cells.Count; i++)
            {
                cells[i].name = i.ToString();
                SetCellInfo(cells[i], i);
            }
        }

        /// <summary>
        /// 重新排列单元格并计算内容大小（隐藏的单元格不占位置）
        /// </summary>
        public void RecalculateSize()
        {
            // Hidden cells get an offset entry but take no space. Example, vertical, with sizes
            // 100, 50 (hidden) and 80: offsets 0, 100, 100; y positions -50 and -140 for the
            // visible cells; content height 180.
            cellOffsets.Clear();
            float offset = 0f;
            for (int i = 0; i < cells.Count; i++)
            {
                cellOffsets.Add(offset);
                if (!cells[i].activeSelf)
                {
                    continue;
                }
                Vector2 size = cellSizes[i];
                if (isHorizontal)
                {
                    // Horizontal lists grow toward +x and vertical ones toward -y, each cell
                    // placed half its size past the start of its slot.
                    cells[i].transform.localPosition = new Vector3(offset + size.x / 2f, 0f, 0f);
                    offset += size.x;
                }
                else
                {
                    cells[i].transform.localPosition = new Vector3(0f, -(offset + size.y / 2f), 0f);
                    offset += size.y;
                }
            }
            RectTransform rectTransform = GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                // Only the length along the scroll axis changes; the other axis keeps its current
                // size.
                rectTransform.sizeDelta = isHorizontal ? new Vector2(offset, rectTransform.sizeDelta.y) : new Vector2(rectTransform.sizeDelta.x, offset);
            }
        }

        /// <summary>
        /// 滚动到第index个单元格
        /// </summary>
        public void GotoIndex(int index, float duration = 0.5f)
        {
            // Moves the content by the cell's offset from startPosition: upward for vertical
            // lists, left for horizontal ones. Example: offsets 0, 100, 100 and index 2 give
            // startPosition.y + 100. A duration of 0 or less jumps there without tweening.
            if (cellOffsets.Count == 0)
            {
                return;
            }
            index = Mathf.Clamp(index, 0, cellOffsets.Count - 1);
            float offset = cellOffsets[index];
            Vector3 target = isHorizontal ? startPosition + new Vector3(-offset, 0f, 0f) : startPosition + new Vector3(0f, offset, 0f);
            if (duration > 0f)
            {
                transform.DOLocalMove(target, duration);
            }
            else
            {
                transform.localPosition = target;
            }
        }

        /// <summary>
        /// 当前滚动位置所在的单元格序号
        /// </summary>
        public int GetCurrentIndex()
        {
            if (cellOffsets.Count == 0)
            {
                return 0;
            }
            // Converts the content's movement from startPosition into a distance along the list,
            // then picks the nearest offset. Example: scrolled 60 with offsets 0 and 100 gives
            // distances 60 and 40, so 1; on a tie, the lower index wins because of the strict
            // comparison.
            float scrolled = isHorizontal ? startPosition.x - transform.localPosition.x : transform.localPosition.y - startPosition.y;
            int current = 0;
            float nearest = float.MaxValue;
            for (int i = 0; i < cellOffsets.Count; i++)
            {
                float distance = Mathf.Abs(cellOffsets[i] - scrolled);
                if (distance < nearest)
                {
                    nearest = distance;
                    current = i;
                }
            }
            return current;
        }
    }
}
