/*
 * Shows a horizontal row of coffee buff cells, one instantiated prefab per buff read from the
 * activity data under the "CoffeeHouseBuff" key. Initialize loads the prefab, finds the
 * GalleryScrollRect on the parent, reads the buffs and builds the cells. Refresh reads the buffs
 * again and either rebuilds every cell when the count changed or rebinds the existing cells in
 * order. After cells are built, the container is resized and the scroll rect is asked to update
 * cell scale and offset. The overridden layout methods only log, so cell positions are set by
 * hand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;


public class ListViewGallery : LayoutGroup
{
    #region 属性
    [SerializeField] public Vector2 cellSize;
    List<CoffeeBuffTimerInfo> coffeeBuffList = new List<CoffeeBuffTimerInfo>();

    #endregion

    #region Unity回调


    GameObject coffeePrefab;

    protected override void Start()
    {
        // Cell creation and base.Start run only in play mode.
        if (Application.isPlaying)
        {
            Initialize();
            base.Start();
        }
    }
    #endregion


    #region 内部方法

    [HideInInspector]
    public Framework.GalleryScrollRect galleryScrollRect;

    [HideInInspector]
    public List<Transform> cellsTransform = new List<Transform>();
    public void Refresh()
    {
        GetCoffeeBuffs();
        var length = transform.childCount;

        // Destroy takes effect later in the frame, so each child is detached first and childCount
        // drops at once; the loop runs backwards so the remaining indices stay valid.
        if (length != coffeeBuffList.Count)
        {
            for (int i = length - 1; i >= 0; i--)
            {
                var oldNode = transform.GetChild(i);
                oldNode.SetParent(null);
                GameObject.Destroy(oldNode.gameObject);
            }
            FillData();
            return;
        }

        // Child i is bound to buff i, so this relies on child order matching list order.
        for(int i= 0;i<length;i++){
            var node = transform.GetChild(i);
            var cell =node.GetComponent<CoffeeCellMapper>();
            cell.Setup(coffeeBuffList[i]);
        }
    }

    public void Initialize()
    {
        coffeePrefab = Framework.AResource.Load<GameObject>("default/Game/Prefabs/UIView/coffeeInfoCell");
        // This must be found before FillData, because RecalculateSize calls into it.
        galleryScrollRect = transform.parent.GetComponent<Framework.GalleryScrollRect>();
        GetCoffeeBuffs();
        FillData();
    }

    /// <summary>
    /// Child count must not exceed the buff count, or the index throws.
    /// </summary>
    private void ClearAllCells()
    {
        var length = transform.childCount;

        for(int i= 0;i<length;i++){
            var node = transform.GetChild(i);
            var cell =node.GetComponent<CoffeeCellMapper>();
            cell.Setup(coffeeBuffList[i]);
        }
    }

    void GetCoffeeBuffs(){
        ActivityDetailInfo info;
        // When the key is missing, the list keeps its previous contents; the cast throws if the
        // stored value is another type.
        if( ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper.TryGetValue("CoffeeHouseBuff",out info)){
                    CoffeeHouseBuffInfo buffInfo = (CoffeeHouseBuffInfo)info;
                    coffeeBuffList = buffInfo.buffs;
        }
    }
    
    void FillData()
    {
        //先都清空
        cellsTransform.Clear();
        // Existing children are not removed here, so callers must start empty or clear first.
        int length = coffeeBuffList.Count;

        for(int i=0;i<length;i++){
            GameObject coffeeGo =GameObject.Instantiate(coffeePrefab) as GameObject;
            coffeeGo.transform.SetParent(transform);
            coffeeGo.name = "CoffeeGo"+i;
            // Cells are centred on zero with index 0 on the right: with 3 cells, i=0,1,2 give x =
            // 1, 0, -1 times cellSize.x.
            coffeeGo.transform.localPosition=new Vector3((length/2f-i-0.5f)*cellSize.x,0,0);
            CoffeeCellMapper cell = coffeeGo.GetComponent<CoffeeCellMapper>();
            cell.Setup(coffeeBuffList[i]);
            coffeeGo.transform.localScale = Vector3.one;
            cellsTransform.Add(coffeeGo.transform);
        }
        RecalculateSize();
    }

    void RecalculateSize()
    {
        float xWidth = coffeeBuffList.Count*cellSize.x;
        // The width adds 2.4 cells of margin: 3 cells of width 100 give 300 + 240 = 540.
        rectTransform.sizeDelta=new Vector2(xWidth+2.4f*cellSize.x,rectTransform.sizeDelta.y);
        var RT = transform.parent.GetComponent<RectTransform>();
        (rectTransform as RectTransform).localPosition = new Vector3(0, 0, 0);
        galleryScrollRect.SetCellsScaleAndOffset();
    }
    #endregion

    #region 继承方法

    public override void CalculateLayoutInputVertical()
    {
        Framework.ADebug.Log("CalculateLayoutInputVertical");
    }

    public override void SetLayoutHorizontal()
    {
        Framework.ADebug.Log("SetLayoutHorizontal");
    }

    public override void SetLayoutVertical()
    {
        Framework.ADebug.Log("SetLayoutVertical");
    }
    #endregion
}
