/*
 * Fills the title and price texts from the static ShopChargeInfo, which the opener must set before
 * binding. While ShopChargeInfo is null, no text is written. btnGet is only exposed here; no
 * listener is attached to it in this class.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

/// <summary>
/// 礼包详情：显示一个充值商品（ShopChargeInfo）的名称和价格；领取/购买按钮由打开它的商城格子接上
/// </summary>
public class ViewTreasureBoxDetailLogic : UIViewDataBind
{
    public static ShopChargeInfo ShopChargeInfo;

    [UIBind("btn_get")]
    public Button btnGet;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        if (ShopChargeInfo == null)
        {
            yield break;
        }
        switch (dataBind.key)
        {
            case "title":
                dataBind.Text.text = ShopChargeInfo.chargeName;
                break;
            case "price":
                dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("price_shop", ShopChargeInfo.chargePrice);
                break;
        }
        yield break;
    }
}
