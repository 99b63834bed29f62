/*
 * Builds the soldier cell used in troop slot selection. The cell is one prefab,
 * ArmyTroopSoldierSelectCell, with an unlock, add or info panel and, on the info panel, a troop
 * state overlay with a countdown. The base class shows a soldier card and the troop it belongs to.
 * It rebuilds when ArmyDataChanged or ArmyGroupChanged names its own troop or slot. While the
 * soldier is conscripting, injured or tired, the cell subscribes its countdown text to that
 * state's per-second countdown event. _UnbindTimer holds the unsubscribe step, so each rebuild
 * drops the previous subscription before making a new one. Three subclasses reuse the same prefab:
 * one for an empty slot, one for a filled slot, and one for a locked slot.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;
using System.Linq;
using System;


#region ArmyTroopSoldierSelectCell
public class ArmyTroopSoldierSelectCell : UIViewDataBind
{
    [HideInInspector]
    [UIBind("Panel_unlock")]
    public GameObject _UnlockPanel;

    [HideInInspector]
    [UIBind("Panel_add")]
    public GameObject _AddPanel;

    [HideInInspector]
    [UIBind("Panel_info")]
    public GameObject _InfoPanel;

    [HideInInspector]
    [UIBind("btn_click")]
    public Button _ClickBtn;

    [HideInInspector]
    [UIBind("Panel_inGroup")]
    public GameObject _InGroupPanel;

    [HideInInspector]
    [UIBind("soldier_bg")]
    public MyImage _IconBg;

    [HideInInspector]
    [UIBind("soldier_icon")]
    public MyImage _Icon;

    [HideInInspector]
    [UIBind("icon_typeBG")]
    public MyImage _IconTypeBG;

    [HideInInspector]
    [UIBind("icon_type")]
    public MyImage _IconType;

    [HideInInspector]
    [UIBind("type_value", "攻击距离")]
    public Text _IconTypeValueText;

    [HideInInspector]
    [UIBind("icon_star")]
    public MyImage _IconStar;

    [HideInInspector]
    [UIBind("soldier_name")]
    public Text _SoldierNameText;

    [HideInInspector]
    [UIBind("soldier_level")]
    public Text _SoldierLevelText;

    [HideInInspector]
    [UIBind("soldier_count")]
    public Text _SoldierCountText;

    [HideInInspector]
    [UIBind("btn_help")]
    public Button _HelpBtn;

    [HideInInspector]
    [UIBind("troop_name")]
    public Text _TroopNameText;

    [HideInInspector]
    [UIBind("panel_troop")]
    public GameObject _TroopPanel;

    [HideInInspector]
    [UIBind("panel_fatigue")]
    public GameObject _FatiguePanel;

    [HideInInspector]
    [UIBind("panel_injured")]
    public GameObject _InjuredPanel;

    [HideInInspector]
    [UIBind("panel_conscription")]
    public GameObject _ConscriptionPanel;

    [HideInInspector]
    [UIBind("panel_nonIdle")]
    public GameObject _NonIdlePanel;

    [HideInInspector]
    [UIBind("text_nonIdle")]
    public Text _NonIdleText;

    [HideInInspector]
    [UIBind("time_left")]
    public Text _LeftTimeText;

    [HideInInspector]
    [UIBind("Panel_Unload")]
    public GameObject _UnloadPanel;

    [HideInInspector]
    [UIBind("Panel_effect")]
    public GameObject _EffectPanel;

    #region Properties
    protected override bool IsBindOverrited {
        get {return false;}
    }

    public string ArmyId { get; private set; }
    /// <summary>
    /// Removes the per-second subscription set up by UpdateTroop. It is null when no countdown is
    /// bound.
    /// </summary>
    private Action _UnbindTimer;

    /// <summary>
    /// Receives the current ArmyId on click; a null handler makes the click do nothing.
    /// </summary>
    public Action<string> OnCellClick { get; set; }
    #endregion

    #region GetInstance
    /// <summary>
    /// Every subclass instantiates the same prefab and obtains its own component type from it, so T
    /// decides the behaviour attached to that shared layout.
    /// </summary>
    public static T Create<T>() where T : ArmyTroopSoldierSelectCell
    {
        GameObject go = GameObject.Instantiate(AResource.Load<GameObject>("default/Game/Prefabs/UIView/ArmyTroopSoldierSelectCell"));
        T instance = GameUtils.GetComponentSafe<T>(go);
        return instance;
    }

    public static ArmyTroopSoldierSelectCell Create(string armyId)
    {
        ArmyTroopSoldierSelectCell cell = Create<ArmyTroopSoldierSelectCell>();
        cell.UpdateUI(armyId);
        return cell;
    }
    #endregion

    /// <summary>
    /// The event listeners registered here are removed in Destroy, so the two calls must stay
    /// paired.
    /// </summary>
    public override void StartBegin()
    {
        base.StartBegin();

        _ClickBtn.AddSingleListener(() =>
        {
            if (OnCellClick != null)
            {
                OnCellClick(ArmyId);
            }
        });

        _HelpBtn.AddSingleListener(() =>
        {
            ViewCardDetailLogic.OpenDetailView(ArmyId);
        });

        EventDispatcher.AddEventListener<int,int>("ArmyDataChanged",Event_ArmyDataChanged);
        EventDispatcher.AddEventListener<int>("ArmyGroupChanged",Event_ArmyGroupChanged);
    }

    /// <summary>
    /// Detaches SetTimerRefreshEvent from each of the three countdowns the card currently has. A
    /// soldier placed in a troop is looked up through its slot's ArmyId. A soldier in no troop is
    /// looked up directly, and only when it is present in userArmys.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        
        LTTuple<int, int> pos = Singleton<ArmyTroopManager>.Instance.GetInTroopPosition(ArmyId);
        if (pos != null)
        {
            // ArmyTroopDict is keyed by byte, so the int troop index is cast before lookup.
            TroopSlot slotInTroop = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)pos.Item1].TroopSlotDict[pos.Item2];
            if (slotInTroop.IsUnLock != 0 && !string.IsNullOrEmpty(slotInTroop.ArmyId))
            {
                Cards card = ANetModulesDataAtlas.userArmys[slotInTroop.ArmyId];
                if(card.countDown.ContainsKey("ARMY_INJURED")) card.countDown["ARMY_INJURED"].doEverySecond -= SetTimerRefreshEvent;
                if(card.countDown.ContainsKey("ARMY_TIRED")) card.countDown["ARMY_TIRED"].doEverySecond -= SetTimerRefreshEvent;
                if(card.countDown.ContainsKey("ARMY_CONSTRIPT")) card.countDown["ARMY_CONSTRIPT"].doEverySecond -= SetTimerRefreshEvent;
            }
        }
        else if (!string.IsNullOrEmpty(ArmyId) && ANetModulesDataAtlas.userArmys.ContainsKey(ArmyId))
        {
            Cards card = ANetModulesDataAtlas.userArmys[ArmyId];
            if(card.countDown.ContainsKey("ARMY_INJURED")) card.countDown["ARMY_INJURED"].doEverySecond -= SetTimerRefreshEvent;
            if(card.countDown.ContainsKey("ARMY_TIRED")) card.countDown["ARMY_TIRED"].doEverySecond -= SetTimerRefreshEvent;
            if(card.countDown.ContainsKey("ARMY_CONSTRIPT")) card.countDown["ARMY_CONSTRIPT"].doEverySecond -= SetTimerRefreshEvent;
        }

        EventDispatcher.RemoveEventListener<int,int>("ArmyDataChanged",Event_ArmyDataChanged);
        EventDispatcher.RemoveEventListener<int>("ArmyGroupChanged",Event_ArmyGroupChanged);
    }

    /// <summary>
    /// A soldier in no troop has a null position, so group changes never refresh its cell.
    /// </summary>
    void Event_ArmyGroupChanged(int troopId)
    {
        LTTuple<int, int> pos = Singleton<ArmyTroopManager>.Instance.GetInTroopPosition(ArmyId);
        if (pos == null || pos.Item1 != troopId) return;
        UpdateUI();
    }
    
    /// <summary>
    /// Troop and slot must both match. A cell in troop 2 slot 3 ignores an event for (2, 1).
    /// </summary>
    void Event_ArmyDataChanged(int troopId, int slotId)
    {
        LTTuple<int, int> pos = Singleton<ArmyTroopManager>.Instance.GetInTroopPosition(ArmyId);
        if (pos == null || pos.Item1 != troopId || pos.Item2 != slotId) return;
        UpdateUI();
    }

    /// <summary>
    /// The old countdown is unbound first, so a previous soldier's timer stops writing into this
    /// cell's text. ArmyId is stored even when empty. An empty id returns before any panel changes,
    /// which lets the add and unlock cells choose their own panel afterwards.
    /// </summary>
    public void UpdateUI(string armyId)
    {
        if (_UnbindTimer != null)
        {
            _UnbindTimer();
            _UnbindTimer = null;
        }
        ArmyId = armyId;
        if (string.IsNullOrEmpty(armyId)) return;
        SetPanelEnable(_InfoPanel);
        UpdateSoldier();
        UpdateTroop();
    }

    /// <summary>
    /// The change events call this overload, so an override in a subclass also controls how the
    /// cell refreshes on those events.
    /// </summary>
    public virtual void UpdateUI()
    {
        UpdateUI(ArmyId);
    }

    public void ShowUnload()
    {
        _UnloadPanel.SetActive(true);
    }

    void UpdateSoldier()
    {
        Cards soldier = ANetModulesDataAtlas.userArmys[ArmyId];
        // Each css entry is split on ':' into the part before the first colon and the part after
        // it, up to any second colon: "iconId:abc" becomes key iconId with value abc. An entry
        // without a colon, or a repeated key, makes this line throw.
        Dictionary<string, string> data = soldier.army.css.ToDictionary(key => key.Split(':')[0],value=> value.Split(':')[1]);
        //icon
        ZaldeVexTools.SetImageSprite(_Icon, data["iconId"]);
        // army.rank selects the background images, and cardRank selects the range value and the
        // star icon.
        ZaldeVexTools.SetImageSprite(_IconBg,ZaldeVexConst.rankBg[soldier.army.rank]);
        //type
        ZaldeVexTools.SetImageSprite(_IconType, ZaldeVexConst.typeIconName[soldier.army.armyType]);
        ZaldeVexTools.SetImageSprite(_IconTypeBG, ZaldeVexConst.typeIconBg[soldier.army.rank]);
        _IconTypeValueText.text = soldier.army.range[soldier.cardRank].ToString();
        //star
        ZaldeVexTools.SetImageSprite(_IconStar, ZaldeVexConst.rankIconId[soldier.cardRank]);
        //name
        _SoldierNameText.text = soldier.army.armyName.GetStringContentFormat();
        //Level
        _SoldierLevelText.text = soldier.cardLevel.ToString();
        _SoldierCountText.text = soldier.count.ToString();
    }

    void UpdateTroop()
    {
        // The in-group marker shows only when the soldier sits in a troop. Otherwise the method
        // returns and leaves the state panels as they were.
        LTTuple<int, int> pos = Singleton<ArmyTroopManager>.Instance.GetInTroopPosition(ArmyId);
        _InGroupPanel.SetActive(pos != null);
        if (null == pos)return;
        //TroopName
        if (ZaldeVexConst.TroopName.ContainsKey(pos.Item1))
        {
            _TroopNameText.text = ZaldeVexConst.TroopName[pos.Item1].GetStringContentSafe();
        }

        //SoldierState
        TroopGroup group = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)pos.Item1];
        // States are checked in a fixed priority: conscription, then injured, then tired, then a
        // troop that is not Free, then none. Only the countdown of the first state found is bound,
        // and _UnbindTimer points at that one.
        _LeftTimeText.text = string.Empty;
        Cards army = ANetModulesDataAtlas.userArmys[ArmyId];
        if (army.countDown.ContainsKey("ARMY_CONSTRIPT"))
        {
            _LeftTimeText.SetActive(true);
            SetStateEnable(_ConscriptionPanel);
            var cd = army.countDown["ARMY_CONSTRIPT"];
            cd.AddSingleDoEverySecondEvent(SetTimerRefreshEvent);
            // Captures this specific countdown, so unbinding still works after the card's
            // countdown dictionary changes.
            _UnbindTimer = () => cd.doEverySecond -= SetTimerRefreshEvent;
        }
        else if (army.countDown.ContainsKey("ARMY_INJURED"))
        {
            _LeftTimeText.SetActive(true);
            SetStateEnable(_InjuredPanel);
            var cd = army.countDown["ARMY_INJURED"];
            cd.AddSingleDoEverySecondEvent(SetTimerRefreshEvent);
            _UnbindTimer = () => cd.doEverySecond -= SetTimerRefreshEvent;
        }
        else if (army.countDown.ContainsKey("ARMY_TIRED"))
        {
            _LeftTimeText.SetActive(true);
            SetStateEnable(_FatiguePanel);
            var cd = army.countDown["ARMY_TIRED"];
            cd.AddSingleDoEverySecondEvent(SetTimerRefreshEvent);
            _UnbindTimer = () => cd.doEverySecond -= SetTimerRefreshEvent;
        }
        else if (group != null && group.State != TroopState.Free)
        {
            _LeftTimeText.SetActive(false);
            SetStateEnable(_NonIdlePanel);
            _NonIdleText.text = group.GetStateDesc();
        }
        else
        {
            _LeftTimeText.SetActive(false);
            SetStateEnable(null);
        }
    }

    /// <summary>
    /// leftTime is in seconds and is formatted by RATime on each tick.
    /// </summary>
    private void SetTimerRefreshEvent(int leftTime)
    {
        _LeftTimeText.text = RATime.SecondsAsFormattedString(leftTime);
    }

    #region SetActive
    /// <summary>
    /// Shows at most one of the unlock, add and info panels, and always hides the unload panel, so
    /// ShowUnload only sticks when called after UpdateUI.
    /// </summary>
    protected void SetPanelEnable(GameObject panel)
    {
        _UnlockPanel.SetActive(panel == _UnlockPanel);
        _AddPanel.SetActive(panel == _AddPanel);
        _InfoPanel.SetActive(panel == _InfoPanel);
        _UnloadPanel.SetActive(false);
    }

    /// <summary>
    /// Passing null hides every state panel, but the troop panel is always switched on.
    /// </summary>
    private void SetStateEnable(GameObject state)
    {
        _InjuredPanel.SetActive(state == _InjuredPanel);
        _FatiguePanel.SetActive(state == _FatiguePanel);
        _ConscriptionPanel.SetActive(state == _ConscriptionPanel);
        _NonIdlePanel.SetActive(state == _NonIdlePanel);
        _TroopPanel.SetActive(true);
    }
    #endregion
}
#endregion


#region ArmyTroopSoldierAddCell
/// <summary>
/// Empty slot cell. UpdateUI(null) clears the soldier and any timer before the add panel is shown.
/// Its StartBegin does not call the base version, so no help button handler and no change-event
/// listeners are registered, while the base Destroy still runs its removals. A click opens soldier
/// selection for this troop and slot only if the troop is Free; otherwise it shows the
/// army_non_idle tip.
/// </summary>
public class ArmyTroopSoldierAddCellView : ArmyTroopSoldierSelectCell
{
    public int TroopId { get; private set; }
    public int SlotId { get; private set; }

    public static ArmyTroopSoldierAddCellView Create(int troopId, int slotId)
    {
        ArmyTroopSoldierAddCellView cell = Create<ArmyTroopSoldierAddCellView>();
        cell.UpdateUI(troopId, slotId);
        return cell;
    }

    public void UpdateUI(int troopId, int slotId)
    {
        TroopId = troopId;
        SlotId = slotId;
        UpdateUI(null);
        SetPanelEnable(_AddPanel);
    }

    public override void StartBegin()
    {
        _ClickBtn.AddSingleListener(() =>
        {
            TroopGroup group = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)TroopId];
            if (group.State != TroopState.Free)
            {
                RedAlertTools.ShowGeneralTips("army_non_idle");
                return;
            }
            ArmyTroopSoldierSelectView.Create(TroopId, SlotId);
        });
    }
}
#endregion



#region ArmyTroopSoldierInfoCell
/// <summary>
/// Filled slot cell. It keeps the troop and slot so that event-driven refreshes go back through the
/// three-argument UpdateUI.
/// </summary>
public class ArmyTroopSoldierInfoCellView : ArmyTroopSoldierSelectCell
{
    public int TroopId { get; private set; }
    public int SlotId { get; private set; }

    public static ArmyTroopSoldierInfoCellView Create(int troopId, int slotId, string armyId)
    {
        ArmyTroopSoldierInfoCellView cell = Create<ArmyTroopSoldierInfoCellView>();
        cell.UpdateUI(troopId, slotId, armyId);
        return cell;
    }

    public override void UpdateUI()
    {
        UpdateUI(TroopId, SlotId, ArmyId);
    }

    public void UpdateUI(int troopId, int slotId, string armyId)
    {
        TroopId = troopId;
        SlotId = slotId;
        UpdateUI(armyId);
        // The base update may switch the troop panel on through SetStateEnable, so the panel is
        // hidden again after that update.
        _TroopPanel.SetActive(false);
    }

    public override void StartBegin()
    {
        base.StartBegin();

        _ClickBtn.AddSingleListener(() =>
        {
            TroopGroup group = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)TroopId];
            if (group.State != TroopState.Free)
            {
                RedAlertTools.ShowGeneralTips("army_non_idle");
                return;
            }
            ArmyTroopSoldierSelectView.Create(TroopId, SlotId);
        });
    }
}
#endregion


#region ArmyTroopSoldierUnlockCell
/// <summary>
/// Locked slot cell. It shows the unlock panel, with text built from the Tech30 tech name and the
/// troop number, and a click opens the general tips view with the unlock hint.
/// </summary>
public class ArmyTroopSoldierUnlockCellView : ArmyTroopSoldierSelectCell
{
    public int TroopId { get; private set; }
    public int SlotId { get; private set; }

    public static ArmyTroopSoldierUnlockCellView Create(int troopId, int slotId)
    {
        ArmyTroopSoldierUnlockCellView cell = Create<ArmyTroopSoldierUnlockCellView>();
        cell.UpdateUI(troopId, slotId);
        return cell;
    }

    public void UpdateUI(int troopId, int slotId)
    {
        UpdateUI(null);
        SetPanelEnable(_UnlockPanel);
        Tech tech = ADataAtlasManager.GetDataWithTypeById<Tech>("Tech30");
        // The format receives the tech's localized name first and the troopId second.
        _UnLockText.text = "text_unlock_science".GetStringContentFormat(tech.name.GetStringContentSafe(), troopId.ToString());
    }

    public override void StartBegin()
    {
        base.StartBegin();

        _ClickBtn.AddSingleListener(() =>
        {
            AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
            ViewGeneralTipsLogic.Instance.textContent.text = "soldierFormation_Unlock_tips".GetStringContentSafe();
        });
    }

    [HideInInspector]
    [UIBind("text_unlock")]
    public Text _UnLockText;
}
#endregion
