/*
 * Fills a compact one-offer banner from the first ShopChargeInfo of a Banner. Its fields get their
 * components from UIBind attributes rather than a Bind override, and IsBindOverrited returns
 * false. Setup writes the name, slogan, price and raw gold count, wires the buy button to
 * BuyShopEntry, and shows or hides the first-order, hot, sells-well and slogan panels from
 * isFirstDouble and the "state" string.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     充值框体-------------超级省钱报
///     【一行横框式】
///     Time 保留以备将来使用
/// </summary>
public class ChargeShopBannerThin : UIViewDataBind
{
    [UIBind("gold_name")] private Text chargeName;

    [UIBind("text_tag_give")] private Text text_tag_give;

    [UIBind("text_price")] private Text price;

    [UIBind("gold_num")] private Text gold;

    [UIBind("btn_buy")] private Button buyBtn;

    [UIBind("panel_first")] private GameObject panelFirstOrder;

    [UIBind("panel_hot")] private GameObject panelHot;

    [UIBind("panel_sellwell")] private GameObject panelSaleWell;

    [UIBind("panel_tag_give")] private GameObject panelSlogan;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }


    public void Setup(Banner banner)
    {
        var chargeInfo = banner.shopChargeInfos[0];

        chargeName.text = chargeInfo.chargeName;

        string slogan;
        // If there is no "slogan" key, slogan stays null and the tag text is set to null.
        chargeInfo.paramMapper.TryGetValue("slogan", out slogan);
        text_tag_give.text = slogan;

        price.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfo.chargePrice);

        var chargePrizes = chargeInfo.chargeData.Split(',');
        for (var i = 0; i < chargePrizes.Length; i++)
        {
            var chargePrizeItem = chargePrizes[i];
            var chargePrize = chargePrizeItem.Split(':');

            if (chargePrize[0] == "goldcoin")
            {
                // The gold count is copied as raw text with no number formatting; the last
                // "goldcoin" entry wins.
                gold.text = chargePrize[1];
            }
        }
        buyBtn.onClick.AddListener(() => { ListViewForChargesShop.BuyShopEntry(banner, chargeInfo); });
        // The indexer throws if chargeInfo has no "state" key.
        var sign = chargeInfo.paramMapper["state"];
        if (chargeInfo.isFirstDouble)
        {
            panelFirstOrder.SetActive(true);
        }
        else
        {
            panelFirstOrder.SetActive(false);
        }
        // These are substring tests: any "0" hides hot and sells-well. Otherwise "3", "4" and "5"
        // each turn on their own panel, so "35" shows hot and slogan. No branch turns a panel off,
        // so panels keep their earlier state.
        if (sign.Contains("0"))
        {
            panelHot.SetActive(false);
            panelSaleWell.SetActive(false);
        }
        else
        {
            if (sign.Contains("3"))
            {
                panelHot.SetActive(true);
            }
            if (sign.Contains("4"))
            {
                panelSaleWell.SetActive(true);
            }
            if (sign.Contains("5"))
            {
                panelSlogan.SetActive(true);
            }
        }
        RenderVisibleUtils.AddRenderVisible(gameObject);
    }

    public override void StartEnd()
    {
        // Activates the gold text when StartEnd runs.
        gold.SetActive(true);
    }


    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
    }
}
