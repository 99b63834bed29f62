/*
 * Shows union store goods as list rows of three slots each, with each slot showing an item's icon,
 * name, count, price, quality background and a lock when the union's level is too low. The goods
 * adapter turns UnionInfo.shopGoodsInfoList into a row count, maps each row to three list indices,
 * and passes each existing good to ViewUnionStoreCell.FillData with its slot number (0 to 2). A
 * cell must run StartBegin before Bind, because Bind writes into the three-element arrays that
 * StartBegin creates. FillData then resolves config records through ADataAtlasManager. Slot
 * clicks, spawning and despawning all write the shared static selectedCell, and clicks also write
 * ANetModulesDataAtlas.selectedIndex.
 */
#pragma warning disable 1591

using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店列表单元
/// </summary>
public class ViewUnionStoreCell : ListViewCell
{
    /// <summary>
    /// One slot panel per column. Every per-slot array below uses the same index, 0 to 2, so index
    /// 1 always means the middle slot of this row.
    /// </summary>
    public GameObject[] items;
    public GameObject[] itemValues;//特殊物品
    /// <summary>
    /// Declared as object arrays but filled with Text or MyImage components in Bind, and cast back
    /// to those types in FillData, so the bind key decides the real element type.
    /// </summary>
    public object[] itemFaceValues;
    public object[] itemIcons;
    public object[] itemLeftBGs;
    public object[] itemRightBGs;
    public object[] itemQualitys;
    public object[] itemAmounts;
    public GameObject[] itemAmountBGs;
    public object[] itemNames;
    public object[] itemPrizes;
    public object[] itemcups;
    public object[] itemButtons;
    public GameObject[] itemLocks;
	public object[] itemRequires;

    /// <summary>
    /// List index of this row's first good, set by the adapters as row times three. Row 2, for
    /// example, stores 6.
    /// </summary>
    public int itemCellIndex;
    public bool isitem1Locked = false;
    public bool isitem2Locked = false;
    public bool isitem3Locked = false;

    /// <summary>
    /// The good shown in each slot, written by FillData and read back by FillSprite.
    /// </summary>
    public UnionGoodsInfo[] unionGoods;
    
    /// <summary>
    /// Written by slot clicks, by OnSpawn and by OnDeSpawn. It holds whichever of these happened
    /// last, across all cells.
    /// </summary>
    public static ViewUnionStoreCell selectedCell;
	/// <summary>
	/// Static and reloaded by every cell's StartBegin. FillData uses it as a format string, with
	/// the required union level as argument 0.
	/// </summary>
	public static string buyRequireContent;

    /// <summary>
    /// Allocates every per-slot array at length three. Bind and FillData index into them, so this
    /// must run first.
    /// </summary>
    public override void StartBegin()
	{
		buyRequireContent = RedAlertTools.GetStringContentSafe("buy_require"); 
        items = new GameObject[3];
        itemValues = new GameObject[3];
        itemFaceValues = new object[3];
        itemIcons = new object[3];
        itemLeftBGs = new object[3];
        itemRightBGs = new object[3];
        itemQualitys = new object[3];
        itemAmounts = new object[3];
        itemAmountBGs = new GameObject[3];
        itemNames = new object[3];
        itemPrizes = new object[3];
        itemcups = new object[3];
        itemButtons = new object[3];
        itemLocks = new GameObject[3];
		itemRequires = new object[3];
        unionGoods = new UnionGoodsInfo[3];
    }

