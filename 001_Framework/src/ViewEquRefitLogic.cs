using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The refit (upgrade) of an equipment in the forge: the equipment and materials picked in ViewForgingLogic.
/// </summary>
public class ViewEquRefitLogic : UIViewDataBind
{
    //request id: refit an equipment in the forge with materials
    public const int EQUIP_REFIT = 36;

    /// <summary>
    /// Asks the server to refit the picked equipment with the picked materials; keeps its buffs to show them after.
    /// </summary>
    public static void EquRefit()
    {
        GameItem equipment = ViewForgingLogic.selectedEquipment;
        if (equipment == null)
        {
            return;
        }
        List<long> materials = new List<long>();
        for (int i = 0; i < ViewForgingLogic.selectedGameItem.Length; i++)
        {
            if (ViewForgingLogic.selectedGameItem[i] != null)
            {
                materials.Add(ViewForgingLogic.selectedGameItem[i].databaseId);
            }
        }
        ViewEquUpgradeOkLogic.oldEquipBuff = equipment.currentBuffList;
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(EQUIP_REFIT);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt64(equipment.databaseId);
            writer.WriteInt32(materials.Count);
            for (int i = 0; i < materials.Count; i++)
            {
                writer.WriteInt64(materials[i]);
            }
        }, delegate ()
        {
            ADebug.Log("EquRefit message has been send");
        });
    }

    static byte equRefitResult;

    [Net(0, 0, EQUIP_REFIT)]
    public static void EquRefitHandler(NetStream reader)
    {
        equRefitResult = reader.ReadByte();
    }

    /// <summary>
    /// Refitted: the forge's material slots empty and the upgraded dialog shows the buffs before and after;
    /// else a tip says the materials are not what it takes.
    /// </summary>
    [Net(0, 1, EQUIP_REFIT)]
    public static void EquRefitHandlerDoEvent()
    {
        if (equRefitResult != 0)
        {
            AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
            ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("equip_refit_no_material");
            return;
        }
        ViewEquUpgradeOkLogic.currentEquipBuff = ViewForgingLogic.selectedEquipment.currentBuffList;
        if (ViewForgingLogic.instance != null)
        {
            ViewForgingLogic.instance.InitializeSelectedMaterialList();
            ViewForgingLogic.instance.RefreashDialog();
        }
        ZaldeVexTools.ShowDialog("EquUpgradeOkView");
    }
}
