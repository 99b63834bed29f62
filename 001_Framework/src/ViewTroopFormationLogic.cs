/*
 * Builds the troop formation screen: Bind collects UI components by key into three slot mappers
 * and a few summary text fields, and StartEnd fills them from the troop named by the static
 * troopId. StartEnd looks the troop up in ANetModulesDataAtlas.userTroops, fills each slot mapper
 * from TroopSlotDict keys 1 to 3, shows army state for slots whose army exists in userArmys, and
 * writes count, speed and damage. RefreshView switches troopId, runs OnClose, then repeats
 * StartEnd. Add and click buttons record the troop and slot, then open the soldier selection
 * dialog. Bind must have run before StartEnd, because StartEnd writes into the components it
 * collected.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewTroopFormationLogic : UIViewDataBind
{
	public Text troopName;
	public Text count;
	public Text speed;
	public Text damage;
	public Text queueCount;
	
	/// <summary>
	/// Static, so every instance shares one value. RefreshView sets it and StartEnd reads it, and
	/// the button closures read it when clicked rather than when bound.
	/// </summary>
	public static byte troopId;
	/// <summary>
	/// Replaced only when userTroops contains troopId; otherwise the value already held, or null,
	/// is what StartEnd uses.
	/// </summary>
	public TroopGroup currentTroop;
	
    /// <summary>
    /// Mapper index 0, 1 and 2 matches the Bind key suffix 1, 2 and 3 (or 01, 02 and 03) and
    /// TroopSlotDict keys 1, 2 and 3.
    /// </summary>
    public TroopUIMapper[] troopsMapper = new TroopUIMapper[3]
    {
        new TroopUIMapper(),
        new TroopUIMapper(),
        new TroopUIMapper()
    };
    /// <summary>
    /// Passed to each mapper's ShowState and invoked by ClearAction, both before a refresh and on
    /// destroy.
    /// </summary>
    private System.Action OnClose;

    /// <summary>
    /// Each call adds one more listener to the button. The closure captures the 1-based slot index,
    /// and it reads troopId only when the button is clicked.
    /// </summary>
    void OpenSelectView(Button button,byte index)
    {
        button.onClick.AddListener(delegate
        {
            // Runs before OpenDialog, so the troop and slot are already stored when the dialog
            // opens.
            ViewArmySelectListAdapter.SetClickData(troopId, index);
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000soldierSelectView", null, null);
        });
    }
    
    /// <summary>
    /// Called once per DataBind. The key's trailing digit picks the slot, so "cell_icon2" goes to
    /// troopsMapper[1]. Many keys are matched only to be ignored, and unknown keys fall through to
    /// default. The iterator yields nothing, so it finishes on its first step.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(global::DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "typeicon1":
                this.troopsMapper[0].armyMapper.iconType = dataBind.GetComponent<MyImage>();
                break;
            case "typeicon2":
                this.troopsMapper[1].armyMapper.iconType = dataBind.GetComponent<MyImage>();
                break;
            case "typeicon3":
                this.troopsMapper[2].armyMapper.iconType = dataBind.GetComponent<MyImage>();
                break;
            case "type_value1":
                this.troopsMapper[0].armyMapper.iconTypeNum = dataBind.GetComponent<Text>();
                break;
            case "type_value2":
                this.troopsMapper[1].armyMapper.iconTypeNum = dataBind.GetComponent<Text>();
                break;
            case "type_value3":
                this.troopsMapper[2].armyMapper.iconTypeNum = dataBind.GetComponent<Text>();
                break;
            case "namebg_colorleft":
                break;
            case "namebg_colorright":
                break;
            case "cell_bg1":
                this.troopsMapper[0].armyMapper.iconBg = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg2":
                this.troopsMapper[1].armyMapper.iconBg = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg3":
                this.troopsMapper[2].armyMapper.iconBg = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon1":
                this.troopsMapper[0].armyMapper.icon = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon2":
                this.troopsMapper[1].armyMapper.icon = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon3":
                this.troopsMapper[2].armyMapper.icon = dataBind.GetComponent<MyImage>();
                break;
            case "cell_soldiertype1":
                break;
            case "cell_soldiertype2":
                break;
            case "cell_soldiertype3":
                break;
            case "cell_soldiercolor1":
                break;
            case "cell_soldiercolor2":
                break;
            case "cell_soldiercolor3":
                break;
            // The last digit picks the slot, so "num_soldier13" fills
            // troopsMapper[2].armyMapper.soldierCount.
            case "num_soldier11":
                this.troopsMapper[0].armyMapper.soldierCount = dataBind.GetComponent<Text>();
                break;
            case "num_soldier12":
                this.troopsMapper[1].armyMapper.soldierCount = dataBind.GetComponent<Text>();
                break;
            case "num_soldier13":
                this.troopsMapper[2].armyMapper.soldierCount = dataBind.GetComponent<Text>();
                break;
            case "soldier_num1":
                this.troopsMapper[0].armyMapper.num = dataBind.GetComponent<Text>();
                break;
            case "soldier_num2":
                this.troopsMapper[1].armyMapper.num = dataBind.GetComponent<Text>();
                break;
            case "soldier_num3":
                this.troopsMapper[2].armyMapper.num = dataBind.GetComponent<Text>();
                break;
            case "soldier_name1":
                this.troopsMapper[0].armyMapper.cardName = dataBind.GetComponent<Text>();
                break;
            case "soldier_name2":
                this.troopsMapper[1].armyMapper.cardName = dataBind.GetComponent<Text>();
                break;
            case "soldier_name3":
                this.troopsMapper[2].armyMapper.cardName = dataBind.GetComponent<Text>();
                break;
            // Only icon_star01 to icon_star03 are stored, as each slot's starBg; icon_star11 to
            // icon_star33 are matched and do nothing.
            case "icon_star01":
                this.troopsMapper[0].armyMapper.starBg = dataBind.GetComponent<MyImage>();
                break;
            case "icon_star02":
                this.troopsMapper[1].armyMapper.starBg = dataBind.GetComponent<MyImage>();
                break;
            case "icon_star03":
                this.troopsMapper[2].armyMapper.starBg = dataBind.GetComponent<MyImage>();
                break;
            case "icon_star11":
                break;
            case "icon_star12":
                break;
            case "icon_star13":
                break;
            case "icon_star21":
                break;
            case "icon_star22":
                break;
            case "icon_star23":
                break;
            case "icon_star31":
                break;
            case "icon_star32":
                break;
            case "icon_star33":
                break;
            // The panel cases store the whole GameObject rather than a component, so the mapper
            // can toggle its visibility.
            case "pane_injured01":
                troopsMapper[0].injuredPanel = dataBind.gameObject; ;
                break;
            case "pane_injured02":
                troopsMapper[1].injuredPanel = dataBind.gameObject; ;
                break;
            case "pane_injured03":
                troopsMapper[2].injuredPanel = dataBind.gameObject; ;
                break;
            case "time_pane_injured01":
                troopsMapper[0].injuredTime = dataBind.GetComponent<Text>();
                break;
            case "time_pane_injured02":
                troopsMapper[1].injuredTime = dataBind.GetComponent<Text>();
                break;
            case "time_pane_injured03":
                troopsMapper[2].injuredTime = dataBind.GetComponent<Text>();
                break;
            case "pane_fatigue01":
                troopsMapper[0].fatiguePanel = dataBind.gameObject; ;
                break;
            case "pane_fatigue02":
                troopsMapper[1].fatiguePanel = dataBind.gameObject; ;
                break;
            case "pane_fatigue03":
                troopsMapper[2].fatiguePanel = dataBind.gameObject; ;
                break;
            case "time_pane_fatigue01":
                troopsMapper[0].fatigueTime = dataBind.GetComponent<Text>();
                break;
            case "time_pane_fatigue02":
                troopsMapper[1].fatigueTime = dataBind.GetComponent<Text>();
                break;
            case "time_pane_fatigue03":
                troopsMapper[2].fatigueTime = dataBind.GetComponent<Text>();
                break;
            case "Panel_unlock1":
                troopsMapper[0].lockPanel = dataBind.gameObject;
                break;
            case "Panel_unlock2":
                troopsMapper[1].lockPanel = dataBind.gameObject;
                break;
            case "Panel_unlock3":
                troopsMapper[2].lockPanel = dataBind.gameObject;
                break;
            case "btn_unlock1":
                break;
            case "btn_unlock2":
                break;
            case "btn_unlock3":
                break;
            case "Panel_soldier1":
                troopsMapper[0].armyPanel = dataBind.gameObject;
                break;
            case "Panel_soldier2":
                troopsMapper[1].armyPanel = dataBind.gameObject;
                break;
            case "Panel_soldier3":
                troopsMapper[2].armyPanel = dataBind.gameObject;
                break;
            case "btn_left":
                break;
            case "btn_right":
                break;
            case "panel_conscription01":
                troopsMapper[0].conscriptionPanel = dataBind.gameObject;
                break;
            case "panel_conscription02":
                troopsMapper[1].conscriptionPanel = dataBind.gameObject;
                break;
            case "panel_conscription03":
                troopsMapper[2].conscriptionPanel = dataBind.gameObject;
                break;
            case "time_panel_conscription01":
                troopsMapper[0].conscriptionTime = dataBind.GetComponent<Text>();
                break;
            case "time_panel_conscription02":
                troopsMapper[1].conscriptionTime = dataBind.GetComponent<Text>();
                break;
            case "time_panel_conscription03":
                troopsMapper[2].conscriptionTime = dataBind.GetComponent<Text>();
                break;
            case "Btn_conscription":
                break;
            case "Btn_conscription_imm":
                break;
            // A view-level field, not tied to any slot.
            case "btnnum_conscription":
                queueCount = dataBind.GetComponent<Text>();
                break;
            case "Panel_add1":
                troopsMapper[0].addPanel = dataBind.gameObject;
                break;
            case "Panel_add2":
                troopsMapper[1].addPanel = dataBind.gameObject;
                break;
            case "Panel_add3":
                troopsMapper[2].addPanel = dataBind.gameObject;
                break;
            // These indices are 1-based (1 to 3), unlike the 0-based mapper array; btn_add and
            // btn_click register the same action for a slot.
            case "btn_add1":
                OpenSelectView(dataBind.GetComponent<Button>(),1);
                break;
            case "btn_add2":
                OpenSelectView(dataBind.GetComponent<Button>(),2);
                break;
            case "btn_add3":
                OpenSelectView(dataBind.GetComponent<Button>(),3);
                break;
            case "btn_click1":
                OpenSelectView(dataBind.GetComponent<Button>(),1);
                break;
            case "btn_click2":
                OpenSelectView(dataBind.GetComponent<Button>(),2);
                break;
            case "btn_click3":
                OpenSelectView(dataBind.GetComponent<Button>(),3);
                break;
            case "Panel_goldbtn":
                break;
            case "panel_free":
                break;
            case "imageleft1":
                break;
            case "imageleft2":
                break;
            case "imageleft3":
                break;
            case "imageright1":
                break;
            case "imageright2":
                break;
            case "imageright3":
                break;
            // count, speed and damage are written in StartEnd, so these keys must be bound before
            // StartEnd runs.
            case "troop_name":
                troopName = dataBind.GetComponent<Text>();
                break;
            case "num_11":
                count = dataBind.GetComponent<Text>();
                break;
            case "num_12":
                speed = dataBind.GetComponent<Text>();
                break;
            case "num_13":
                damage = dataBind.GetComponent<Text>();
                break;
            case "Btn_Exchange":
                break;
            case "btn_help1":
                break;
            case "btn_help2":
                break;
            case "btn_help3":
                break;
            case "needicon":
                break;
            case "num_TroopExpenditure":
                break;
            case "title":
                break;
            default:
                break;
        }
        
        yield break;
    }

    /// <summary>
    /// For each j from 0 to 2, i becomes j + 1 and selects the slot. For example, j = 0 fills
    /// troopsMapper[0] from TroopSlotDict[1] and checks that slot's ArmyId in userArmys. If no
    /// troop was ever found, nothing is written.
    /// </summary>
    public override void StartEnd()
    {
        if (ANetModulesDataAtlas.userTroops.ContainsKey(troopId))
        {
            currentTroop = ANetModulesDataAtlas.userTroops[troopId];
        }
        if (currentTroop != null)
        {
            for (byte j = 0; j < 3; j++)
            {
                // A copy of j, so the pre-increment below cannot change the loop counter.
                byte i = j;
                // The pre-increment happens inside the index. After this line i equals j + 1, and
                // the next two lookups reuse it for the same slot.
                this.troopsMapper[j].FillMapper(currentTroop.TroopSlotDict[(byte) (++i)]);
                // A slot whose ArmyId is not in userArmys is filled but gets no ShowState call.
                if (
                    ANetModulesDataAtlas.userArmys.ContainsKey(currentTroop.TroopSlotDict[(byte) (i)].ArmyId))
                    this.troopsMapper[j].ShowState(ANetModulesDataAtlas.userArmys[currentTroop.TroopSlotDict[(byte) (i)].ArmyId], OnClose);
            }
            // These three fields are set in Bind by the keys num_11, num_12 and num_13.
            count.text = currentTroop.ArmyCount.ToString();
            speed.text = currentTroop.ArmySpeed.ToString();
            damage.text = currentTroop.ArmyDamage.ToString();
        }
    }

    /// <summary>
    /// troopId must be set before StartEnd, which reads it. ClearAction runs first, so OnClose
    /// fires before the new troop is shown.
    /// </summary>
    public void RefreshView(byte id)
    {
        troopId = id;
        ClearAction();
        StartEnd();
    }

    /// <summary>
    /// Invokes OnClose when it is set; the delegate itself is left assigned.
    /// </summary>
    void ClearAction()
    {
        if (OnClose != null)
            OnClose();
    }

    /// <summary>
    /// Unity calls this when the component is destroyed, so OnClose also runs on teardown.
    /// </summary>
    void OnDestroy()
    {
        ClearAction();
    }
}