    /// <summary>
    /// Stores each bound UI element in its slot array, using the trailing digit of the key (1 to 3)
    /// as slot index 0 to 2. Keys not listed here are ignored.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "panel_itemcell1":
                items[0] = dataBind.gameObject;
                // The two background images are looked up as direct children of the slot panel, so
                // that panel must have children named bg_left and bg_right.
                itemLeftBGs[0] = items[0].transform.FindChild("bg_left").GetComponent<MyImage>();
                itemRightBGs[0] = items[0].transform.FindChild("bg_right").GetComponent<MyImage>();
                break;
            case "panel_itemcell2":
                items[1] = dataBind.gameObject;
                itemLeftBGs[1] = items[1].transform.FindChild("bg_left").GetComponent<MyImage>();
                itemRightBGs[1] = items[1].transform.FindChild("bg_right").GetComponent<MyImage>();
                break;
            case "panel_itemcell3":
                items[2] = dataBind.gameObject;
                itemLeftBGs[2] = items[2].transform.FindChild("bg_left").GetComponent<MyImage>();
                itemRightBGs[2] = items[2].transform.FindChild("bg_right").GetComponent<MyImage>();
                break;
            case "cell_valuable1":
                itemValues[0] = dataBind.gameObject;
                break;
            case "cell_valuable2":
                itemValues[1] = dataBind.gameObject;
                break;
            case "cell_valuable3":
                itemValues[2] = dataBind.gameObject;
                break;
            case "face_value1":
                itemFaceValues[0] = dataBind.GetComponent<Text>();
                break;
            case "face_value2":
                itemFaceValues[1] = dataBind.GetComponent<Text>();
                break;
            case "face_value3":
                itemFaceValues[2] = dataBind.GetComponent<Text>();
                break;
            case "item_icon1":
                itemIcons[0] = dataBind.GetComponent<MyImage>();
                break;
            case "item_icon2":
                itemIcons[1] = dataBind.GetComponent<MyImage>();
                break;
            case "item_icon3":
                itemIcons[2] = dataBind.GetComponent<MyImage>();
                break;
            case "item_bg1":
                itemQualitys[0] = dataBind.GetComponent<MyImage>();
                break;
            case "item_bg2":
                itemQualitys[1] = dataBind.GetComponent<MyImage>();
                break;
            case "item_bg3":
                itemQualitys[2] = dataBind.GetComponent<MyImage>();
                break;
            case "item_num1":
                itemAmounts[0] = dataBind.GetComponent<Text>();
                break;
            case "item_num2":
                itemAmounts[1] = dataBind.GetComponent<Text>();
                break;
            case "item_num3":
                itemAmounts[2] = dataBind.GetComponent<Text>();
                break;
            case "item_tag1":
                itemAmountBGs[0] = dataBind.gameObject;
                break;
            case "item_tag2":
                itemAmountBGs[1] = dataBind.gameObject;
                break;
            case "item_tag3":
                itemAmountBGs[2] = dataBind.gameObject;
                break;
            case "item_name1":
                itemNames[0] = dataBind.GetComponent<Text>();
                break;
            case "item_name2":
                itemNames[1] = dataBind.GetComponent<Text>();
                break;
            case "item_name3":
                itemNames[2] = dataBind.GetComponent<Text>();
                break;
            case "item_prize_num1":
                itemPrizes[0] = dataBind.GetComponent<Text>();
                break;
            case "item_prize_num2":
                itemPrizes[1] = dataBind.GetComponent<Text>();
                break;
            case "item_prize_num3":
                itemPrizes[2] = dataBind.GetComponent<Text>();
                break;
            case "item_prize_icon1":
                itemcups[0] = dataBind.GetComponent<MyImage>();
                break;
            case "item_prize_icon2":
                itemcups[1] = dataBind.GetComponent<MyImage>();
                break;
            case "item_prize_icon3":
                itemcups[2] = dataBind.GetComponent<MyImage>();
                break;
            case "panel_suo1":
                itemLocks[0] = dataBind.gameObject;
                break;
            case "panel_suo2":
                itemLocks[1] = dataBind.gameObject;
                break;
            case "panel_suo3":
                itemLocks[2] = dataBind.gameObject;
                break;
        }
        yield break;
    }

    /// <summary>
    /// Binds the three slot buttons. A click records the slot number in
    /// ANetModulesDataAtlas.selectedIndex and this row in selectedCell, so the pair identifies the
    /// exact good.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_itemcell1":
                itemButtons[0] = button;
                // Clears earlier listeners before adding one, so binding the same button again
                // leaves one handler instead of stacking them.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(
                    () =>
                    {
                        ANetModulesDataAtlas.selectedIndex = 0;
                        selectedCell = this;
                    }
                    );
                break;
            case "btn_itemcell2":
                itemButtons[1] = button;
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(
                    () =>
                    {
                        ANetModulesDataAtlas.selectedIndex = 1;
                        selectedCell = this;
                    }
                    );
                break;
            case "btn_itemcell3":
                itemButtons[2] = button;
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(
                    () =>
                    {
                        ANetModulesDataAtlas.selectedIndex = 2;
                        selectedCell = this;
                    }
                    );
                break;
        }
    }

    /// <summary>
    /// Fills one slot. Here cellIndex is the slot number (0 to 2), not the index into the goods
    /// list; the adapter has already picked the good. Null data returns at once, leaving the slot
    /// as it was.
    /// </summary>
    public override void FillData(object data, int cellIndex, GameObject adapter)
    {
        if (data == null)
        {
            return;
        }
        unionGoods[cellIndex] = (UnionGoodsInfo)data;

        FillSprite((MyImage)itemIcons[cellIndex], cellIndex);

        // Searches the slot panel's whole hierarchy for the buy_require text on every fill, so
        // items[cellIndex] must already be bound.
        itemRequires[cellIndex] = ZaldeVexTools.FindDeepChild(items[cellIndex].transform, "buy_require").GetComponent<Text>();

		// The good's count is written into the amount text through SoldierHelper.SetName.
		SoldierHelper.SetName((Text)itemAmounts[cellIndex], unionGoods[cellIndex].count.ToString());

        // The Item config's itemName is used as a key into the string table, and the looked-up
        // text becomes the displayed name.
        string id = ADataAtlasManager.GetDataWithTypeById<Item>(unionGoods[cellIndex].id).itemName;
        ((Text)itemNames[cellIndex]).text = RedAlertTools.GetStringContentSafe(id);
        ((Text)itemPrizes[cellIndex]).text = unionGoods[cellIndex].personPrice.ToString();

        ((MyImage)itemcups[cellIndex]).sprite = ViewUnionStoreLogic.Instance.storeCup.sprite;

        string itemUID = unionGoods[cellIndex].id;
        Item crtItem = ADataAtlasManager.GetDataWithTypeById<Item>(itemUID);
        //如果物品是万能物品
        if (crtItem.numberSign == 0)
        {
            // With numberSign 0 the special-value panel is hidden. Any other value shows it and
            // fills the face-value text through ZaldeVexTools.SetFaceValue.
            itemValues[cellIndex].SetActive(false);
        }
        //如果物品不是万能物品
        else
        {
            itemValues[cellIndex].SetActive(true);

            float note = float.Parse(crtItem.effectAfterUse);

            ZaldeVexTools.SetFaceValue(crtItem, (Text)itemFaceValues[cellIndex], null);
        }

        FillQualitySprite((MyImage)itemQualitys[cellIndex], itemUID);

        // The shop config is found under the same id as the item. Its allianceLv is the minimum
        // union level needed to buy the good.
        Allianceshop crtItemConfig = ADataAtlasManager.GetDataWithTypeById<Allianceshop>(itemUID);
        int reqLevel = crtItemConfig.allianceLv;
        // The slot is locked only when the required level is strictly higher. With allianceLv 5
        // and union level 4, the lock shows, the price and cup hide, and the requirement text is
        // formatted with 5. At level 5 the slot is unlocked.
        if (reqLevel > UnionInfo.UserUnion.level)
        {
            isitem1Locked = true;

            itemLocks[cellIndex].SetActive(true);

            ((MyImage)itemLeftBGs[cellIndex]).SetGray(true);
            ((MyImage)itemRightBGs[cellIndex]).SetGray(true);

			((Text)itemPrizes[cellIndex]).gameObject.SetActive(false);
			((MyImage)itemcups[cellIndex]).gameObject.SetActive(false);

			((Text)itemRequires[cellIndex]).gameObject.SetActive(true);
			((Text)itemRequires[cellIndex]).text = string.Format(buyRequireContent,reqLevel);
        }
        else
        {
            isitem1Locked = false;

            itemLocks[cellIndex].SetActive(false);

			((Text)itemPrizes[cellIndex]).gameObject.SetActive(true);
			((MyImage)itemcups[cellIndex]).gameObject.SetActive(true);

			((Text)itemRequires[cellIndex]).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Follows Item.iconId to an Iconlist record, then loads the sprite from that record's folder
    /// name and uID. With no Iconlist record, the sprite is cleared instead.
    /// </summary>
    private void FillSprite(MyImage myImage, int cellIndex)
    {
        string id = unionGoods[cellIndex].id;
        Item crtItem = ADataAtlasManager.GetDataWithTypeById<Item>(id);
        string iconUID = crtItem.iconId;
        Iconlist crtIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconUID);
        if (crtIcon == null)
        {
            myImage.sprite = null;
            return;
        }
        string foldername = crtIcon.foldername;
        string iconuid = crtIcon.uID;
        myImage.sprite = AResource.LoadSpriteFromPrefab(foldername, iconuid);
    }

    /// <summary>
    /// Uses the item's itemLevel, as a string, as the Itemquality id. That record's bottom field is
    /// then an Iconlist id, which gives the folder and uID of the background sprite.
    /// </summary>
    private void FillQualitySprite(MyImage myImage, string itemID)
    {
        Item crtItem = ADataAtlasManager.GetDataWithTypeById<Item>(itemID);
        Itemquality crtQuality = ADataAtlasManager.GetDataWithTypeById<Itemquality>(crtItem.itemLevel.ToString());
        Iconlist crtIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(crtQuality.bottom);
        string foldername = crtIconList.foldername;
        string iconuid = crtIconList.uID;
        myImage.sprite = AResource.LoadSpriteFromPrefab(foldername, iconuid);
    }

    /// <summary>
    /// A newly spawned cell becomes selectedCell, replacing whichever cell held it before.
    /// </summary>
    public override void OnSpawn()
    {
        base.OnSpawn();
        selectedCell = this;
    }

    /// <summary>
    /// Sets selectedCell to null whichever cell currently holds it.
    /// </summary>
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        selectedCell = null;
    }
}

