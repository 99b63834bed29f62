/*
 * Builds and fills a list of injured army entries for the current city, filtered by the current
 * building. Initialize clears both shared lists, then keeps each injured entry with a positive
 * count: armyType 1 for Hospital and every other type for Repairer. GetCount reports how many
 * entries were kept. FillItemData fills one row from the entry at its index, keeps the row's input
 * field and slider in step, and registers the row in SelectNumList.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class ViewTreatmentItemAdapter : ListViewAdapter
{
    /// <summary>
    /// Static, so every adapter shares it; Initialize must fill it before GetCount or FillItemData
    /// read it.
    /// </summary>
    public static List<RoleArmy> roleArmyList = new List<RoleArmy>();
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewTreatmentCellMapper mapper = item.GetComponent<ViewTreatmentCellMapper>();
        Army army = ADataAtlasManager.GetDataWithTypeById<Army>(roleArmyList[cellindex].ID);
        mapper.ID = roleArmyList[cellindex].ID;
        mapper.num = roleArmyList[cellindex].count;
        ZaldeVexTools.SetImageSprite(mapper.icon, army.id);
        ZaldeVexTools.SetImageSprite(mapper.textBg, army.id);
        ZaldeVexTools.SetImageSprite(mapper.armyType, army.id);
        mapper.soldier_name.text = RedAlertTools.GetStringContentSafe(army.armyName);
        ZaldeVexTools.SetSoldierBadge(army, mapper.levelBg, mapper.level);
        // Copied into a local so the listeners below capture the row's index.
        var index = cellindex;
        mapper.slider.maxValue = roleArmyList[index].count;
        mapper.number.onEndEdit.AddListener((value) =>
        {
            // Typed text is clamped to 0 through the entry's count; with a count of 20, "35"
            // becomes "20" and "-5" becomes "0". Setting the slider then runs its listener.
            mapper.number.text = Mathf.Clamp(ZaldeVexTools.EmptyStringToInt(value), 0, roleArmyList[index].count).ToString();
            mapper.slider.value = int.Parse(mapper.number.text);
        });
        mapper.slider.onValueChanged.AddListener((value) =>
        {
            // The slider value is cut to a whole number before it is written back and checkSelect
            // re-checks the selection.
            int count = (int)value;
            mapper.number.text = count.ToString();
            ViewTreatmentLogic.checkSelect();
        });
        // Resets the row once its listeners are attached, so any change also writes "0" into the
        // input field.
        mapper.slider.value = 0;
        ViewTreatmentLogic.SelectNumList.Add(mapper);
    }

    public override int GetCount()
    {
        return roleArmyList.Count;
    }

    public override void Initialize()
    {
        ViewTreatmentLogic.SelectNumList.Clear();
        roleArmyList.Clear();

        foreach (var army in ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic)
        {
            foreach (KeyValuePair<ZaldeVexConst.ArmyState, RoleArmy> pair in army.Value)
            {
                if (pair.Value.state == ZaldeVexConst.ArmyState.injured)
                {
                    Army armyInfo = ADataAtlasManager.GetDataWithTypeById<Army>(pair.Value.ID);
                    // Any other building id keeps no entries, so the list stays empty.
                    if (ANetModulesDataAtlas.currentBuilding.buildingID == "Hospital"&& pair.Value.count >0)
                    {
                        if (armyInfo.armyType == 1)//人类
                        {
                            roleArmyList.Add(pair.Value);
                        }
                    }
                    else if (ANetModulesDataAtlas.currentBuilding.buildingID == "Repairer"&&pair.Value.count>0)
                    {
                        if (armyInfo.armyType != 1)//车
                        {
                            roleArmyList.Add(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
