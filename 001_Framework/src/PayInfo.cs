/*
 * Holds one recharge request together with the callback that receives whether the payment
 * succeeded.
 */
using System;

/// <summary>
/// 一次充值：商城格子（bannerID）、商品（productID）和支付结束的回调
/// </summary>
public class PayInfo
{
    public string bannerID;
    public string productID;
    public Action<bool> onComplete;

    public void InvokeCallBack(bool isSuccess)
    {
        // Without a callback, the result is simply dropped.
        if (onComplete != null)
        {
            onComplete(isSuccess);
        }
    }
}