/// <summary>
/// Feeds the union goods list to storeListView, three goods per row.
/// </summary>
public class ViewUnionStoreGoodAdapter : ListViewAdapter
{
    private static ViewUnionStoreGoodAdapter instance;

    public ViewUnionStoreLogic logicInstance;

    public int totalCount;
    public int rowCount;

    public static ViewUnionStoreGoodAdapter Instance
    {
        get { return instance; }
    }

    public string buyRequireContent;

    public readonly string buyRequire = "buy_require";
    
    /// <summary>
    /// Caches the logic singleton and the requirement text. ViewUnionStoreLogic.Instance must
    /// already exist here, because OnEnable dereferences logicInstance.
    /// </summary>
    protected void Awake()
    {
        instance = this;
        logicInstance = ViewUnionStoreLogic.Instance;
		buyRequireContent = RedAlertTools.GetStringContentSafe(buyRequire);
    }

    private ViewUnionStoreGoodAdapter() { }

    /// <summary>
    /// Reloads the goods list only while the logic's needRefreshGood flag is raised, then lowers
    /// it, so each raised flag causes one refresh.
    /// </summary>
    public void OnEnable()
    {
        if (logicInstance.needRefreshGood)
        {
            logicInstance.storeListView.RefreshData(null);
            logicInstance.needRefreshGood = false;
        }
    }

