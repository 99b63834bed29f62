/*
 * Displays one slot of a troop group: a locked panel, an empty add panel, or the army's level,
 * position, count, icon, rank frames and current timed state. Create instantiates the prefab,
 * hides the toggle and fills the cell through UpdateUI, which also reruns when an ArmyDataChanged
 * event names this cell's troop and slot. Turning the toggle dispatches
 * ArmyGroupCellExchangeSelect with the troop id, slot id and the cell itself. While an army shows
 * a state, the cell subscribes to that countdown's per-second tick to print the time left. It
 * drops that subscription on the next UpdateUI or in Destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ArmyTroopGroupCell : UIViewDataBind
{
    public int TroopId { get; private set; }
    public int SlotId { get; private set; }
    [HideInInspector][UIBind("Panel_unlock")] public GameObject _UnlockPanel;
    [HideInInspector][UIBind("Panel_nobody")] public GameObject _AddPanel;
    [HideInInspector][UIBind("Panel_info")] public GameObject _InfoPanel;
    [HideInInspector][UIBind("Panel_select")] public GameObject _SelectPanel;
    [HideInInspector][UIBind("toggle")] public Toggle _Toggle;
    [HideInInspector][UIBind("text_select")] public GameObject _SelectText;

    [HideInInspector][UIBind("icon_army")] public MyImage _ArmyIcon;
    [HideInInspector][UIBind("frame_left")] public MyImage _FrameLeftImg;
    [HideInInspector][UIBind("frame_right")] public MyImage _FrameRightImg;
    [HideInInspector][UIBind("solider_level")] public Text _SoliderLevelText;
    [HideInInspector][UIBind("position")] public Text _SoliderPositionText;
    [HideInInspector][UIBind("solider_num")] public Text _SoliderCountText;
    [HideInInspector][UIBind("time_left")] public Text _LeftTimeText;
    [HideInInspector][UIBind("state_injured")] public GameObject _InjuredState;
    [HideInInspector][UIBind("state_fatigue")] public GameObject _FatigueState;
    [HideInInspector][UIBind("state_conscription")] public GameObject _ConscriptionState;
    /// <summary>
    /// Unsubscribes the tick handler bound by the last UpdateUI; null when nothing is bound.
    /// </summary>
    private Action _UnbindTimer;

    public static ArmyTroopGroupCell Create(int troopId, int slotId)
    {
        GameObject prefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/ArmyTroopGroupCell");
        prefab = GameObject.Instantiate(prefab);
        ArmyTroopGroupCell ret = prefab.GetComponentSafe<ArmyTroopGroupCell>();
        // The toggle starts hidden; SetToggleEnable shows it, as ArmyTroopExchangeCell does.
        ret._Toggle.gameObject.SetActive(false);
        ret.UpdateUI(troopId, slotId);
        return ret;
    }

    public override void StartBegin()
    {
        base.StartBegin();

        // Clearing first keeps a repeated StartBegin from dispatching the select event twice per
        // change.
        _Toggle.onValueChanged.RemoveAllListeners();
        _Toggle.onValueChanged.AddListener((isOn)=>
        {
            _SelectText.SetActive(isOn);;
            EventDispatcher.TriggerEvent("ArmyGroupCellExchangeSelect", TroopId, SlotId, this);
        });

        EventDispatcher.AddEventListener<int,int>("ArmyDataChanged", Event_ArmyDataChanged);
    }

    public override void Destroy()
    {
        base.Destroy();
        
        // Removes the handler from all three countdowns rather than only the bound one, so it is
        // detached whichever state was shown.
        TroopSlot slot = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)TroopId].TroopSlotDict[SlotId];
        if (slot.IsUnLock != 0 && !string.IsNullOrEmpty(slot.ArmyId))
        {
            Cards userArmy = ANetModulesDataAtlas.userArmys[slot.ArmyId];
            if (userArmy.countDown.ContainsKey("ARMY_INJURED")) userArmy.countDown["ARMY_INJURED"].doEverySecond -= SetTimerRefreshEvent;
            if (userArmy.countDown.ContainsKey("ARMY_TIRED")) userArmy.countDown["ARMY_TIRED"].doEverySecond -= SetTimerRefreshEvent;
            if (userArmy.countDown.ContainsKey("ARMY_CONSTRIPT")) userArmy.countDown["ARMY_CONSTRIPT"].doEverySecond -= SetTimerRefreshEvent;
        }
        EventDispatcher.RemoveEventListener<int,int>("ArmyDataChanged",Event_ArmyDataChanged);
    }


    public void UpdateUI(int troopId, int slotId)
    {
        TroopId = troopId;
        SlotId = slotId;
        // Detach the previous tick first, so a cell refreshed for another army or state stops
        // receiving the old countdown.
        if (_UnbindTimer != null)
        {
            _UnbindTimer();
            _UnbindTimer = null;
        }
        // Both indexers throw if the troop or slot id is absent.
        TroopSlot slot = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)troopId].TroopSlotDict[slotId];

        //未解锁
        if(slot.IsUnLock == 0)
        {
            SetPanelEnable(_UnlockPanel);
            return;
        }
        //加号
        if (string.IsNullOrEmpty(slot.ArmyId))
        {
            SetPanelEnable(_AddPanel);
            return;
        }

        //士兵信息
        SetPanelEnable(_InfoPanel);
        Cards userArmy = ANetModulesDataAtlas.userArmys[slot.ArmyId];
        _SoliderLevelText.text = "LV." + userArmy.cardLevel;
        _SoliderPositionText.text = ZaldeVexConst.unitPos[slotId].GetStringContentSafe();
        _SoliderCountText.text = userArmy.count.ToString();
        // css entries are colon-separated, and only the first two parts are kept, e.g. "a:b:c"
        // gives key "a" and value "b"; an entry without a colon throws, as does a repeated key.
        Dictionary<string, string> data = userArmy.army.css.ToDictionary(key => key.Split(':')[0], value => value.Split(':')[1]);
        ZaldeVexTools.SetImageSprite(_ArmyIcon, data["iconId2"]);
        ZaldeVexTools.SetImageSprite(_FrameLeftImg, ZaldeVexConst.RankSmallFrameBg[userArmy.army.rank]);
        ZaldeVexTools.SetImageSprite(_FrameRightImg, ZaldeVexConst.RankSmallFrameBg[userArmy.army.rank]);
            
        // Cleared so the time does not show a stale value before the first tick.
        _LeftTimeText.text = string.Empty;
        // Only one state shows, chosen in the order conscription, injured, tired.
        if (userArmy.countDown.ContainsKey("ARMY_CONSTRIPT"))
        {
            SetStateEnable(_ConscriptionState);
            var cd = userArmy.countDown["ARMY_CONSTRIPT"];
            cd.AddSingleDoEverySecondEvent(SetTimerRefreshEvent);
            // The closure keeps this countdown, so the later unbind removes the handler from it.
            _UnbindTimer = () => cd.doEverySecond -= SetTimerRefreshEvent;
        }
        else if (userArmy.countDown.ContainsKey("ARMY_INJURED"))
        {
            SetStateEnable(_InjuredState);
            var cd = userArmy.countDown["ARMY_INJURED"];
            cd.AddSingleDoEverySecondEvent(SetTimerRefreshEvent);
            _UnbindTimer = () => cd.doEverySecond -= SetTimerRefreshEvent;
        }
        else if (userArmy.countDown.ContainsKey("ARMY_TIRED"))
        {
            SetStateEnable(_FatigueState);
            var cd = userArmy.countDown["ARMY_TIRED"];
            cd.AddSingleDoEverySecondEvent(SetTimerRefreshEvent);
            _UnbindTimer = () => cd.doEverySecond -= SetTimerRefreshEvent;
        }
        else
        {
            SetStateEnable(null);
        }
    }

    public void SetToggleEnable(bool  value)
    {
        _Toggle.gameObject.SetActive(value);
    } 

    /// <summary>
    /// Activates only the given panel; the select panel goes with the info and add panels but not
    /// the locked one, and the select text is reset.
    /// </summary>
    private void SetPanelEnable(GameObject panel)
    {
        _UnlockPanel.SetActive(_UnlockPanel == panel);
        _AddPanel.SetActive(_AddPanel == panel);
        _InfoPanel.SetActive(_InfoPanel == panel);
        _SelectPanel.SetActive(_InfoPanel == panel || _AddPanel == panel);
        _SelectText.SetActive(false);
    }

    /// <summary>
    /// Null hides every state marker and the time text.
    /// </summary>
    private void SetStateEnable(GameObject state)
    {
        _InjuredState.SetActive(_InjuredState == state);
        _FatigueState.SetActive(_FatigueState == state);
        _ConscriptionState.SetActive(_ConscriptionState == state);
        _LeftTimeText.gameObject.SetActive(state != null);
    }
    
    private void SetTimerRefreshEvent(int leftTime)
    {
        _LeftTimeText.text = RATime.SecondsAsFormattedString(leftTime);
    }

    private void Event_ArmyDataChanged(int troopId, int slotId)
    {
        // Every cell receives the event, so only the matching troop and slot refresh.
        if (troopId != TroopId || slotId != SlotId) return;
        UpdateUI(troopId, slotId);
    }
}
