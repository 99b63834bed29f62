/*
 * Shows one troop group's totals and its three slot cells, or only the unlock panel when the troop
 * id is not in ArmyTroopManager. Each UpdateUI destroys the slot cells it made before and builds
 * fresh ArmyTroopGroupCell instances with their toggles shown. Each new cell is placed under the
 * matching icon position. The unlock button shows a general tip with a localized text.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ArmyTroopExchangeCell : UIViewDataBind
{
    public int TroopId { get; private set; }
    [HideInInspector][UIBind("panel_unlock")] public GameObject _UnlockPanel;
    [HideInInspector][UIBind("btn_unlock")] public Button _UnlockBtn;
    [HideInInspector][UIBind("panel_troops")] public GameObject _TroopsPanel;

    [HideInInspector][UIBind("num_1")] public Text _ArmyCountText;
    [HideInInspector][UIBind("num_2")] public Text _ArmySpeedText;
    [HideInInspector][UIBind("num_3")] public Text _ArmyDamageText;
    [HideInInspector][UIBind("iconposition1;iconposition2;iconposition3")] public Transform[] _ArmyParentTrans;


    public override void StartBegin()
    {
        base.StartBegin();
        _UnlockBtn.AddSingleListener(()=> 
        {
            AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
            ViewGeneralTipsLogic.Instance.textContent.text = "soldierFormation_Unlock_tips".GetStringContentSafe();
        });
    }


    public void UpdateUI(int troopId)
    {
        TroopId = troopId;
        TroopGroup troop;
        // TryGetValue leaves troop null for an absent id, which selects the unlock panel.
        Singleton<ArmyTroopManager>.Instance.ArmyTroopDict.TryGetValue((byte)troopId, out troop);

        if (null == troop)
        {
            _UnlockPanel.SetActive(true);
            _TroopsPanel.SetActive(false);
            return;
        }

        //解锁队伍
        _UnlockPanel.SetActive(false);
        _TroopsPanel.SetActive(true);

        _ArmyCountText.text = troop.ArmyCount.ToString();
        _ArmySpeedText.text = troop.ArmySpeed.ToString();
        _ArmyDamageText.text = troop.ArmyDamage.ToString();

        // Array index i maps to slot id i+1 and to the i-th icon position.
        for (int i = 0; i < 3; i++)
        {
            if (_ArmyGObjects[i] != null) GameObject.Destroy(_ArmyGObjects[i].gameObject);
            _ArmyGObjects[i] = ArmyTroopGroupCell.Create(troopId, i+1);
            _ArmyGObjects[i].SetToggleEnable(true);
            ZaldeVexTools.SetParent(_ArmyGObjects[i].transform, _ArmyParentTrans[i]);
        }
    }

    /// <summary>
    /// Cells from the last UpdateUI, null before the first call.
    /// </summary>
    private ArmyTroopGroupCell[] _ArmyGObjects = new ArmyTroopGroupCell[3];
}