    /// <summary>
    /// Rows are the goods count divided by three, rounded up. For example, 7 goods give (7 - 1) / 3
    /// + 1 = 3 rows. It also stores totalCount, which the FillCell methods read.
    /// </summary>
    public override int GetCount()
    {
        totalCount = UnionInfo.shopGoodsInfoList.Count;
        rowCount = (totalCount - 1) / 3 + 1;
        // C# integer division truncates toward zero, so with 0 goods the formula gives (-1) / 3 +
        // 1 = 1. This check forces 0 rows instead.
        if (totalCount == 0)
        {
            rowCount = 0;
        }
        return rowCount;
    }

    /// <summary>
    /// Row r covers list indices 3r, 3r + 1 and 3r + 2. With 7 goods, row 2 shows index 6 in slot 0
    /// and hides slots 1 and 2.
    /// </summary>
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewUnionStoreCell cell = item.GetComponent<ViewUnionStoreCell>();
        cell.itemCellIndex = cellindex * 3;
        FillCell1(cell, cellindex * 3);
        FillCell2(cell, cellindex * 3 + 1);
        FillCell3(cell, cellindex * 3 + 2);

    }

    /// <summary>
    /// Hides the slot when the list index is past the end. Otherwise it shows the slot and fills it
    /// as slot 0. Bounds come from totalCount as set by the last GetCount call.
    /// </summary>
    private void FillCell1(ViewUnionStoreCell cell, int cellindex)
    {
        if (!(cellindex < totalCount))
        {
            cell.items[0].SetActive(false);
            return;
        }
        cell.items[0].SetActive(true);
        cell.FillData(UnionInfo.shopGoodsInfoList[cellindex], 0, gameObject);
    }

    /// <summary>
    /// Same as FillCell1, for the middle slot, with slot number 1.
    /// </summary>
    private void FillCell2(ViewUnionStoreCell cell, int cellindex)
    {
        if (!(cellindex < totalCount))
        {
            cell.items[1].SetActive(false);
            return;
        }
        cell.items[1].SetActive(true);
        cell.FillData(UnionInfo.shopGoodsInfoList[cellindex], 1, gameObject);

    }

    /// <summary>
    /// Same as FillCell1, for the last slot, with slot number 2.
    /// </summary>
    private void FillCell3(ViewUnionStoreCell cell, int cellindex)
    {
        if (!(cellindex < totalCount))
        {
            cell.items[2].SetActive(false);
            return;
        }
        cell.items[2].SetActive(true);
        cell.FillData(UnionInfo.shopGoodsInfoList[cellindex], 2, gameObject);
    }
}

