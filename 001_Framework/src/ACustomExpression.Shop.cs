/*
 * Black market handlers, each a thin wrapper over ViewBlackMarketLogic that takes no arguments.
 * Buying uses the item already selected in that class, so the list must be fetched and an item
 * picked first.
 */
using Framework;

public static partial class ACustomExpression
{
    #region BlackMarket
    /// <summary>
    /// 黑市：请求商品列表（回复后打开黑市界面）
    /// </summary>
    public static object GetBlackMarketItemList(object[] args)
    {
        ProtoExpression.CheckArgCount("GetBlackMarketItemList", args, new string[0]);
        ViewBlackMarketLogic.GetBlackMarketItemList();
        return 0;
    }

    /// <summary>
    /// 黑市：用金币购买选中的商品（ViewBlackMarketLogic.selectedBlackMarketItem）
    /// </summary>
    public static object BuyBlackMarketItem(object[] args)
    {
        ProtoExpression.CheckArgCount("BuyBlackMarketItem", args, new string[0]);
        // With no item selected the purchase is skipped silently, and 0 is still returned.
        if (ViewBlackMarketLogic.selectedBlackMarketItem != null)
        {
            ViewBlackMarketLogic.BuyBlackMarketItem(ViewBlackMarketLogic.selectedBlackMarketItem.blackMarketId);
        }
        return 0;
    }

    /// <summary>
    /// 黑市：用金币刷新商品
    /// </summary>
    public static object RefreashBlackMarketItem(object[] args)
    {
        ProtoExpression.CheckArgCount("RefreashBlackMarketItem", args, new string[0]);
        ViewBlackMarketLogic.RefreashBlackMarketItem();
        return 0;
    }
    #endregion
}
