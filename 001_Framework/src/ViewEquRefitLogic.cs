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
    /// Asks the forge to refit the picked equipment with the picked materials.
    /// </summary>
    public static void EquRefit()
    {
        GameItem equipment = ViewForgingLogic.selectedEquipment;
        if (equipment == null || ANetModulesDataAtlas.currentBuilding == null)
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
        long forgeId = ANetModulesDataAtlas.currentBuilding.dataBaseId;
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(EQUIP_REFIT);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt64(forgeId);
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
}
