/*
 * Builds the troop screens: a main view that pages through numbered troops and shows three slots
 * each, an exchange view that moves a soldier between two picked slots, and normal and quick
 * conscription cells whose sliders are capped by capacity, city resources or remaining
 * conscription quota. Troop layout comes from ArmyTroopManager.Instance and per-army state from
 * ANetModulesDataAtlas.userArmys. The views talk through EventDispatcher events
 * ("ArmyGroupChanged", "ArmyDataChanged", "SoldierConscriptionCountChanged",
 * "ArmyGroupCellExchangeSelect"). Each view adds its listeners in StartBegin and removes the same
 * delegates in Destroy.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Shows one troop at a time; CurrentTroopId moves through 1..ArmyTroopDict.Count, so troop ids
/// must run contiguously from 1.
/// </summary>
public class ArmyTroopView : UIViewDataBind
{
    [UIBind("btn_right")]
	[HideInInspector]
    public Button _SelectRightBtn;

    [UIBind("btn_left")]
	[HideInInspector]
    public Button _SelectLeftBtn;

    [UIBind("troop_name")]
	[HideInInspector]
    public Text _TroopTitleText;
    [UIBind("troop_state")]
	[HideInInspector]
    public Text _TroopStateText;

    [UIBind("Btn_conscription")]
	[HideInInspector]
    public Button _ConscriptionBtn;
    [UIBind("Btn_conscription_imm")]
	[HideInInspector]
    public Button _ConscriptionImmBtn;

    [UIBind("Btn_Exchange")]
	[HideInInspector]
    public Button _ExchangeBtn;

    [UIBind("text_armyCnt")]
	[HideInInspector]
    public Text _ArmyCountText;
    [UIBind("text_speed")]
	[HideInInspector]
    public Text _SpeedText;
    [UIBind("text_damage")]
	[HideInInspector]
    public Text _DamageText;
    [UIBind("num_TroopExpenditure")]
	[HideInInspector]
    public Text _ResCostText;

    /// <summary>
    /// Queue parent i holds slot 3 - i, so tran_queue1 shows slot 3 and tran_queue3 shows slot 1;
    /// _QueueGObjects keeps each created cell so the next refresh can destroy it.
    /// </summary>
    [UIBind("tran_queue1;tran_queue2;tran_queue3")]
	[HideInInspector]
    private Transform[] _QueueParentTrans;
    private GameObject[] _QueueGObjects = new GameObject[3];

    /// <summary>
    /// Model parents pair by index with the queue parents; a _ModelGObjects entry stays null while
    /// its slot is locked or empty.
    /// </summary>
    [UIBind("model_1;model_2;model_3")]
	[HideInInspector]
    private Transform[] _ModelParentTrans;
    private GameObject[] _ModelGObjects = new GameObject[3];

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    // 当前显示的军队编号
    public int CurrentTroopId
    {
        get;
        private set;
    }


    /// <summary>
    /// Opens the dialog from its prefab path and wraps onOpened so a null callback is skipped. It
    /// fills the UI for troopId straight away instead of waiting for the opened callback.
    /// </summary>
    public static ArmyTroopView Create(int troopId = 1, Action<Dialog> onOpened = null)
    {
        var dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/ArmyTroopView");
        dialog.AddOpened((d) =>
        {
            if (onOpened != null)
            {
                onOpened(d);
            }
        });

        var ins = dialog.GetComponent<ArmyTroopView>();
        ins.UpdateUI(troopId);

        return ins;
    }

    public override void StartBegin()
    {
        base.StartBegin();
		ANetModulesDataAtlas.currentBuilding = null;

        // Wraps backwards: with 3 troops and current 1, troopId becomes 0, which is below 1, so it
        // jumps to 3.
        _SelectLeftBtn.AddSingleListener(() =>
        {
            int troopId = CurrentTroopId - 1;
            if (troopId < 1) troopId = ArmyTroopManager.Instance.ArmyTroopDict.Count;
            UpdateUI(troopId);
        });

        // Wraps forwards: with 3 troops and current 3, troopId becomes 4, which is past Count, so
        // it goes back to 1.
        _SelectRightBtn.AddSingleListener(() =>
        {
            int troopId = CurrentTroopId + 1;
            if (troopId > ArmyTroopManager.Instance.ArmyTroopDict.Count) troopId = 1;
            UpdateUI(troopId);
        });

        // The gray state comes from UpdateButtonState. While gray, a click only explains why: a
        // missing or Free troop shows the conscription tip, and a busy troop shows the non-idle
        // tip. While not gray, it opens the conscription view.
        _ConscriptionBtn.AddSingleListener(() =>
        {
            // 灰显时, 如果没有在征兵, 给出提示
            if (_ConscriptionBtn.gameObject.GetComponent<MyImage>().gray)
            {
                var troopGroup = ArmyTroopManager.Instance.ArmyTroopDict[(byte)CurrentTroopId];
                if (troopGroup == null || troopGroup.State == TroopState.Free)
                {
                    RedAlertTools.ShowGeneralTips("soldierConscription_tips");
                }
                else
                {
                    RedAlertTools.ShowGeneralTips("army_non_idle");
                }
            }
            else
            {
                ArmyTroopConscriptionView.Create(CurrentTroopId);
            }
        });
        _ConscriptionImmBtn.AddSingleListener(() =>
        {
            ArmyTroopQuickConscriptionView.Create(CurrentTroopId);
        });


        _ExchangeBtn.AddSingleListener(() =>
        {
            ArmyTroopExchangeView.Create();
        });

        // These handlers are removed by the same delegates in Destroy, so the two lists must stay
        // matched.
        EventDispatcher.AddEventListener<int>("ArmyGroupChanged", Event_ArmyGroupChanged);
        EventDispatcher.AddEventListener<int, int>("ArmyDataChanged", Event_ArmyDataChanged);
    }

    public override void Destroy()
    {
        base.Destroy();

        EventDispatcher.RemoveEventListener<int>("ArmyGroupChanged", Event_ArmyGroupChanged);
        EventDispatcher.RemoveEventListener<int, int>("ArmyDataChanged", Event_ArmyDataChanged);
    }

    /// <summary>
    /// Stores the id and refreshes the buttons before the null check, so both happen even for a
    /// missing troop. It then rebuilds all three queue cells and models from scratch, destroying
    /// the previous objects first.
    /// </summary>
    public void UpdateUI(int troopId)
    {
        CurrentTroopId = troopId;
        UpdateButtonState();

        var troopGroup = ArmyTroopManager.Instance.ArmyTroopDict[(byte)troopId];
        if (null == troopGroup) return;

        _TroopTitleText.text = ZaldeVexConst.TroopName[troopId].GetStringContentSafe();
        _TroopStateText.text = troopGroup.GetStateDesc().GetStringContentSafe();
        _ArmyCountText.text = troopGroup.ArmyCount.ToString();
        _SpeedText.text = troopGroup.ArmySpeed.ToString();
        _DamageText.text = troopGroup.ArmyDamage.ToString();
        _ResCostText.text = troopGroup.ArmyResCost.ToResourceString();

        for (int i = 0; i < 3; i++)
        {
            if (_QueueGObjects[i] != null) Destroy(_QueueGObjects[i]);
            // Example: i = 0 reads slot 3 and parents its cell under tran_queue1.
            var slot = troopGroup.TroopSlotDict[3 - i];
            _QueueGObjects[i] = CreateCell(slot, troopId, 3 - i).gameObject;
            ZaldeVexTools.SetParent(_QueueGObjects[i].transform, _QueueParentTrans[i]);

            if (_ModelGObjects[i] != null) Destroy(_ModelGObjects[i]);
            // A model is made only for an unlocked slot holding an army; the army's config row
            // gives armyType, which selects the prefab path.
            if (slot.IsUnLock != 0 && !string.IsNullOrEmpty(slot.ArmyId))
            {
                int armyType = ADataAtlasManager.GetDataWithTypeById<Army>(slot.ArmyId).armyType;
                _ModelGObjects[i] = Instantiate<GameObject>(AResource.Load<GameObject>(ZaldeVexTools.GetArmyPrefabPath(armyType)));
                ZaldeVexTools.SetParent(_ModelGObjects[i].transform, _ModelParentTrans[i]);
            }
        }
    }

    /// <summary>
    /// Scans slots 1..3. hasArmy turns true for any unlocked slot with an ArmyId, and
    /// isConscription for any such army with an "ARMY_CONSTRIPT" countdown. The main button grays
    /// when no army is present or the troop is not Free; the quick button shows only while some
    /// slot is conscripting.
    /// </summary>
    private void UpdateButtonState()
    {
        bool hasArmy = false;
        bool isConscription = false;
        TroopGroup group = ArmyTroopManager.Instance.ArmyTroopDict[(byte)CurrentTroopId];
        if (group != null)
        {
            for (byte i = 0; i < 3; i++)
            {
                // i + 1 turns the byte into an int, matching the int slot keys used in UpdateUI.
                TroopSlot slot = group.TroopSlotDict[i + 1];

                if (slot != null && 1 == slot.IsUnLock && !string.IsNullOrEmpty(slot.ArmyId))
                {
                    hasArmy = true;
                    Cards armyData = ANetModulesDataAtlas.userArmys[slot.ArmyId];
                    if (armyData.countDown.ContainsKey("ARMY_CONSTRIPT")) isConscription = true;
                }
            }
        }

        _ConscriptionBtn.gameObject.GetComponent<MyImage>().SetGray(!hasArmy || group.State != TroopState.Free);
        _ConscriptionImmBtn.gameObject.SetActive(isConscription);
    }

    /// <summary>
    /// Chooses the slot cell. A locked slot gets the unlock cell, and the lock is checked first, so
    /// a locked slot shows it even if it has an ArmyId. An unlocked empty slot gets the add cell,
    /// and any other slot gets the info cell for its army.
    /// </summary>
    private GameObject CreateCell(TroopSlot slot, int troopId, int slotId)
    {
        GameObject cell = null;
        if (slot.IsUnLock == 0)
        {
            cell = ArmyTroopSoldierUnlockCellView.Create(troopId, slotId).gameObject;
        }
        else if (string.IsNullOrEmpty(slot.ArmyId))
        {
            cell = ArmyTroopSoldierAddCellView.Create(troopId, slotId).gameObject;
        }
        else
        {
            cell = ArmyTroopSoldierInfoCellView.Create(troopId, slotId, slot.ArmyId).gameObject;
        }

        return cell;
    }

    /// <summary>
    /// Only a change to the displayed troop causes a full rebuild.
    /// </summary>
    private void Event_ArmyGroupChanged(int troopId)
    {
        if (troopId != CurrentTroopId) return;
        UpdateUI(CurrentTroopId);
    }

    /// <summary>
    /// A slot-level data change refreshes the buttons only; the cells and models are kept.
    /// </summary>
    private void Event_ArmyDataChanged(int troopId, int slotId)
    {
        if (troopId != CurrentTroopId) return;
        UpdateButtonState();
    }
}

/// <summary>
/// Lists the troop group cells as toggles and keeps the toggled-on ones in _SelectCell. When two
/// are on, it asks the server to equip the army from one slot into the other, then turns both
/// toggles off.
/// </summary>
public class ArmyTroopExchangeView : UIViewDataBind
{
    [UIBind("list_grid")]
	[HideInInspector]
    public AListView _ListView;

    private List<ArmyTroopGroupCell> _SelectCell = new List<ArmyTroopGroupCell>();

    public static ArmyTroopExchangeView Create()
    {
        var dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/ArmyTroopExchangeView");
        var ins = dialog.GetComponent<ArmyTroopExchangeView>();
        ins.UpdateUI();

        return ins;
    }

    public override void StartBegin()
    {
        base.StartBegin();
        EventDispatcher.AddEventListener<int, int, ArmyTroopGroupCell>("ArmyGroupCellExchangeSelect", ArmyGroupCellExchangeSelectEvent);
        EventDispatcher.AddEventListener<int>("ArmyGroupChanged", Event_ArmyGroupChanged);
    }

    public override void Destroy()
    {
        base.Destroy();
        EventDispatcher.RemoveEventListener<int, int, ArmyTroopGroupCell>("ArmyGroupCellExchangeSelect", ArmyGroupCellExchangeSelectEvent);
        EventDispatcher.RemoveEventListener<int>("ArmyGroupChanged", Event_ArmyGroupChanged);
    }

    /// <summary>
    /// Clears any pending selection and assigns the list adapter component, which supplies the
    /// cells.
    /// </summary>
    public void UpdateUI()
    {
        _SelectCell.Clear();
        _ListView.Adapter = _ListView.gameObject.AddComponentSafe<ArmyTroopExchangeAdapter>();
    }

    // 编队选择交换
    private void ArmyGroupCellExchangeSelectEvent(int troopId, int slotId, ArmyTroopGroupCell cell)
    {
        if (!cell._Toggle.isOn)
        {
            _SelectCell.Remove(cell);
        }
        else
        {
            _SelectCell.Add(cell);

            if (_SelectCell.Count == 1) return;

            int armySelectId = 0;
            string armyId = string.Empty;
            // 选中了两个才发交换
            for (int i = 0; i < _SelectCell.Count; i++)
            {
                armySelectId = i;
                armyId = ArmyTroopManager.Instance.GetArmyId(_SelectCell[armySelectId].TroopId, _SelectCell[armySelectId].SlotId);
                if (!string.IsNullOrEmpty(armyId))
                {
                    break;
                }
            }

            ArmyTroopProto.EquipOnSoliderToTroop(armyId, _SelectCell[1 - armySelectId].TroopId, _SelectCell[1 - armySelectId].SlotId);
            _SelectCell[1]._Toggle.isOn = false;
            _SelectCell[0]._Toggle.isOn = false;
        }
    }

    /// <summary>
    /// Reacts to a change in any troop, whatever its id, by reinitializing the adapter and
    /// redrawing the list.
    /// </summary>
    private void Event_ArmyGroupChanged(int troopId)
    {
        _ListView.Adapter.Initialize();
        _ListView.RefreshData();
    }
}

/// <summary>
/// Base for the conscription cells of one troop slot. It owns the slider, cancel button and icon.
/// Subclasses set LimitCount and LimitResourcesTag and fill in UpdateByCount and
/// SetTimerRefreshEvent.
/// </summary>
public abstract class ArmyTroopConscriptionCell : UIViewDataBind
{
    [UIBind("panel_slider")]
    [HideInInspector]
    public GameObject _SliderPanel;

    [HideInInspector]
    [UIBind("panel_full")]
    public GameObject _FullPanel;

    [UIBind("select_slider")]
    [HideInInspector]
    public Slider _Slider;

    [UIBind("iconposition")]
    [HideInInspector]
    public Transform _IconParentTran;
    /// <summary>
    /// Recreated on every UpdateUI, and the previous icon object is destroyed.
    /// </summary>
    protected ArmyTroopGroupCell _IconCell;

    [UIBind("btn_cancel")]
	[HideInInspector]
    public Button _CancelBtn;

    // 对应军队的Slot Index
    public int TroopId
    {
        get;
        protected set;
    }

    public int SlotId
    {
        get;
        protected set;
    }

    // 是否为征兵补充
    public bool IsFastConscription
    {
        get;
        protected set;
    }

    // 当前要征兵数量
    public int CurrentCount
    {
        get;
        protected set;
    }

    // 最多可征兵数量
    public int LimitCount
    {
        get;
        protected set;
    }

    // 资源到达, 用于提示Tips, food/metal/oil/army
    public string LimitResourcesTag
    {
        get;
        protected set;
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void StartBegin()
    {
        base.StartBegin();

        // Looks up the slot's army and opens a confirmation showing its consNumber; the cancel
        // request is sent only from the sure action.
        _CancelBtn.AddSingleListener(() =>
        {
            string armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);
            var armyData = ANetModulesDataAtlas.userArmys[armyId];

            ArmyTroopTips.CreateCancelConscriptionView(armyId, armyData.consNumber).SetSureAction(() =>
            {
                ArmyTroopProto.SendConscriptionCancelRequest(armyId);
            });
        });

        // Clearing first keeps a repeated StartBegin from stacking a second handler.
        _Slider.onValueChanged.RemoveAllListeners();
        // A value above LimitCount shows the tip matching LimitResourcesTag; an unknown or empty
        // tag shows none. The value is then clamped. Writing a clamped value back to the slider
        // raises this handler again with the in-range value, so only that value reaches
        // UpdateByCount and the count event. Example: LimitCount 40 and a drag to 55 show the tip,
        // set 40, then run UpdateByCount(40).
        _Slider.onValueChanged.AddListener((value) =>
        {
            int newValue = (int)value;
            if (newValue > this.LimitCount)
            {
                switch (LimitResourcesTag)
                {
                    case "food":
                        RedAlertTools.ShowGeneralTips("Insufficientfood_tips");
                        break;
                    case "metal":
                        RedAlertTools.ShowGeneralTips("InsufficientfMetal_tips");
                        break;
                    case "oil":
                        RedAlertTools.ShowGeneralTips("Insufficientfpetroleum_tips");
                        break;
                    case "army":
                        RedAlertTools.ShowGeneralTips("Insufficientfsoldier_tips");
                        break;
                    default:
                        break;
                }
            }
            int realValue = Mathf.Clamp(newValue, 0, LimitCount);
            if (newValue != realValue)
            {
                _Slider.value = realValue;
            }
            else
            {
                UpdateByCount(newValue);
                // Tells the other cells this slot's chosen count so they can lower their own
                // limits.
                EventDispatcher.TriggerEvent<int, int, int>("SoldierConscriptionCountChanged", this.TroopId, this.SlotId, newValue);
            }
        });

        EventDispatcher.AddEventListener<int, int>("ArmyDataChanged", Event_ArmyDataChanged);
    }

    /// <summary>
    /// Detaches the per-second timer hook that UpdateByCount added. This happens only while the
    /// army still exists and is still conscripting.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        var armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);

        if (!string.IsNullOrEmpty(armyId))
        {
            var info = ANetModulesDataAtlas.userArmys[armyId];
            if (info.countDown.ContainsKey("ARMY_CONSTRIPT"))
            {
                info.countDown["ARMY_CONSTRIPT"].doEverySecond -= SetTimerRefreshEvent;
            }
        }

        EventDispatcher.RemoveEventListener<int, int>("ArmyDataChanged", Event_ArmyDataChanged);
    }

    protected virtual void UpdateByCount(int count)
    {
    }

    protected virtual void SetTimerRefreshEvent(int leftTime)
    {
    }

    /// <summary>
    /// TroopId and SlotId must be stored first because every GetArmyId lookup reads them. The
    /// slider resets to 0, the slider panel or the full panel is shown by whether count is below
    /// limitCount, and the icon is rebuilt. Subclasses call this first, then set maxValue,
    /// interactable and LimitCount themselves.
    /// </summary>
    public virtual void UpdateUI(int troopId, int slotId, bool isFastConscription)
    {
        TroopId = troopId;
        SlotId = slotId;
        IsFastConscription = isFastConscription;

        var armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);
        var info = ANetModulesDataAtlas.userArmys[armyId];
        _Slider.minValue = 0;
        _Slider.value = 0;
        _Slider.interactable = info.countDown.ContainsKey("ARMY_CONSTRIPT");
        _SliderPanel.SetActive(info.limitCount > info.count);
        _FullPanel.SetActive(info.limitCount <= info.count);

        if (_IconCell != null) Destroy(_IconCell.gameObject);
        _IconCell = ArmyTroopGroupCell.Create(troopId, slotId);
        ZaldeVexTools.SetParent(_IconCell.transform, _IconParentTran);
    }

    /// <summary>
    /// Raises the value handler with 0, which clamps, runs UpdateByCount(0) and announces 0 for
    /// this slot. It then rebuilds through the virtual UpdateUI, so the subclass version runs.
    /// </summary>
    protected void Event_ArmyDataChanged(int troopId, int slotId)
    {
        if (troopId != TroopId || slotId != SlotId) return;
        _Slider.onValueChanged.Invoke(0);
        UpdateUI(TroopId, SlotId, IsFastConscription);
    }
}

/// <summary>
/// Cell for normal conscription, where the limit is the smaller of the free capacity and what the
/// city's resources can pay for.
/// </summary>
public class ArmyTroopConscriptionNormalCell : ArmyTroopConscriptionCell
{
    [UIBind("text_have")]
    [HideInInspector]
    public Text _HaveText;

    [HideInInspector]
    [UIBind("text_total")]
    public Text _TotalText;

    [UIBind("text_select")]
    [HideInInspector]
    public Text _SelectText;

    [HideInInspector]
    [UIBind("text_time")]
    public Text _TimeText;

    /// <summary>
    /// Counts chosen in other cells, keyed by their army id, whose cost is taken off the city's
    /// resources before this cell's limit is worked out.
    /// </summary>
    private Dictionary<string, int> _OtherRes = new Dictionary<string, int>();

    public static ArmyTroopConscriptionNormalCell Create()
    {
        GameObject prefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/ArmyTroopConscriptionCell");

        prefab = (GameObject)Instantiate(prefab);
        return prefab.GetComponentSafe<ArmyTroopConscriptionNormalCell>();
    }

    public override void UpdateUI(int troopId, int slotId, bool isFastConscription)
    {
        base.UpdateUI(troopId, slotId, isFastConscription);

        // Uses the current city's resources; this needs the ids that the base UpdateUI has just
        // stored.
        this.LimitCount = GetResourceLimitCount(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic);

        var armyId = ArmyTroopManager.Instance.GetArmyId(troopId, slotId);
        var info = ANetModulesDataAtlas.userArmys[armyId];

        // 若之前为快速征兵, max值需要重新设置
        _Slider.maxValue = info.limitCount - info.count;

        _Slider.interactable = !info.countDown.ContainsKey("ARMY_CONSTRIPT");
    }

    /// <summary>
    /// Shows have, total and selected counts. While conscripting, it shows cancel and hooks the
    /// countdown so the time text updates each second. Otherwise it shows an estimate of value *
    /// consTime, e.g. 10 soldiers at 3 gives 30 seconds, or 0 when IsFastConscription is set.
    /// </summary>
    protected override void UpdateByCount(int value)
    {
        this.CurrentCount = value;
        var armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);
        var info = ANetModulesDataAtlas.userArmys[armyId];
        _HaveText.text = info.count.ToString();
        _TotalText.text = info.limitCount.ToString();
        _SelectText.text = value.ToString();
        _TimeText.text = string.Empty;

        if (info.countDown.ContainsKey("ARMY_CONSTRIPT"))
        {
            _CancelBtn.gameObject.SetActive(true);
            Timer cdtimer = info.countDown["ARMY_CONSTRIPT"];
            cdtimer.AddSingleDoEverySecondEvent(SetTimerRefreshEvent);
        }
        else
        {
            _TimeText.text = (IsFastConscription) ? RATime.SecondsAsFormattedString(0) : RATime.SecondsAsFormattedString((int)(value * info.consTime));
            _CancelBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ignores its own slot and does nothing if its slot has no army. It records the other slot's
    /// count, copies the four city resources and subtracts each recorded army's traincost rows
    /// ("resource:amount") times its count. Example: food 1000 minus 20 soldiers at food:5 leaves
    /// 900. Every traincost resource must be one of the four copied keys.
    /// </summary>
    public void OnValueChangedListener(int troopId, int slotId, int count)
    {
        if (this.TroopId == troopId && this.SlotId == slotId) return;
        string armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);
        if (string.IsNullOrEmpty(armyId)) return;
        // 有加载其它编队
        string otherArmyId = ArmyTroopManager.Instance.GetArmyId(troopId, slotId);
        _OtherRes[otherArmyId] = count;

        Dictionary<string, long> lastResDict = new Dictionary<string, long>();
        var curResDict = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic;
        lastResDict["food"] = curResDict["food"];
        lastResDict["metal"] = curResDict["metal"];
        lastResDict["oil"] = curResDict["oil"];
        lastResDict["alloy"] = curResDict["alloy"];

        var otherEnume = _OtherRes.GetEnumerator();
        int totalConCount = 0;
        while (otherEnume.MoveNext())
        {
            totalConCount += otherEnume.Current.Value;
            Army army = ADataAtlasManager.GetDataWithTypeById<Army>(otherEnume.Current.Key);
            for (int i = 0; i < army.traincost.Count; i++)
            {
                var costRow = army.traincost[i].Split(':');
                lastResDict[costRow[0]] -= otherEnume.Current.Value * int.Parse(costRow[1]);
            }
        }

        // With fast conscription, the quota left after the other cells' totals caps the limit too.
        LimitCount = GetResourceLimitCount(lastResDict);
        if (IsFastConscription)
        {
            LimitCount = Mathf.Min(LimitCount, (int)ANetModulesDataAtlas.userInfo.ConscriptionRemain - totalConCount);
        }
    }

    /// <summary>
    /// Starts from the free capacity, capped by ConscriptionRemain for fast conscription. For each
    /// cost row it works out how many the stored resource pays for with integer division. The
    /// smallest value becomes the limit, and the resource that set it becomes the tag. Example:
    /// capacity 100, food 900 at 5 gives 180, no change; metal 300 at 4 gives 75, so the limit is
    /// 75 with tag "metal". If capacity binds, the tag stays empty.
    /// </summary>
    protected int GetResourceLimitCount(Dictionary<string, long> resDict)
    {
        var armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);
        var armyInfo = ADataAtlasManager.GetDataWithTypeById<Army>(armyId);
        var info = ANetModulesDataAtlas.userArmys[armyId];

        int limitCount = info.limitCount - info.count;

        if (IsFastConscription)
        {
            limitCount = Mathf.Min(limitCount, (int)ANetModulesDataAtlas.userInfo.ConscriptionRemain);
        }

        LimitResourcesTag = string.Empty;
        for (int i = 0; i < armyInfo.traincost.Count; i++)
        {
            var costRow = armyInfo.traincost[i].Split(':');
            int r = (int)(resDict[costRow[0]] / int.Parse(costRow[1]));
            if (r < limitCount)
            {
                limitCount = r;
                LimitResourcesTag = costRow[0];
            }
        }
        return limitCount;
    }

    /// <summary>
    /// Called every second by the conscription countdown with the seconds left.
    /// </summary>
    protected override void SetTimerRefreshEvent(int leftTime)
    {
        _TimeText.text = RATime.SecondsAsFormattedString(leftTime);
    }
}

/// <summary>
/// Quick conscription cell. Its limit is the smaller of the army's consNumber and the player's
/// remaining quota, and the slider works only while a conscription is running.
/// </summary>
public class ArmyTroopConscriptionQuickCell : ArmyTroopConscriptionCell
{
    [HideInInspector]
    [UIBind("panel_conscription")]
    public GameObject _ConscriptionPanel;

    [UIBind("panel1_num")]
    [HideInInspector]
    public Text _ConscriptionCountText;

    [HideInInspector]
    [UIBind("panel_noconscription")]
    public GameObject _NoConscriptionPanel;

    [UIBind("text_timestart")]
    [HideInInspector]
    public Text _TimeStartText;

    [UIBind("text_timeend")]
    [HideInInspector]
    public Text _TimeEndText;

    /// <summary>
    /// Counts chosen in other quick cells, keyed by slot id alone.
    /// </summary>
    private Dictionary<int, int> _QuickArmyCountDict = new Dictionary<int, int>();

    public static ArmyTroopConscriptionQuickCell Create()
    {
        GameObject prefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/ArmyTroopQuickConscriptionCell");
        prefab = (GameObject)Instantiate(prefab);
        return prefab.GetComponentSafe<ArmyTroopConscriptionQuickCell>();
    }

    public override void UpdateUI(int troopId, int slotId, bool isFastConscription)
    {
        base.UpdateUI(troopId, slotId, isFastConscription);
        var armyId = ArmyTroopManager.Instance.GetArmyId(troopId, slotId);
        var info = ANetModulesDataAtlas.userArmys[armyId];

        _Slider.maxValue = LimitCount = Mathf.Min(info.consNumber, (int)ANetModulesDataAtlas.userInfo.ConscriptionRemain);
        _Slider.interactable = info.countDown.ContainsKey("ARMY_CONSTRIPT");
    }

    /// <summary>
    /// Ignores its own slot. It sums the other slots' counts and takes that from ConscriptionRemain
    /// before capping by consNumber. Example: quota 50 and others choosing 20 and 10 leave 20; with
    /// consNumber 30 the limit is 20. The "army" tag makes an over-limit drag show the soldier tip.
    /// </summary>
    public void OnValueChangedListener(int troopId, int slotId, int count)
    {
        if (this.TroopId == troopId && this.SlotId == slotId) return;
        string armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);
        if (string.IsNullOrEmpty(armyId)) return;

        _QuickArmyCountDict[slotId] = count;

        int totalCount = 0;
        var countEnume = _QuickArmyCountDict.GetEnumerator();
        while (countEnume.MoveNext())
        {
            totalCount += countEnume.Current.Value;
        }

        var info = ANetModulesDataAtlas.userArmys[armyId];
        LimitCount = Mathf.Min(info.consNumber, (int)(ANetModulesDataAtlas.userInfo.ConscriptionRemain - totalCount));
        LimitResourcesTag = "army";
    }

    /// <summary>
    /// While conscripting, it shows cancel, the conscription panel and both time texts, and hooks
    /// the countdown. Otherwise it fills the time texts through SetTimerRefreshEvent from value *
    /// consTime, then hides them with the no-conscription panel shown.
    /// </summary>
    protected override void UpdateByCount(int value)
    {
        this.CurrentCount = value;
        _ConscriptionCountText.text = value.ToString();
        var armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);
        var info = ANetModulesDataAtlas.userArmys[armyId];
        _TimeStartText.text = string.Empty;
        _TimeEndText.text = string.Empty;
        if (info.countDown.ContainsKey("ARMY_CONSTRIPT"))
        {
            _CancelBtn.gameObject.SetActive(true);
            Timer cdtimer = info.countDown["ARMY_CONSTRIPT"];
            cdtimer.AddSingleDoEverySecondEvent(SetTimerRefreshEvent);

            _ConscriptionPanel.SetActive(true);
            _NoConscriptionPanel.SetActive(false);

            _TimeStartText.gameObject.SetActive(true);
            _TimeEndText.gameObject.SetActive(true);
        }
        else
        {
            SetTimerRefreshEvent((int)(value * info.consTime));
            _CancelBtn.gameObject.SetActive(false);

            _ConscriptionPanel.SetActive(false);
            _NoConscriptionPanel.SetActive(true);

            _TimeStartText.gameObject.SetActive(false);
            _TimeEndText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Negative time is raised to 0. The slider maximum becomes the soldiers still pending, and the
    /// end text shows the time left after CurrentCount of them. Example: leftTime 120 and consTime
    /// 4 give maxValue 30; with CurrentCount 10 the end text shows 120 - 40 = 80 seconds.
    /// </summary>
    protected override void SetTimerRefreshEvent(int leftTime)
    {
        var armyId = ArmyTroopManager.Instance.GetArmyId(TroopId, SlotId);
        var info = ANetModulesDataAtlas.userArmys[armyId];

        if (leftTime < 0) leftTime = 0;

        _TimeStartText.text = RATime.SecondsAsFormattedString(leftTime);
        _Slider.maxValue = (int)((1.0f * leftTime) / info.consTime);

        int temp = (int)(leftTime - (this.CurrentCount * info.consTime));
        _TimeEndText.text = RATime.SecondsAsFormattedString(temp);
    }
}