/// <summary>
/// Item-list counterpart of the goods adapter. It is wired to itemListView and the logic's
/// needRefreshItem flag, but counts rows from the same shopGoodsInfoList.
/// </summary>
public class ViewUnionStoreItemAdapter : ListViewAdapter
{
    private static ViewUnionStoreItemAdapter instance;

    public ViewUnionStoreLogic logicInstance;

    public int totalCount;
    public int rowCount;
    public static ViewUnionStoreItemAdapter Instance
    {
        get { return instance; }
    }
    public string buyRequireContent;

    public readonly string buyRequire = "buy_require";
    protected void Awake()
    {
        instance = this;
        logicInstance = ViewUnionStoreLogic.Instance;
		buyRequireContent = RedAlertTools.GetStringContentSafe(buyRequire);
    }

    private ViewUnionStoreItemAdapter() { }

    /// <summary>
    /// Reloads itemListView only while needRefreshItem is raised, then lowers the flag.
    /// </summary>
    public void OnEnable()
    {
        if (logicInstance.needRefreshItem)
        {
            logicInstance.itemListView.RefreshData(null);
            logicInstance.needRefreshItem = false;
        }
    }

    /// <summary>
    /// Same rounding-up row count as the goods adapter, including the zero-goods check.
    /// </summary>
    public override int GetCount()
    {
        totalCount = UnionInfo.shopGoodsInfoList.Count;
        rowCount = (totalCount - 1) / 3 + 1;
        if (totalCount == 0)
        {
            rowCount = 0;
        }
        return rowCount;
    }

    /// <summary>
    /// Records only the row's first list index on the cell; no slot contents are written here.
    /// </summary>
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewUnionStoreCell cell = item.GetComponent<ViewUnionStoreCell>();
        cell.itemCellIndex = cellindex * 3;
    }

    private void FillSprite(MyImage myImage, int cellindex)
    {
        string id = UnionInfo.shopGoodsInfoList[cellindex].id;
        Item crtItem = ADataAtlasManager.GetDataWithTypeById<Item>(id);
        string iconUID = crtItem.iconId;
        Iconlist crtIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconUID);
        if (crtIcon == null)
        {
            myImage.sprite = null;
            return;
        }
        string foldername = crtIcon.foldername;
        string iconuid = crtIcon.uID;
        myImage.sprite = AResource.LoadSpriteFromPrefab(foldername, iconuid);
    }

    private void FillQualitySprite(MyImage myImage, string itemID)
    {
        Item crtItem = ADataAtlasManager.GetDataWithTypeById<Item>(itemID);
        Itemquality crtQuality = ADataAtlasManager.GetDataWithTypeById<Itemquality>(crtItem.itemLevel.ToString());
        Iconlist crtIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(crtQuality.bottom);
        string foldername = crtIconList.foldername;
        string iconuid = crtIconList.uID;
        myImage.sprite = AResource.LoadSpriteFromPrefab(foldername, iconuid);
    }
}
