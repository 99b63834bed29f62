/*
 * Quick-supply version of the conscription dialog: one cell per filled troop slot, each pre-filled
 * from the remaining conscription quota, with the chosen counts sent under a flag fixed at 1.
 * Create opens the dialog and calls UpdateUI, which builds the cells once and runs allotLoop on
 * the first call. StartBegin wires the send button and the count event, and Destroy removes that
 * event. Every count change updates the active cells and the quota tip.
 */
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兵种征召快速供给
/// </summary>
public class ArmyTroopQuickConscriptionView : UIViewDataBind
{
    #region UI字段
    [UIBind("solider1;solider2;solider3")]
    [HideInInspector]
    public Transform[] _Solider1ParentTrans;
    [UIBind("Btn_soldierconscription")]
    [HideInInspector]
    public Button _ConscriptionBtn;
    [UIBind("text_tips")]
    [HideInInspector]
    public Text _TipsText;

    #endregion

    #region 属性
    public int TroopId { get; private set; }
    #endregion

    #region 变量

    /// <summary>
    /// Created on the first UpdateUI and reused by index afterwards; cell k belongs to the k-th
    /// filled slot.
    /// </summary>
    public List<ArmyTroopConscriptionQuickCell> _SoliderQuickCells = new List<ArmyTroopConscriptionQuickCell>();
    #endregion

    #region 构造方法
    public static ArmyTroopQuickConscriptionView Create(int troopId)
    {
        Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/ArmyTroopQuickConscriptionView");
        ArmyTroopQuickConscriptionView view = dialog.GetComponent<ArmyTroopQuickConscriptionView>();
        view.UpdateUI(troopId);
        return view;
    }
    #endregion

    #region 事件监听器

    public override void StartBegin()
    {
        base.StartBegin();
        // Only nonzero counts are sent; if none are chosen, nothing is sent and the dialog stays
        // open, with no tip.
        _ConscriptionBtn.AddSingleListener(() =>
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            for (int i = 0; i < _SoliderQuickCells.Count; i++)
            {
                ArmyTroopConscriptionQuickCell cell = _SoliderQuickCells[i];
                string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
                if (cell.CurrentCount != 0)
                    dict[armyId] = cell.CurrentCount;
            }
            if (dict.Count > 0)
            {
                ArmyTroopProto.SendConscriptionRequest(1, dict);
                AUIManager.CloseDialog("soldierConscriptionQView");
            }
        });
        EventDispatcher.AddEventListener<int, int, int>("SoldierConscriptionCountChanged", OnValueChangedListener);
    }

    public override void Destroy()
    {
        base.Destroy();
        EventDispatcher.RemoveEventListener<int, int, int>("SoldierConscriptionCountChanged", OnValueChangedListener);
    }

    private void OnValueChangedListener(int troopId, int slotId, int count)
    {
        for (int i = 0; i < _SoliderQuickCells.Count; i++)
        {
            ArmyTroopConscriptionQuickCell cell = _SoliderQuickCells[i];
            // Inactive cells are not forwarded the event.
            if (!cell.gameObject.activeSelf)
                continue;
            cell.OnValueChangedListener(troopId, slotId, count);
        }
        updateQuickCount();
    }

    #endregion

    #region 功能函数
    #region 界面刷新
    /// <summary>
    /// Cells are always updated with true as the third argument, and the first fill is capped by
    /// the remaining quota rather than by resources.
    /// </summary>
    private void UpdateUI(int troopId)
    {
        TroopId = troopId;
        bool isInit = 0 == _SoliderQuickCells.Count;
        int k = 0;
        TroopGroup group = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)troopId];
        for (int j = 0; j < 3; j++)
        {
            TroopSlot info = group.TroopSlotDict[(byte)(j + 1)];
            if (string.IsNullOrEmpty(info.ArmyId))
                continue;
            if (isInit)
            {
                ArmyTroopConscriptionQuickCell cell0 = ArmyTroopConscriptionQuickCell.Create();
                ZaldeVexTools.SetParent(cell0.transform, _Solider1ParentTrans[k]);
                _SoliderQuickCells.Add(cell0);
            }
            _SoliderQuickCells[k].gameObject.SetActive(true);
            _SoliderQuickCells[k].UpdateUI(troopId, info.SlotId, true);
            k++;
        }
        if (isInit)
        {
            allotLoop(new List<ArmyTroopConscriptionQuickCell>(_SoliderQuickCells), ANetModulesDataAtlas.userInfo.ConscriptionRemain);
        }
        updateQuickCount();
    }

    /// <summary>
    /// Splits totalRes over the cells in proportion to owned counts, only for armies whose
    /// countDown has an ARMY_CONSTRIPT entry; other cells get no value and stay in cellList.
    /// Dividing by totalRes and then by the sum cancels, so a cell gets floor(totalRes × count /
    /// sum): with 100 remaining and counts 30 and 10, that is 75 and 25. A cell over its consNumber
    /// is clamped, and the rest are re-split by recursion with the leftover.
    /// </summary>
    private void allotLoop(List<ArmyTroopConscriptionQuickCell> cellList, long totalRes)
    {
        if (totalRes <= 0)
            return;
        Dictionary<ArmyTroopConscriptionQuickCell, float> weightDict = new Dictionary<ArmyTroopConscriptionQuickCell, float>();
        for (int i = 0; i < cellList.Count; i++)
        {
            ArmyTroopConscriptionQuickCell cell = cellList[i];
            string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
            Cards card = ANetModulesDataAtlas.userArmys[armyId];
            if (!card.countDown.ContainsKey("ARMY_CONSTRIPT"))
                continue;
            weightDict[cell] = 1f * card.count / totalRes;
        }
        long tempReserve = totalRes;
        float total = weightDict.Values.Sum();
        foreach (var item in weightDict)
        {
            ArmyTroopConscriptionQuickCell cell = item.Key;
            cellList.Remove(cell);
            int curCount = Mathf.FloorToInt(1f * totalRes * item.Value / total);
            bool needLoop = false;
            string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
            Cards card = ANetModulesDataAtlas.userArmys[armyId];
            // E.g. consNumber 60 clamps 75 to 60, leaving 40 for the recursion to give the
            // remaining cell, subject to its own clamp.
            if (card.consNumber < curCount)
            {
                curCount = card.consNumber;
                needLoop = true;
            }
            tempReserve -= curCount;
            cell._Slider.value = curCount;
            if (needLoop)
            {
                // Returns after recursing so the cells already handed to the recursive call are
                // not assigned twice.
                allotLoop(cellList, tempReserve);
                return;
            }
        }
    }

    /// <summary>
    /// Selected units are always subtracted from the remaining quota, since this view has no
    /// toggle.
    /// </summary>
    private void updateQuickCount()
    {
        int unitCount = 0;
        for (int i = 0; i < _SoliderQuickCells.Count; i++)
        {
            unitCount += _SoliderQuickCells[i].CurrentCount;
        }

        string res = L2RUtils.MergeStr(ANetModulesDataAtlas.userInfo.ConscriptionRemain - unitCount, "/", ANetModulesDataAtlas.userInfo.ConscriptionLimit);
        _TipsText.text = ZaldeVexTools.GetStringContentFormat("tips_soldierConscription_q", res);
    }
    #endregion
    #endregion

}
