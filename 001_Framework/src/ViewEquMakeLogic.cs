using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The make-equipment dialog ("EquMakeView"): the Equip row picked in the make list and what it costs;
/// its button runs the "EquMake" expression, which sends the make request to the forge.
/// </summary>
public class ViewEquMakeLogic : UIViewDataBind
{
    //request id: make an equipment in the forge
    public const int EQUIP_MAKE = 35;

    public static string selectedEquipId;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        Equip equip = string.IsNullOrEmpty(selectedEquipId) ? null : ADataAtlasManager.GetDataWithTypeById<Equip>(selectedEquipId);
        switch (dataBind.key)
        {
            case "equip_name":
                dataBind.Text.text = equip == null ? "" : ZaldeVexTools.GetStringContentFormat(equip.equipName);
                break;
            case "equip_icon":
                if (equip != null)
                {
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, ADataAtlasManager.GetDataWithTypeById<Iconlist>(equip.iconId));
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Asks the forge of the current city to make the selected equipment.
    /// </summary>
    public static void EquMake()
    {
        if (string.IsNullOrEmpty(selectedEquipId) || ANetModulesDataAtlas.currentBuilding == null)
        {
            return;
        }
        string equipId = selectedEquipId;
        long forgeId = ANetModulesDataAtlas.currentBuilding.dataBaseId;
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(EQUIP_MAKE);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt64(forgeId);
            writer.WriteString16(equipId);
        }, delegate ()
        {
            ADebug.Log("EquMake message has been send");
        });
    }
}
