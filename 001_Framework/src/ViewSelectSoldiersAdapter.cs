/*
 * Builds the list of troop types that can go into one row of a lineup, and writes the chosen troop
 * back to the view that owns the lineup. Initialize checks whether the "ForceFormationView" dialog
 * is open to decide whether it serves the formation view or the expedition view. It then scans the
 * current city's army dictionary, keeping defend-state entries with a positive count whose army
 * type suits that view's requiredRow. OnSelectSoldier turns a cell into an ExpeditionSoldier and
 * updates the owning view's expeditionSoldiersDic and needClearRow. It uses
 * ViewSelectSoldiersLogic.previousSoldier to spot a repeated pick or a replacement, then passes
 * the soldier to the view and closes "select_troops".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewSelectSoldiersAdapter:ListDataAdapter
{
    /// <summary>
    /// Filled by Initialize, which appends to it without clearing; GetCount reports its size.
    /// </summary>
    public List<RoleArmy> candidateArmyList=new List<RoleArmy>();

    public ViewConfirmExpeditionLogic expeditionInstance;
    public ViewForceFormationLogic expeditionInstanceFormation;
    /// <summary>
    /// Fixed when Initialize runs; every later branch uses it to pick between the formation view
    /// and the expedition view and their static requiredRow.
    /// </summary>
    private bool isFormation;

    public override void Initialize()
    {
        if (AUIManager.IsDialogOpen("ForceFormationView"))
        {
            isFormation = true;
        }
        else
        {
            isFormation = false;
        }

        expeditionInstance = ViewConfirmExpeditionLogic.Instance;
        expeditionInstanceFormation = ViewForceFormationLogic.Instance;


        // The indexer throws KeyNotFoundException if the current city id is not in cityDic.
        CityInfo currentCity = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];

        foreach (string key in currentCity.roloArmyDic.Keys)
        {
            //一个key对应着一个字典（key对应的是一个兵种，对应的字典存储着当前兵种的数量，重伤和残肢的数量）
            Dictionary<ZaldeVexConst.ArmyState, RoleArmy> dic = currentCity.roloArmyDic[key];

            if (isFormation == true)
            {
                RoleArmy army;
                // Only the defend-state entry counts, and only when it holds at least one unit.
                if (dic.TryGetValue(ZaldeVexConst.ArmyState.defend, out army) && army.count > 0)
                {
                    // This branch looks up the army data by the dictionary key, while the
                    // expedition branch below uses army.ID.
                    Army armyData = ADataAtlasManager.GetDataWithTypeById<Army>(key);
                    // Row 4 admits only armyType 4; any other row admits only types below 4. For
                    // example, an armyType 4 entry is left out when the row is 2.
                    if (ViewForceFormationLogic.requiredRow == 4)
                    {
                        //谨限定将领使用
                        if (armyData.armyType == 4)
                        {
                            candidateArmyList.Add(army);
                        }
                    }
                    else
                    {
                        if (armyData.armyType < 4)
                        {
                            candidateArmyList.Add(army);
                        }
                    }
                }
            }
            else
            {
                RoleArmy army;
                if (dic.TryGetValue(ZaldeVexConst.ArmyState.defend, out army) && army.count > 0)
                {
                    Army armyData = ADataAtlasManager.GetDataWithTypeById<Army>(army.ID);
                    if (ViewConfirmExpeditionLogic.requiredRow == 4)
                    {
                        //谨限定将领使用
                        if (armyData.armyType == 4)
                        {
                            candidateArmyList.Add(army);
                        }
                    }
                    else
                    {
                        if (armyData.armyType < 4)
                        {
                            candidateArmyList.Add(army);
                        }
                    }
                }
            }
        }
        SortCandidates();
    }

    private void SortCandidates()//排序
    {

    }

    public override int GetCount()
    {
        return candidateArmyList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
    }

    private void OnSelectSoldier(ViewSelectSoldiersMapper currentCell)
    {
        ExpeditionSoldier expedition = new ExpeditionSoldier();

        expedition.soldierFixedId = currentCell.troopFixedId;
        // The count comes from the cell's displayed text; int.Parse throws FormatException if that
        // text is not a plain integer. The maximum and the current count start out equal.
        expedition.soldierMaxCount = expedition.soldierCount = int.Parse(currentCell.troopNumbers.text);

        if (isFormation == true)
        {
            expedition.soldierRow = ViewForceFormationLogic.requiredRow;
        }
        else
        {
            expedition.soldierRow = ViewConfirmExpeditionLogic.requiredRow;
        }

        // The column is always 1; only the row varies.
        expedition.soldierCol = 1;

        //把其加入字典
        if (isFormation == true)
        {
            // Picking the same troop that already fills this slot sets needClearRow to -1 and
            // closes the dialog without touching the dictionary.
            if (ViewSelectSoldiersLogic.previousSoldier != null&& ViewSelectSoldiersLogic.previousSoldier.soldierFixedId==expedition.soldierFixedId)
            {
                expeditionInstanceFormation.needClearRow = -1;
                AUIManager.CloseDialog("select_troops");
                return;
            }
            else
            {
                // If this troop is already in the lineup, needClearRow takes its old row so the
                // view can empty that row; the entry is then overwritten with the new row.
                if(!expeditionInstanceFormation.expeditionSoldiersDic.ContainsKey(currentCell.troopFixedId))
                {
                    expeditionInstanceFormation.expeditionSoldiersDic.Add(currentCell.troopFixedId, expedition);
                }
                else
                {
                    ExpeditionSoldier soldier= expeditionInstanceFormation.expeditionSoldiersDic[currentCell.troopFixedId];
                    expeditionInstanceFormation.needClearRow = soldier.soldierRow;
                }
                expeditionInstanceFormation.expeditionSoldiersDic[currentCell.troopFixedId] = expedition;

                // Removes the troop that this pick replaces. The early return above rules out a
                // previous soldier with the same id, so this never removes the entry just written.
                if (ViewSelectSoldiersLogic.previousSoldier != null)
                {
                    expeditionInstanceFormation.expeditionSoldiersDic.Remove(ViewSelectSoldiersLogic.previousSoldier.soldierFixedId);
                }
            }

            // The owning view gets the new soldier only after its dictionary is updated.
            ViewForceFormationLogic.Instance.OnSelectSoldier(expedition, ViewForceFormationLogic.FillMode.Flexible);
        }
        else
        {
            // Same steps as the formation branch, applied to the expedition view's dictionary and
            // needClearRow.
            if (ViewSelectSoldiersLogic.previousSoldier != null && ViewSelectSoldiersLogic.previousSoldier.soldierFixedId == expedition.soldierFixedId)
            {
                expeditionInstance.needClearRow = -1;
                AUIManager.CloseDialog("select_troops");
                return;
            }
            else
            {
                if (!expeditionInstance.expeditionSoldiersDic.ContainsKey(currentCell.troopFixedId))
                {
                    expeditionInstance.expeditionSoldiersDic.Add(currentCell.troopFixedId, expedition);
                }
                else
                {
                    ExpeditionSoldier soldier = expeditionInstance.expeditionSoldiersDic[currentCell.troopFixedId];
                    expeditionInstance.needClearRow = soldier.soldierRow;
                }
                expeditionInstance.expeditionSoldiersDic[currentCell.troopFixedId] = expedition;

                if (ViewSelectSoldiersLogic.previousSoldier != null)
                {
                    expeditionInstance.expeditionSoldiersDic.Remove(ViewSelectSoldiersLogic.previousSoldier.soldierFixedId);
                }
            }

            ViewConfirmExpeditionLogic.Instance.OnSelectSoldier(expedition, ViewConfirmExpeditionLogic.FillMode.Flexible);
        }

        // Reached after either branch has handed the soldier over; only the repeated-pick path
        // closes the dialog earlier.
        AUIManager.CloseDialog("select_troops");
    }
}
