/*
 * Wraps the recharge shop. It forwards the instance, the image address and banner jumps to
 * ViewRechargeShopLogicNew, looks up banners in ANetModulesDataAtlas.chargesShopData and starts
 * purchases through PayHelper. The SC_CHARGES_SHOP push runs in two phases: ReadChargesShop fills
 * the shop data and month card, then ChargesShopDoEvent initializes PayHelper. buyingPayInfo holds
 * the purchase in progress until its completion callback or ClearData resets it.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// 充值商城的列表入口：商城界面本身是 ViewRechargeShopLogicNew，这里给出它的实例、跳转、按 id 查找商城格子，以及购买
/// </summary>
public static class ListViewForChargesShop
{
    //  正在支付的商品
    private static PayInfo buyingPayInfo;

    public static ViewRechargeShopLogicNew instance
    {
        get { return ViewRechargeShopLogicNew.instance; }
    }

    /// <summary>
    /// 商城网络图片的地址
    /// </summary>
    public static string FinalUrl
    {
        get { return ViewRechargeShopLogicNew.ImageUrl; }
    }

    public static bool GotoBanner(string bannerId)
    {
        // Returns false without calling through when the shop dialog is not open.
        if (ViewRechargeShopLogicNew.instance == null)
        {
            return false;
        }
        return ViewRechargeShopLogicNew.GotoBanner(bannerId);
    }

    /// <summary>
    /// 按商城格子 id 查找；给了商品 id 时，格子须含有该商品（找不到同 id 的格子时按商品找）
    /// </summary>
    public static Banner GetBanner(string bannerId, string productId = null)
    {
        Banner byProduct = null;
        foreach (RowBlock rowBlock in ANetModulesDataAtlas.chargesShopData.rowBlockList)
        {
            foreach (Banner banner in rowBlock.bannerList)
            {
                // With no product id, hasProduct starts true, so any banner with the matching id
                // is returned. Otherwise the loop stops at the first charge info carrying that
                // product id.
                bool hasProduct = string.IsNullOrEmpty(productId);
                for (int i = 0; !hasProduct && i < banner.shopChargeInfos.Count; i++)
                {
                    hasProduct = banner.shopChargeInfos[i].chargeProductId == productId;
                }
                if (banner.bannerId == bannerId && hasProduct)
                {
                    return banner;
                }
                // The first banner in list order that holds the product becomes the fallback. It
                // is returned only if no banner has both the id and the product. With no product
                // id the fallback stays null.
                if (byProduct == null && hasProduct && !string.IsNullOrEmpty(productId))
                {
                    byProduct = banner;
                }
            }
        }
        return byProduct;
    }

    /// <summary>
    /// 购买商城格子里的一个商品（走平台支付），成功后刷新商城
    /// </summary>
    public static void BuyShopEntry(Banner banner, ShopChargeInfo chargeInfo)
    {
        if (banner == null || chargeInfo == null)
        {
            return;
        }
        PayInfo payInfo = new PayInfo();
        payInfo.bannerID = banner.bannerId;
        payInfo.productID = chargeInfo.chargeProductId;
        payInfo.onComplete = (bool isSuccess) =>
        {
            // Runs on success and on failure; the dialog refreshes only on success while the shop
            // is still open.
            buyingPayInfo = null;
            if (isSuccess && instance != null)
            {
                instance.RefreshDialog();
            }
        };
        buyingPayInfo = payInfo;
        PayHelper.Instance.Pay(payInfo);
    }

    //  推送：充值商城的数据和月卡（登录后服务器发来）
    public const int SC_CHARGES_SHOP = 10043;

    [Net(1, 0, SC_CHARGES_SHOP)]
    public static void ReadChargesShop(NetStream reader)
    {
        // The month card follows the shop data in the same message, so this read order must match
        // the stream.
        ANetModulesDataAtlas.chargesShopData.ReadFromNet(reader);
        ANetModulesDataAtlas.monthCardInfo.ReadFromNet(reader);
    }

    /// <summary>
    /// 商城的商品到了：初始化支付器（商品表 productlist）
    /// </summary>
    [Net(1, 1, SC_CHARGES_SHOP)]
    public static void ChargesShopDoEvent()
    {
        PayHelper.Instance.Initialize();
    }

    /// <summary>
    /// 关闭商城时丢掉未结束的购买
    /// </summary>
    public static void ClearData()
    {
        buyingPayInfo = null;
    }
}
