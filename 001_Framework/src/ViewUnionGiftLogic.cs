/*
 * Runs the alliance gift dialog and holds the static selection state: the pending operation, the
 * gifts to open or delete, and whether a delete covers all expired gifts. While the dialog is
 * enabled, it listens to UnionInfo.OnUnionGiftDataUpdate. Each update clears that selection and
 * refreshes the list and bindings. Gift timers call UpdateEveryFrame, which writes the remaining
 * time into the cell showing that gift. The nested GiftAdapter draws each gift of the union's gift
 * set as openable or, once its timer has ended, as clearable.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 联盟礼物界面：打开或清除礼物（UnionInfo.SendGetUnionGift / SendDeleteUnionGift 读这里的列表），每格的剩余时间每帧刷新
/// </summary>
public class ViewUnionGiftLogic : UIViewDataBind
{
    public enum OperationType
    {
        Achieve,
        Delete
    }

    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn; UpdateEveryFrame checks it for null
    /// before using it.
    /// </summary>
    private static ViewUnionGiftLogic instance;

    public static ViewUnionGiftLogic Instance
    {
        get { return instance; }
    }

    public static OperationType operationType = OperationType.Achieve;

    /// <summary>
    /// 要打开的礼物
    /// </summary>
    public static List<UnionGift> gifts = new List<UnionGift>();

    /// <summary>
    /// 要清除的礼物（单个清除）
    /// </summary>
    public static List<UnionGift> ready2DeleteGifts = new List<UnionGift>();

    /// <summary>
    /// 可以清除的礼物（一键清除）：已经过期的礼物
    /// </summary>
    public static List<UnionGift> canDeleteGifts = new List<UnionGift>();

    public static List<ViewUnionGiftMapper> deleteCells = new List<ViewUnionGiftMapper>();

    public static bool deleteAll = false;

    /// <summary>
    /// 本次打开礼物得到的联盟礼物经验
    /// </summary>
    public static int gainedExp = 0;

    private ListView listViewInstance;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Paired with the removal in OnDisable, so a disabled dialog gets no updates and the
        // handler is never added twice.
        UnionInfo.OnUnionGiftDataUpdate += OnGiftUpdate;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnUnionGiftDataUpdate -= OnGiftUpdate;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "gift_list":
                listViewInstance = dataBind.GetComponentInChildren<ListView>();
                // The adapter is added only once; later binds reuse it.
                if (listViewInstance.Adapter == null)
                {
                    listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<GiftAdapter>();
                }
                break;
            case "gift_level":
                dataBind.Text.text = UnionInfo.UserUnion.unionGiftSet.level.ToString();
                break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
    {
        switch (dataBind.key)
        {
            case "btn_clearAll":
                button.onClick.AddListener(() =>
                {
                    // Clear-all sets the operation and the deleteAll flag, then refills
                    // canDeleteGifts from the timers right before SendDeleteUnionGift is called.
                    operationType = OperationType.Delete;
                    deleteAll = true;
                    RefreshCanDeleteGifts();
                    UnionInfo.SendDeleteUnionGift();
                });
                break;
        }
    }

    static void RefreshCanDeleteGifts()
    {
        canDeleteGifts.Clear();
        List<UnionGift> all = UnionInfo.UserUnion.unionGiftSet.gifts;
        for (int i = 0; i < all.Count; i++)
        {
            // A gift counts as expired only once its timer has ended.
            if (all[i].timer.isEnd)
            {
                canDeleteGifts.Add(all[i]);
            }
        }
    }

    void OnGiftUpdate(int flag)
    {
        gifts.Clear();
        ready2DeleteGifts.Clear();
        deleteCells.Clear();
        // Any data update drops every pending selection and the clear-all flag.
        deleteAll = false;
        if (listViewInstance != null)
        {
            listViewInstance.RefreshData(null);
        }
        RefreshDataBind();
    }

    /// <summary>
    /// 礼物的剩余时间（GameTimerType.UnionGiftTimer，databaseId 是礼物 id）
    /// </summary>
    public static bool UpdateEveryFrame(GameTimer timer)
    {
        if (instance == null || instance.listViewInstance == null)
        {
            return false;
        }
        // Searches all child cells on each call and matches them by gift id; cells without a gift
        // or a time label are skipped.
        ViewUnionGiftMapper[] cells = instance.listViewInstance.GetComponentsInChildren<ViewUnionGiftMapper>();
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i].unionGift != null && cells[i].unionGift.id == timer.databaseId && cells[i].remainingTime != null)
            {
                cells[i].remainingTime.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
            }
        }
        // Returns false in every case.
        return false;
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }

    /// <summary>
    /// 礼物列表：UnionInfo.UserUnion.unionGiftSet.gifts
    /// </summary>
    public class GiftAdapter : ListViewAdapter
    {
        public override int GetCount()
        {
            return UnionInfo.UserUnion.unionGiftSet.gifts.Count;
        }

        public override void FillItemData(GameObject item, int cellindex)
        {
            ViewUnionGiftMapper mapper = item.GetComponent<ViewUnionGiftMapper>();
            UnionGift gift = UnionInfo.UserUnion.unionGiftSet.gifts[cellindex];
            mapper.unionGift = gift;
            // An expired gift shows the clear panel and the expired marker; any other gift shows
            // the open panel.
            bool expired = gift.timer.isEnd;
            mapper.openPanel.SetActive(!expired);
            mapper.clearPanel.SetActive(expired);
            mapper.expired.SetActive(expired);
            // A gift whose itemId has no Item row keeps the cell's previous name and icon.
            Item itemData = ADataAtlasManager.GetDataWithTypeById<Item>(gift.itemId);
            if (itemData != null)
            {
                SoldierHelper.SetI18NName(mapper.uniongiftname, itemData.itemName);
                SoldierHelper.SetIcon(mapper.icon, itemData.iconId);
            }
        }
    }
}
