using Framework;

public static partial class ACustomExpression
{
    #region Backpack
    /// <summary>
    /// Opens the use dialog (generaUseWindow) of the item picked in the backpack: OpenUseItem(true) to use it, OpenUseItem(false) to sell it.
    /// </summary>
    public static object OpenUseItem(params object[] args)
    {
        ProtoExpression.CheckArgCount("OpenUseItem", args, new string[] { "isUse" });
        ViewGeneraUseLogic.isUseOrSell = bool.Parse(args[0].ToString());
        if (ViewItemMoreInfoLogic.gameItemInfo != null)
        {
            ViewGeneraUseLogic.gameItemInfo = ViewItemMoreInfoLogic.gameItemInfo;
        }
        return ShowView("generaUseWindow", "default");
    }

    /// <summary>
    /// The use dialog's button: uses (or sells to the alliance) the chosen count of the item.
    /// </summary>
    public static object UseOrSellItem(params object[] args)
    {
        ProtoExpression.CheckArgCount("UseOrSellItem", args);
        if (ViewGeneraUseLogic.isUseOrSell)
        {
            ViewGeneraUseLogic.SendUseItemMessage(ViewGeneraUseLogic.gameItemInfo.id, ViewGeneraUseLogic.useNum);
        }
        else
        {
            ViewGeneraUseLogic.SendSellItemMessage(ViewGeneraUseLogic.gameItemInfo.id, (int)ViewGeneraUseLogic.useNum);
        }
        return 0;
    }

    /// <summary>
    /// A list's "buy and use" (the builders' item not held): buys the item that the cell picked
    /// (ViewItemMoreInfoLogic.fixedItemInfo) with gold and uses it.
    /// </summary>
    public static object BuyAndUseItem(params object[] args)
    {
        ProtoExpression.CheckArgCount("BuyAndUseItem", args);
        ViewGeneraUseLogic.SendUseItemMessage(ViewItemMoreInfoLogic.fixedItemInfo.id, 1, 1, -1);
        return 0;
    }
    #endregion

    #region Storage box
    //request id: put an equipment on or take it off (answered by ViewStorageBoxLogic.EquipOnOrUnloadHandler)
    public const int EQUIP_ON_OR_UNLOAD = 34;

    /// <summary>
    /// The storage box's equipment cell: puts the picked equipment on, or takes it off when it is worn.
    /// </summary>
    public static object EquipOnOrUnload(params object[] args)
    {
        ProtoExpression.CheckArgCount("EquipOnOrUnload", args);
        GameItem equipment = ViewStorageBoxEquipAdapter.selectedEquipment;
        if (equipment == null)
        {
            return 0;
        }
        byte on = (bool)IsEquiped(new object[0]) ? (byte)0 : (byte)1;
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(EQUIP_ON_OR_UNLOAD);
            writer.WriteInt64(equipment.databaseId);
            writer.WriteByte(on);
        }, delegate ()
        {
            ADebug.Log("EquipOnOrUnload message has been send");
        });
        return 0;
    }
    #endregion
}
