/*
 * Lets the player set how many soldiers to conscript for each filled slot of one troop, pre-fills
 * those amounts, and sends the chosen counts to the server. Create opens the dialog and calls
 * UpdateUI. On its first call UpdateUI builds one cell per filled slot and runs allotLoop to
 * spread the city's resources over the cells. StartBegin wires the send button, the toggle, the
 * per-cell count event and the city resource event, and Destroy unhooks the last two. Each count
 * change recomputes the cost labels and the quota tip, and a resource change caps the cells to
 * what the city can still pay for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兵种征召
/// </summary>
public class ArmyTroopConscriptionView : UIViewDataBind
{
    #region UI字段
    /// <summary>
    /// Holders for up to three cells, filled in order with the troop's non-empty slots, so holder
    /// index follows filled-slot order rather than slot number.
    /// </summary>
    [UIBind("solider1;solider2;solider3")]
    [HideInInspector]
    public Transform[] _SoliderParentTrans;
    /// <summary>
    /// Its state is sent with the request as 1 or 0, and it decides whether selected units are
    /// subtracted from the remaining quota shown in the tip.
    /// </summary>
    [UIBind("auto_toggle")]
    [HideInInspector]
    public Toggle _Toggle;
    [UIBind("Btn_soldierconscription")]
    [HideInInspector]
    public Button _NormalConscriptionBtn;
    /// <summary>
    /// Cost/owned labels for food, metal and oil; alloy is copied for allocation but has no label
    /// here.
    /// </summary>
    [UIBind("returnres_num1")]
    [HideInInspector]
    public Text _Res1Text;
    [UIBind("returnres_num2")]
    [HideInInspector]
    public Text _Res2Text;
    [UIBind("returnres_num3")]
    [HideInInspector]
    public Text _Res3Text;
    [UIBind("text_tips")]
    [HideInInspector]
    public Text _TipsText;

    #endregion

    #region 属性
    public int TroopId { get; private set; }
    #endregion

    #region 变量
    /// <summary>
    /// One cell per filled slot, created only on the first UpdateUI and reused by index afterwards;
    /// an empty list means the view has not been built yet.
    /// </summary>
    private List<ArmyTroopConscriptionNormalCell> _SoliderCells = new List<ArmyTroopConscriptionNormalCell>();
    #endregion

    #region 构造方法

    public static ArmyTroopConscriptionView Create(int troopId)
    {
        Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/ArmyTroopConscriptionView");
        ArmyTroopConscriptionView view = dialog.GetComponent<ArmyTroopConscriptionView>();
        view.UpdateUI(troopId);
        return view;
    }
    #endregion

    #region 事件监听器
    public override void StartBegin()
    {
        base.StartBegin();
        // Collects every nonzero cell count keyed by its army id; when nothing is chosen it shows
        // a tip instead of sending, and the dialog stays open.
        _NormalConscriptionBtn.AddSingleListener(() =>
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            for (int i = 0; i < _SoliderCells.Count; i++)
            {
                ArmyTroopConscriptionNormalCell cell = _SoliderCells[i];
                string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
                if (cell.CurrentCount != 0)
                    dict[armyId] = cell.CurrentCount;
            }
            if (dict.Count > 0)
            {
                // The toggle becomes the byte flag 1 or 0, and the dialog is closed by its
                // registered name after sending.
                ArmyTroopProto.SendConscriptionRequest((byte)(_Toggle.isOn ? 1 : 0), dict);
                AUIManager.CloseDialog("soldierConscriptionView");
            }
            else
            {
                RedAlertTools.ShowGeneralTips("conscription_tips");
            }
        });
        // Clearing first keeps a repeated StartBegin from stacking EventToggle calls on one toggle
        // change.
        _Toggle.onValueChanged.RemoveAllListeners();
        _Toggle.onValueChanged.AddListener(EventToggle);
        EventDispatcher.AddEventListener<int, int, int>("SoldierConscriptionCountChanged", OnValueChangedListener);
        // Destroy removes this with a fresh delegate over the same method, which matches because
        // delegate equality compares target and method.
        ANotifications.onResouceOnceChange += new ANotifications.OnResouceChangeOnceHandler(OnResourcesChangedListener);
    }

    public override void Destroy()
    {
        base.Destroy();
        EventDispatcher.RemoveEventListener<int, int, int>("SoldierConscriptionCountChanged", OnValueChangedListener);
        ANotifications.onResouceOnceChange -= new ANotifications.OnResouceChangeOnceHandler(OnResourcesChangedListener);
    }

    /// <summary>
    /// Slots 1 to 3 are read from the troop's slot dictionary and empty ones are skipped, so cell j
    /// is the j-th filled slot. Each cell must get its troop and slot before allotLoop runs, since
    /// allotLoop looks up armies through them. Afterwards the button is grayed when the summed
    /// counts are zero, and the tip shows remaining/limit quota.
    /// </summary>
    public void UpdateUI(int troopId)
    {
        TroopId = troopId;
        TroopGroup group = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)troopId];
        // A null group leaves the cells and labels untouched.
        if (null == group)
            return;
        int j = 0;
        // An empty cell list marks the first call; later calls only reactivate and update existing
        // cells by index.
        bool isInit = 0 == _SoliderCells.Count;
        int k = 0;
        for (; k < 3; k++)
        {
            TroopSlot info = group.TroopSlotDict[(byte)(k + 1)];
            if (string.IsNullOrEmpty(info.ArmyId))
                continue;
            if (isInit)
            {
                ArmyTroopConscriptionNormalCell cell = ArmyTroopConscriptionNormalCell.Create();
                ZaldeVexTools.SetParent(cell.transform, _SoliderParentTrans[j]);
                _SoliderCells.Add(cell);
            }
            _SoliderCells[j].gameObject.SetActive(true);
            _SoliderCells[j].UpdateUI(troopId, info.SlotId, _Toggle.isOn);
            j++;
        }
        if (isInit)
        {
            // The first fill is capped only by resources and each army's capacity, since
            // int.MaxValue never binds; a copy of the list is passed because allotLoop removes
            // cells from it.
            allotLoop(new List<ArmyTroopConscriptionNormalCell>(_SoliderCells), resourcesDictCopy(), int.MaxValue);
        }
        int selectCount = 0;
        _SoliderCells.ForEach(e => selectCount += e.CurrentCount);
        _NormalConscriptionBtn.GetComponent<MyImage>().SetGray(0 == selectCount);
        string res = L2RUtils.MergeStr(ANetModulesDataAtlas.userInfo.ConscriptionRemain, "/", ANetModulesDataAtlas.userInfo.ConscriptionLimit);
        _TipsText.text = ZaldeVexTools.GetStringContentFormat("tips_soldierConscription_q", res);
    }

    /// <summary>
    /// Fills the sliders of the given cells, removing each cell from cellList as it is handled and
    /// spending resDict in place. Shares come from owned counts, inverted by rank. The affordable
    /// number of blended units is the smallest resDict amount divided by the blended cost, capped
    /// by totalReserve. When a cell's room (limitCount minus count) is below its share, it is
    /// clamped, and the remaining cells are redistributed by a recursive call with the leftover
    /// reserve and resources.
    /// </summary>
    private void allotLoop(List<ArmyTroopConscriptionNormalCell> cellList, Dictionary<string, long> resDict, int totalReserve)
    {
        // Ends the recursion once the reserve is spent; a non-positive starting quota means no
        // slider is touched.
        if (totalReserve <= 0)
            return;
        Dictionary<ArmyTroopConscriptionNormalCell, float> weightDict = new Dictionary<ArmyTroopConscriptionNormalCell, float>();
        for (int i = 0; i < cellList.Count; i++)
        {
            ArmyTroopConscriptionNormalCell cell = cellList[i];
            string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
            Cards card = ANetModulesDataAtlas.userArmys[armyId];
            weightDict[cell] = card.count;
        }
        // Normalises owned counts to shares that sum to 1, e.g. owned 100 and 300 become 0.25 and
        // 0.75.
        float total = weightDict.Values.Sum();
        for (int i = 0; i < cellList.Count; i++)
        {
            weightDict[cellList[i]] /= total;
        }
        // Sorted ascending copy of the shares, used to swap them by rank without reading values
        // the next loop overwrites.
        List<float> tempValue = new List<float>(weightDict.Values);
        tempValue.Sort();
        for (int i = 0; i < cellList.Count; i++)
        {
            // The k-th smallest share takes the k-th largest, so with 0.25 and 0.75 the army
            // owning 100 ends up with 0.75.
            weightDict[cellList[i]] = tempValue[tempValue.Count - tempValue.FindIndex(e => e == weightDict[cellList[i]]) - 1];
        }
        //计算总和
        Dictionary<string, float> traincostDict = new Dictionary<string, float>();
        foreach (var item in weightDict)
        {
            ArmyTroopConscriptionNormalCell cell = item.Key;
            string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
            Army army = ADataAtlasManager.GetDataWithTypeById<Army>(armyId);
            for (int i = 0; i < army.traincost.Count; i++)
            {
                string[] traincostInfo = army.traincost[i].Split(':');
                if (!traincostDict.ContainsKey(traincostInfo[0]))
                    traincostDict[traincostInfo[0]] = 0;
                // Each traincost entry is "resource:amount"; amounts are weighted by share to give
                // the cost of one unit of the blended mix, e.g. food 10 at share 0.75 plus food 20
                // at 0.25 gives 12.5 food.
                traincostDict[traincostInfo[0]] += int.Parse(traincostInfo[1]) * item.Value;
            }
        }
        //取得资源扣除后可生产数量
        int curReserve = totalReserve;
        foreach (var item2 in traincostDict)
        {
            // Every traincost resource must be a key in resDict (food, metal, oil, alloy), or the
            // indexer throws; e.g. 1000 food at 12.5 per blended unit allows 80.
            curReserve = Mathf.Min((int)(resDict[item2.Key] / item2.Value), curReserve);
        }

        // The leftover reserve handed to the recursion starts from totalReserve, not from the
        // resource-limited curReserve.
        int tempReserve = totalReserve;
        foreach (var item in weightDict)
        {
            ArmyTroopConscriptionNormalCell cell = item.Key;
            cellList.Remove(cell);
            // E.g. share 0.75 of 80 affordable units gives 60.
            int curCount = Mathf.FloorToInt(item.Value * curReserve);
            bool needLoop = false;
            string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
            Cards card = ANetModulesDataAtlas.userArmys[armyId];
            // Clamp to the army's remaining room: with limitCount 500 and count 470, a share of 60
            // becomes 30 and triggers a redistribution.
            if (card.limitCount - card.count < curCount)
            {
                curCount = card.limitCount - card.count;
                needLoop = true;
            }
            for (int i = 0; i < card.army.traincost.Count; i++)
            {
                string[] traincostInfo = card.army.traincost[i].Split(':');
                // Resources are charged at the clamped count, so what the clamp frees stays
                // available to the recursion.
                resDict[traincostInfo[0]] -= int.Parse(traincostInfo[1]) * curCount;
            }
            tempReserve -= curCount;
            cell._Slider.value = curCount;
            if (needLoop)
            {
                // Recurses with the cells not yet handled, which re-derives their shares among
                // themselves, then returns so this loop does not assign them again.
                allotLoop(cellList, resDict, tempReserve);
                return;
            }
        }
    }
    #endregion
    #region 功能函数
    #region 界面刷新
    /// <summary>
    /// Copies only the four resources the allocation reads from the current city, so allotLoop can
    /// spend the copy without changing the city data.
    /// </summary>
    private Dictionary<string, long> resourcesDictCopy()
    {
        Dictionary<string, long> dict = new Dictionary<string, long>();
        Dictionary<string, long> tempDict = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic;
        dict["food"] = tempDict["food"];
        dict["metal"] = tempDict["metal"];
        dict["oil"] = tempDict["oil"];
        dict["alloy"] = tempDict["alloy"];
        return dict;
    }

    /// <summary>
    /// Re-reads the cells, then refills them capped by the remaining quota; UpdateUI does not
    /// allocate here because the cells already exist.
    /// </summary>
    private void EventToggle(bool isOn)
    {
        UpdateUI(TroopId);
        allotLoop(new List<ArmyTroopConscriptionNormalCell>(_SoliderCells), resourcesDictCopy(), (int)ANetModulesDataAtlas.userInfo.ConscriptionRemain);
    }

    /// <summary>
    /// Caps each cell to what the current city can still pay for, in list order, so earlier cells
    /// claim resources first. For each cost entry the count is lowered to the affordable amount
    /// (e.g. 500 food at 10 each caps 80 to 50), that cost is deducted from the copy, and the
    /// slider's listeners are invoked with the capped count; the slider's own value is not assigned
    /// here.
    /// </summary>
    private void OnResourcesChangedListener()
    {
        Dictionary<string, long> dict = resourcesDictCopy();
        for (int i = 0; i < _SoliderCells.Count; i++)
        {
            ArmyTroopConscriptionNormalCell cell = _SoliderCells[i];
            string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
            Army army = ADataAtlasManager.GetDataWithTypeById<Army>(armyId);
            int currentProduct = cell.CurrentCount;
            for (int j = 0; j < army.traincost.Count; j++)
            {
                var traincostArray = army.traincost[j].Split(':');
                currentProduct = Mathf.Min((int)(dict[traincostArray[0]] / int.Parse(traincostArray[1])), currentProduct);
                dict[traincostArray[0]] -= currentProduct * int.Parse(traincostArray[1]);
                cell._Slider.onValueChanged.Invoke(currentProduct);
            }
        }
    }

    /// <summary>
    /// Every cell receives the event first; then the costs of all current counts are summed per
    /// resource into pairs for the cost/owned labels. selectCount is added once per cost entry, so
    /// only whether it is zero matters, and that grays the button.
    /// </summary>
    private void OnValueChangedListener(int troopId, int slotId, int count)
    {
        int selectCount = 0;
        Dictionary<string, long> pairs = new Dictionary<string, long>();
        for (int i = 0; i < _SoliderCells.Count; i++)
        {
            ArmyTroopConscriptionNormalCell cell = _SoliderCells[i];
            cell.OnValueChangedListener(troopId, slotId, count);
            string armyId = Singleton<ArmyTroopManager>.Instance.GetArmyId(cell.TroopId, cell.SlotId);
            // A cell without an army contributes no cost.
            if (string.IsNullOrEmpty(armyId))
                continue;
            Army army = ADataAtlasManager.GetDataWithTypeById<Army>(armyId);
            for (int j = 0; j < army.traincost.Count; j++)
            {
                var traincostArray = army.traincost[j].Split(':');
                long tempProduct = cell.CurrentCount * int.Parse(traincostArray[1]);
                selectCount += cell.CurrentCount;
                if (pairs.ContainsKey(traincostArray[0]))
                    pairs[traincostArray[0]] += tempProduct;
                else
                    pairs[traincostArray[0]] = tempProduct;
            }
        }
        Dictionary<string, long> dict = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic;
        // A resource absent from pairs shows 0 as the cost; owned amounts come from the live city
        // data, not a copy.
        _Res1Text.text = L2RUtils.MergeStr(pairs.ContainsKey("food") ? ZaldeVexTools.ToResourceString(pairs["food"]) : "0", "/", ZaldeVexTools.ToResourceString(dict["food"]));
        _Res2Text.text = L2RUtils.MergeStr(pairs.ContainsKey("metal") ? ZaldeVexTools.ToResourceString(pairs["metal"]) : "0", "/", ZaldeVexTools.ToResourceString(dict["metal"]));
        _Res3Text.text = L2RUtils.MergeStr(pairs.ContainsKey("oil") ? ZaldeVexTools.ToResourceString(pairs["oil"]) : "0", "/", ZaldeVexTools.ToResourceString(dict["oil"]));
        _NormalConscriptionBtn.GetComponent<MyImage>().SetGray(0 == selectCount);

        updateQuickCount();
    }

    /// <summary>
    /// Selected units are subtracted only when the toggle is on, e.g. 200 remaining with 50
    /// selected shows 150/limit.
    /// </summary>
    private void updateQuickCount()
    {
        int unitCount = 0;
        if (_Toggle.isOn)
        {
            for (int i = 0; i < _SoliderCells.Count; i++)
            {
                unitCount += _SoliderCells[i].CurrentCount;
            }
        }

        string res = L2RUtils.MergeStr(ANetModulesDataAtlas.userInfo.ConscriptionRemain - unitCount, "/", ANetModulesDataAtlas.userInfo.ConscriptionLimit);
        _TipsText.text = ZaldeVexTools.GetStringContentFormat("tips_soldierConscription_q", res);
    }
    #endregion
    #endregion

}
