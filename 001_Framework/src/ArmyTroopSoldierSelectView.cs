/*
 * Lists every owned army so the player can put one into, or take one out of, a given troop slot.
 * UpdateUI sorts the armies and hands them to the adapter along with the slot's current army id
 * and OnCellClick. A click closes the dialog and sends an equip or unequip request, going through
 * OnCellReplace when an army leaves the slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;

/// <summary>
/// 士兵选择界面
/// </summary>
public class ArmyTroopSoldierSelectView : UIViewDataBind
{
    #region UI字段
    [UIBind("list_grid")]
    [HideInInspector]
    public ListView _ListView;

    #endregion

    #region 属性
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
    public int TroopId { get; private set; }
    public int SlotId { get; private set; }
    #endregion

    #region 变量

    #endregion

    #region 构造方法
    public static ArmyTroopSoldierSelectView Create(int troopId, int slotId)
    {
        Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/ArmyTroopSoldierSelectView");
        ArmyTroopSoldierSelectView view = dialog.GetComponent<ArmyTroopSoldierSelectView>();
        view.UpdateUI(troopId, slotId);
        return view;
    }
    #endregion

    #region 事件监听器
    public void UpdateUI(int troopId, int slotId)
    {
        TroopId = troopId;
        SlotId = slotId;
        string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(troopId, slotId);
        // The adapter is a component on the ListView's own object and gets the slot's current army
        // id so it can mark that army's item.
        ArmyTroopSoldierSelectAdapter adapter = _ListView.gameObject.AddComponentSafe<ArmyTroopSoldierSelectAdapter>();
        List<Cards> dst = ANetModulesDataAtlas.userArmys.Values.ToList();
        // Order: the slot's current army first, then armies grouped by the state of the troop they
        // are in, with troop id 0 counted as Free. Within one state they sort by troop id, with 0
        // treated as 255 so unassigned armies come last. Within one troop, higher slot id, higher
        // rank and higher card level come first, with card id as the final tie-break.
        dst.Sort((Cards l, Cards r) =>
        {
            if (l.cardId == r.cardId)
                return 0;
            if (l.cardId == armyId)
                return -1;
            if (r.cardId == armyId)
                return 1;
            if (l.troopId != r.troopId)
            {
                int lt = l.troopId == 0 ? (int)TroopState.Free : (int)Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[l.troopId].State;
                int rt = r.troopId == 0 ? (int)TroopState.Free : (int)Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[r.troopId].State;
                return lt != rt ? lt.CompareTo(rt) : (l.troopId == 0 ? 255 : l.troopId).CompareTo(r.troopId == 0 ? 255 : r.troopId);
            }
            else if (l.troopSlotId != r.troopSlotId)
                return r.troopSlotId.CompareTo(l.troopSlotId);
            else if (l.army.rank != r.army.rank)
                return r.army.rank.CompareTo(l.army.rank);
            else if (l.cardLevel != r.cardLevel)
                return r.cardLevel.CompareTo(l.cardLevel);
            else
                return l.cardId.CompareTo(r.cardId);
        });
        adapter.SetDataSource(armyId, dst, OnCellClick);
        _ListView.Adapter = adapter;
    }
    #endregion

    #region 功能函数

    #region 界面刷新
    /// <summary>
    /// Chooses the request from where the clicked army is. If it is in no troop, it is equipped,
    /// after the current occupant is released through OnCellReplace when the slot is filled. If it
    /// is in this very slot, it is unequipped through OnCellReplace. If it is in any other troop or
    /// slot, it is equipped here directly.
    /// </summary>
    private void OnCellClick(string armyId)
    {
        AUIManager.CloseDialog("soldierSelectView");
        var requipInfo = Singleton<ArmyTroopManager>.Instance.GetInTroopPosition(armyId);
        if (null == requipInfo)
        {
            string replaceArmyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(TroopId, SlotId);
            if (!string.IsNullOrEmpty(replaceArmyId))
            {
                OnCellReplace(replaceArmyId, () =>
                {
                    ArmyTroopProto.EquipOnSoliderToTroop(armyId, TroopId, SlotId);
                });
            }
            else
            {
                ArmyTroopProto.EquipOnSoliderToTroop(armyId, TroopId, SlotId);
            }
        }
        else if (requipInfo.Item1 == TroopId && requipInfo.Item2 == SlotId)
        {
            OnCellReplace(armyId, () => { ArmyTroopProto.EquipOffSoliderFromTroop(armyId); });
        }
        else
        {
            ArmyTroopProto.EquipOnSoliderToTroop(armyId, TroopId, SlotId);
        }
    }

    /// <summary>
    /// Runs action at once when the outgoing army's count is at most 1000. Above that it opens an
    /// unload tip with the excess (e.g. 1500 gives 500) and runs action only through the tip's sure
    /// action. A null card runs nothing.
    /// </summary>
    private void OnCellReplace(string replaceArmyId, System.Action action)
    {
        Cards card = ANetModulesDataAtlas.userArmys[replaceArmyId];
        if (null != card)
        {
            if (card.count <= 1000)
            {
                action.Invoke();
            }
            else
            {
                ArmyTroopTips replaceTipsView = ArmyTroopTips.CreateUnLoadArmyView(replaceArmyId, card.count - 1000);
                replaceTipsView.SetSureAction(() => { action.Invoke(); });
            }
        }
    }
    #endregion
    #endregion
}
