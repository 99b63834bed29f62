/*
 * Holds an equipment's buff lists before and after an upgrade as shared statics, which the refit
 * request and its reply fill. It also hooks ViewEquUpgradeOkAdapter to the dialog's property list.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The "equipment upgraded" dialog ("EquUpgradeOkView"): the equipment's buffs before and after (ViewEquUpgradeOkAdapter).
/// </summary>
public class ViewEquUpgradeOkLogic : UIViewDataBind
{
    public static List<EquipmentBuff> currentEquipBuff = new List<EquipmentBuff>();
    public static List<EquipmentBuff> oldEquipBuff = new List<EquipmentBuff>();

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "property_list":
                ListView listView = dataBind.GetComponentInChildren<ListView>();
                listView.Adapter = listView.gameObject.AddComponentSafe<ViewEquUpgradeOkAdapter>();
                break;
        }
        yield break;
    }
}
