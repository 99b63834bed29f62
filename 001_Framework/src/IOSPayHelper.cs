using UnityEngine;

/// <summary>
/// iOS 充值：通过 Unity IAP 向 App Store 下单（支付结果由 Unity IAP 回调，收据交给服务器验证）
/// </summary>
public class IOSPayHelper : PayHelper
{
    protected override void _InnerPay(PayInfo payInfo)
    {
        m_Controller.InitiatePurchase(payInfo.productID);
    }

}
