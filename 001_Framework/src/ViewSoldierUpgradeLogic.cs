using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The soldier promotion dialog: promotes soldiers to the next rank of their army type.
/// </summary>
public class ViewSoldierUpgradeLogic : UIViewDataBind
{
    /// <summary>
    /// The army one rank above army, of the same army type; null at the top rank.
    /// </summary>
    public static Army GetPromotedArmy(Army army)
    {
        if (army == null)
        {
            return null;
        }
        foreach (KeyValuePair<string, Army> item in ADataAtlasManager.GetDataWithType<Army>())
        {
            if (item.Value.armyType == army.armyType && item.Value.rank == army.rank + 1)
            {
                return item.Value;
            }
        }
        return null;
    }
}
