/*
 * Builds the list of soldier rows for one army type, kept in the static armyType so it lasts
 * between list openings and can be read through ArmyTypeGetter. Initialize first applies a pending
 * forced choice from ForcepreferenceArmy, which switches armyType to that army's type and stores
 * its id as the remembered choice. It then collects every Army row of the current type.
 * FillItemData marks a cell as selected when its army id equals the choice stored under the
 * PlayerPrefs key for the current type.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 兵营训练界面的兵种列表；玩家上次选的兵种按兵营类型存在 PlayerPrefs "productPreference"+类型
/// </summary>
public class ViewSoldierProductItemsAdapter : ListViewAdapter
{
    public static ViewSoldierProductItemsAdapter instance;

    /// <summary>
    /// 引导指定要选中的兵种 id（下次打开列表时选中它）
    /// </summary>
    public static string ForcepreferenceArmy = string.Empty;

    /// <summary>
    /// Static, so a type set by a forced choice carries over to later openings until another forced
    /// choice changes it.
    /// </summary>
    static ZaldeVexConst.ArmyType armyType = ZaldeVexConst.ArmyType.SoldiersCamp;

    List<Army> armies = new List<Army>();

    public static ZaldeVexConst.ArmyType ArmyTypeGetter()
    {
        return armyType;
    }

    public static void ClearProductPlayerPrefs()
    {
        // Deletes the remembered choice of every army type. Each key is "productPreference"
        // followed by the enum value's name, for example "productPreferenceSoldiersCamp".
        foreach (ZaldeVexConst.ArmyType type in Enum.GetValues(typeof(ZaldeVexConst.ArmyType)))
        {
            PlayerPrefs.DeleteKey("productPreference" + type);
        }
        PlayerPrefs.Save();
    }

    public override void Initialize()
    {
        instance = this;
        if (!string.IsNullOrEmpty(ForcepreferenceArmy))
        {
            Army forced = ADataAtlasManager.GetDataWithTypeById<Army>(ForcepreferenceArmy);
            if (forced != null)
            {
                armyType = (ZaldeVexConst.ArmyType)forced.armyType;
                PlayerPrefs.SetString("productPreference" + armyType, ForcepreferenceArmy);
            }
            // Cleared whether or not the id found a row, so a forced choice is applied at most
            // once.
            ForcepreferenceArmy = string.Empty;
        }
        armies.Clear();
        foreach (Army army in ADataAtlasManager.GetDataWithType<Army>().Values)
        {
            if ((ZaldeVexConst.ArmyType)army.armyType == armyType)
            {
                armies.Add(army);
            }
        }
    }

    public override int GetCount()
    {
        return armies.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewSoldierProductCellInfoMapper mapper = item.GetComponent<ViewSoldierProductCellInfoMapper>();
        Army army = armies[cellindex];
        SoldierHelper.SetI18NName(mapper.cell_name, army.armyName);
        // Compares the stored string with army.id.ToString(). When nothing is stored, every cell
        // shows unselected.
        mapper.selected.SetActive(PlayerPrefs.GetString("productPreference" + armyType, string.Empty) == army.id.ToString());
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
