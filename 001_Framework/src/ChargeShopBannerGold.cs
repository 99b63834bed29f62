/*
 * Fills a one-offer gold recharge banner from the first ShopChargeInfo of a Banner. Bind runs
 * first and stores the component for each DataBind key in a field. Setup then reads those fields,
 * so every key it uses must already have been bound, or a null field throws. Setup sets the icon
 * and price, reads base and bonus gold from chargeData, wires the buy button to
 * ListViewForChargesShop.BuyShopEntry, and uses the "state" parameter to hide the slogan tag or
 * fill its text.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     充值框体
///     【一行横框式】
///     Time 保留以备将来使用
/// </summary>
public class ChargeShopBannerGold : UIViewDataBind
{
    private MyImage icon;
    private Text chargeName;
    private Text text_tag_give;
    private Text price;
    private Text gold;
    private Text extraGold;
    private Button buyBtn;
    private GameObject panelFirstOrder;
    private GameObject panelHot;
    private GameObject panelSaleWell;
    private GameObject panelSlogan;

    public void Setup(Banner banner)
    {
        // Only the first offer is used; an empty shopChargeInfos list throws here.
        var chargeInfo = banner.shopChargeInfos[0];
        //初始化充值所得内容
        var item = ADataAtlasManager.GetDataWithTypeById<Iconlist>(banner.bannerImage);
        if (item != null)
        {
            ZaldeVexTools.SetImageSprite(icon, item);
        }

        price.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfo.chargePrice);

        //解析充值所得内容
        var chargePrizes = chargeInfo.chargeData.Split(',');
        for (var i = 0; i < chargePrizes.Length; i++)
        {
            var chargePrizeItem = chargePrizes[i];
            var chargePrize = chargePrizeItem.Split(':');

            if (chargePrize[0] == "goldcoin")
            {
                var count = int.Parse(chargePrize[1]);
                gold.text = string.Format("{0:N0}", count);
            }
            if (chargePrize[0] == "additongoldcoin")
            {
                var count = int.Parse(chargePrize[1]);
                extraGold.text = "+" + string.Format("{0:N0}", count);
            }
        }
        // The listener is added without clearing earlier ones, so each Setup call on the same
        // instance adds one more purchase handler.
        buyBtn.onClick.AddListener(() => { ListViewForChargesShop.BuyShopEntry(banner, chargeInfo); });
        // The indexer throws if there is no "state" key. Contains is a substring test, so any "0"
        // in the value (for example "10") hides the slogan panel. Otherwise a "1" fills the slogan
        // text, which is null when there is no "slogan" key. The panel itself is not activated
        // here.
        var sign = chargeInfo.paramMapper["state"];
        if (sign.Contains("0"))
        {
            panelSlogan.SetActive(false);
        }
        else
        {
            if (sign.Contains("1"))
            {
                string slogan;
                chargeInfo.paramMapper.TryGetValue("slogan", out slogan);
                text_tag_give.text = slogan;
            }
        }
        RenderVisibleUtils.AddRenderVisible(gameObject);
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "gold_name":
                chargeName = dataBind.GetComponent<Text>();
                break;
            case "text_tag_give":
                text_tag_give = dataBind.GetComponent<Text>();
                break;
            case "text_price":
                price = dataBind.GetComponent<Text>();
                break;
            case "btn_buy":
                buyBtn = dataBind.GetComponent<Button>();
                break;
            case "panel_tag_give":
                panelSlogan = dataBind.gameObject;
                break;
            case "itemicon1":
                icon = dataBind.GetComponent<MyImage>();
                break;
            case "panel_first":
                panelFirstOrder = dataBind.gameObject;
                break;
            case "panel_hot":
                panelHot = dataBind.gameObject;
                break;
            case "panel_sellwell":
                panelSaleWell = dataBind.gameObject;
                break;
            // This is the only key whose bind also changes visibility: it forces the base gold
            // text active.
            case "text_goldnum1": //金币
                dataBind.gameObject.SetActive(true);
                gold = dataBind.GetComponent<Text>();
                break;
            case "text_goldnum_add": //额外金币
                extraGold = dataBind.GetComponent<Text>();
                break;
        }

        // Bind finishes at once; the enumerator yields no values.
        yield break;
    }

    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
    }
}
