/*
 * Supplies the troop-selection list: it copies every troop from ArmyTroopManager, orders them by
 * state and then by id, and binds each cell. Tapping a cell checks the troop. If it can march, the
 * troop goes into ViewExpeditionDetailLogic.selectTroop with an Other expedition type and the
 * enemyInfo view opens; otherwise the reason appears in the general tips view.
 */
using System;
using System.Collections.Generic;
using Framework;

public class ViewTroopSelectAdapter : ListViewAdapter {
    private List<TroopGroup> armyTroopList = new List<TroopGroup>();

    public override void Initialize() {
        // Cleared first so repeated Initialize calls do not duplicate troops.
        armyTroopList.Clear();
        var enumer = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict.GetEnumerator();
        while (enumer.MoveNext()) {
            armyTroopList.Add(enumer.Current.Value);
        }

        armyTroopList.Sort((TroopGroup a, TroopGroup b) => {
            // The sort key is state times 10,000,000 plus TroopId: state 0 id 5 against state 1 id
            // 2 gives 5 - 10,000,002, so the first troop sorts first. Ordering by state holds
            // while ids stay below 10,000,000.
            return (byte)a.State * 10000000 + a.TroopId - ((byte)b.State) * 10000000 - b.TroopId;
        });
    }

    public override int GetCellPrefabIndex(int index) {
        return 0;
    }

    public override int GetCount() {
        return armyTroopList.Count;
    }

    public override void FillItemData(UnityEngine.GameObject item, int cellindex) {
        ViewTroopSelectMapper mapper = item.GetComponent<ViewTroopSelectMapper>();
        var data = armyTroopList[cellindex];
        mapper.SetTroopSelectCell(data, (int troopId) => {
            string tips;
            if (CanTroopExpedition(data, out tips)) {
                // Both statics are set before ShowView because
                // ViewExpeditionDetailLogic.StartBegin reads selectTroop and
                // ViewConfirmExpeditionLogic.expeditionType.
                ViewExpeditionDetailLogic.selectTroop = data;
                ViewConfirmExpeditionLogic.expeditionType = ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other;
                AUILogic.ShowView("enemyInfo");
            }
            else {
                AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
                ViewGeneralTipsLogic.Instance.textContent.text = tips;
            }
        });
        // Busy troops get the disabled overlay and no add button.
        mapper.SetDisablePanel(data.BusyInWorld());
        mapper.SetAddBtn(!data.BusyInWorld());
    }

    public void OnItemExtendsFunc() {

    }

    /// <summary>
    /// Fails at the first slot whose army is injured, conscripting or tired, checked in that order
    /// within each slot, and counts the empty slots. After the slots, a busy troop fails, and then
    /// three or more empty slots fail as having no army.
    /// </summary>
    private bool CanTroopExpedition(TroopGroup troop, out string tips) {
        tips = string.Empty;
        int notZeroCount = 0;
        var enumer = troop.TroopSlotDict.GetEnumerator();
        while (enumer.MoveNext()) {
            TroopSlot slot = enumer.Current.Value;
            if (!string.IsNullOrEmpty(slot.ArmyId)) {
                Cards army = ANetModulesDataAtlas.userArmys[slot.ArmyId];
                string armyName = ZaldeVexTools.GetStringContentFormat(army.army.armyName);
                if (army.countDown.ContainsKey("ARMY_INJURED")) {
                    tips = ZaldeVexTools.GetStringContentFormat("troops_arm_injury", armyName);
                    return false;
                }
                else if (army.countDown.ContainsKey("ARMY_CONSTRIPT")) {
                    tips = ZaldeVexTools.GetStringContentFormat("troops_arm_conscription", armyName);
                    return false;
                }
                else if (army.countDown.ContainsKey("ARMY_TIRED")) {
                    tips = ZaldeVexTools.GetStringContentFormat("troops_arm_fatigue", armyName);
                    return false;
                }
            }
            else {
                // notZeroCount counts slots with no army.
                notZeroCount++;
            }
        }

        if (troop.BusyInWorld()) {
            tips = ZaldeVexTools.GetStringContentFormat("troops_disableSelection");
            return false;
        }

        if (notZeroCount >= 3) {
            tips = ZaldeVexTools.GetStringContentFormat("troops_Noarm");
            return false;
        }

        return true;
    }
}
