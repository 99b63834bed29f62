using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The make-equipment dialog ("EquMakeView"): the Equip row picked in the make list;
/// its button runs the "EquMake" expression, which sends the make request (answered by EquMakeHandler).
/// </summary>
public class ViewEquMakeLogic : UIViewDataBind
{
    //request id: make an equipment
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
    /// Asks the server to make the selected equipment (it spends the materials).
    /// </summary>
    public static void EquMake()
    {
        if (string.IsNullOrEmpty(selectedEquipId))
        {
            return;
        }
        string equipId = selectedEquipId;
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(EQUIP_MAKE);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteString16(equipId);
        }, delegate ()
        {
            ADebug.Log("EquMake message has been send");
        });
    }

    static byte equMakeResult;

    [Net(0, 0, EQUIP_MAKE)]
    public static void EquMakeHandler(NetStream reader)
    {
        equMakeResult = reader.ReadByte();
        if (equMakeResult == 0)
        {
            reader.ReadInt64();
        }
    }

    /// <summary>
    /// Made: the make dialog closes and the slot shows the new equipment; else a tip says the materials are too few.
    /// </summary>
    [Net(0, 1, EQUIP_MAKE)]
    public static void EquMakeHandlerDoEvent()
    {
        if (equMakeResult != 0)
        {
            AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
            ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("equip_make_no_material");
            return;
        }
        AUIManager.CloseDialog("EquMakeView");
        if (ViewEquUnloadLogic.instance != null)
        {
            ViewEquUnloadLogic.instance.RefreshEquip();
        }
    }
}
