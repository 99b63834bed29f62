/*
 * Shows two month-card offers side by side from a Banner's first two ShopChargeInfo entries. Entry
 * 0 fills the left side using the "small" fields of ANetModulesDataAtlas.monthCardInfo, and entry
 * 1 fills the right side using the "big" fields. Bind stores the keyed buttons and texts first.
 * Setup then wires the buy, check and get buttons, writes the days-left or purchase-info text and
 * the price, and calls SetRewards for each side. SetRewards finds its reward slots by key name
 * through GetDataBind. Both purchase routes, the buy button and the detail dialog's get button,
 * end in ListViewForChargesShop.BuyShopEntry.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     充值框体
///     【一行横框式】
///     Time 保留以备将来使用
/// </summary>
public class ChargeShopBannerMC : UIViewDataBind
{
    private Button buyBtn1;
    private Button checkBtn1;
    private Button getBtn1;
    private Button buyBtn2;
    private Button checkBtn2;
    private Button getBtn2;

    private Text leftCount;
    private Text rightCount;

    private Text leftPrice;
    private Text rightPrice;

    private GameObject panelSale1;
    private Text multiplePercent1;

    private GameObject panelSale2;
    private Text multiplePercent2;


    private MyImage leftImage;
    private MyImage rightImage;


    public void Setup(Banner banner)
    {
        // At least two entries are required; chargeInfos[1] throws otherwise.
        var chargeInfos = banner.shopChargeInfos;

        buyBtn1.onClick.AddListener(() => { ListViewForChargesShop.BuyShopEntry(banner, chargeInfos[0]); });
        // The left claim button is enabled only when smallCanReceive equals exactly 1. The claim
        // sends 1, while the right side sends 0.
        if (ANetModulesDataAtlas.monthCardInfo.smallCanReceive == 1)
        {
            ZaldeVexTools.MakeButtonNormal(getBtn1);
            getBtn1.onClick.AddListener(() =>
                                        {
                                            ViewMonthCardInfoLogic.ReceiveMonthCardReward(1); //领取
                                        });
        }
        else
        {
            // A greyed button gets no new listener in this call.
            ZaldeVexTools.MakeButtonGrey(getBtn1);
        }
        checkBtn1.gameObject.SetActive(true);
        // Check listeners are cleared before adding, so repeated Setup calls leave a single
        // handler. The buy and get buttons are not cleared.
        checkBtn1.onClick.RemoveAllListeners();
        checkBtn1.onClick.AddListener(() =>
                                      {
                                          var viewGiftBoard = ADataAtlasManager.GetDataWithTypeById<View>("giftView2");
                                          // This static field is shared by all callers and is set
                                          // before the dialog opens, so it holds the offer whose
                                          // check button was pressed last.
                                          ViewTreasureBoxDetailLogic.ShopChargeInfo = chargeInfos[0];
                                          var d = AUIManager.OpenDialog(viewGiftBoard.path + viewGiftBoard.uID, null,
                                              d1 =>
                                              {
                                              });
                                          // OpenDialog's return value is used at once, and it must
                                          // carry a ViewTreasureBoxDetailLogic component. Its get
                                          // button is wired to buy the same offer. The completion
                                          // callback passed above does nothing.
                                          var g = d.GetComponent<ViewTreasureBoxDetailLogic>();
                                          g.btnGet.onClick.AddListener(() =>
                                                                       {
                                                                           ListViewForChargesShop
                                                                               .BuyShopEntry(
                                                                                   banner, chargeInfos[0]); //进入购买方式
                                                                       });
                                      });
        // While days remain, the text shows the remaining days. Otherwise it shows the
        // MCard_btnbuyinfo string with smallGold and the literal "30" as arguments.
        if (ANetModulesDataAtlas.monthCardInfo.smallDays > 0)
        {
            //剩余天数
            leftCount.text = ZaldeVexTools.GetStringContentFormat("monthcardtimesurplus",
                ANetModulesDataAtlas.monthCardInfo.smallDays.ToString());
        }
        else
        {
            leftCount.text = ZaldeVexTools.GetStringContentFormat("MCard_btnbuyinfo",
                ANetModulesDataAtlas.monthCardInfo.smallGold.ToString(), "30");
        }
        leftPrice.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfos[0].chargePrice);

        // The right buy button uses entry 1, the mirror of the left side.
        buyBtn2.onClick.AddListener(() => { ListViewForChargesShop.BuyShopEntry(banner, chargeInfos[1]); });

        if (ANetModulesDataAtlas.monthCardInfo.bigCanReceive == 1)
        {
            ZaldeVexTools.MakeButtonNormal(getBtn2);
            getBtn2.onClick.AddListener(() =>
                                        {
                                            // The right (big) card claims with 0, the reverse of
                                            // the chargeInfos index order.
                                            ViewMonthCardInfoLogic.ReceiveMonthCardReward(0); //领取
                                        });
        }
        else
        {
            ZaldeVexTools.MakeButtonGrey(getBtn2);
        }
        checkBtn2.gameObject.SetActive(true);
        checkBtn2.onClick.RemoveAllListeners();
        checkBtn2.onClick.AddListener(() =>
                                      {
                                          var viewGiftBoard = ADataAtlasManager.GetDataWithTypeById<View>("giftView2");
                                          ViewTreasureBoxDetailLogic.ShopChargeInfo = chargeInfos[1];
                                          var d = AUIManager.OpenDialog(viewGiftBoard.path + viewGiftBoard.uID, null,
                                              d1 =>
                                              {
                                              });
                                          var g = d.GetComponent<ViewTreasureBoxDetailLogic>();
                                          g.btnGet.onClick.AddListener(() =>
                                                                       {
                                                                           ListViewForChargesShop
                                                                               .BuyShopEntry(
                                                                                   banner, chargeInfos[1]); //进入购买方式
                                                                       });
                                      });
        if (ANetModulesDataAtlas.monthCardInfo.bigDays > 0)
        {
            //剩余天数
            rightCount.text = ZaldeVexTools.GetStringContentFormat("monthcardtimesurplus",
                ANetModulesDataAtlas.monthCardInfo.bigDays.ToString());
        }
        else
        {
            rightCount.text = ZaldeVexTools.GetStringContentFormat("MCard_btnbuyinfo",
                ANetModulesDataAtlas.monthCardInfo.bigGold.ToString(), "30");
        }
        rightPrice.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfos[1].chargePrice);

        // Left slots use the plain key names and right slots add the suffix "b", for example
        // "itemicon2" and "itemicon2b".
        SetRewards(chargeInfos[0]);
        SetRewards(chargeInfos[1], "b");

        RenderVisibleUtils.AddRenderVisible(gameObject);
    }

    /// <summary>
    /// Only fixed controls are bound here. Reward slot parts (itembg, itemicon, itemnum,
    /// face_value) are fetched by name in SetRewards.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "leftimage":
                leftImage = dataBind.GetComponent<MyImage>();
                break;
            case "rightimage":
                rightImage = dataBind.GetComponent<MyImage>();
                break;
            case "btn_buy_1":
                buyBtn1 = dataBind.GetComponent<Button>();
                break;
            case "btn_buy_2":
                buyBtn2 = dataBind.GetComponent<Button>();
                break;
            case "btn_check1":
                checkBtn1 = dataBind.GetComponent<Button>();
                break;
            case "btn_check2":
                checkBtn2 = dataBind.GetComponent<Button>();
                break;
            case "time_get_1":
                leftCount = dataBind.GetComponent<Text>();
                break;
            case "time_get_2":
                rightCount = dataBind.GetComponent<Text>();
                break;
            case "btn_get1":
                getBtn1 = dataBind.GetComponent<Button>();
                break;
            case "btn_get2":
                getBtn2 = dataBind.GetComponent<Button>();
                break;
            case "text_prizenum1":
                leftPrice = dataBind.GetComponent<Text>();
                break;
            case "text_prizenum2":
                rightPrice = dataBind.GetComponent<Text>();
                break;

            case "pannel_sale1":
                panelSale1 = dataBind.gameObject;
                break;
            case "num_multiple1":
                multiplePercent1 = dataBind.GetComponent<Text>();
                break;
            case "pannel_sale2":
                panelSale2 = dataBind.gameObject;
                break;
            case "num_multiple2":
                multiplePercent2 = dataBind.GetComponent<Text>();
                break;
        }

        yield break;
    }


    /// <summary>
    /// Fills up to four reward slots from chargeData entries of the form "item:id:count". Only
    /// "item" entries whose id resolves to an Item take a slot; other entries are skipped and use
    /// no slot. For example, "item:A:3,goldcoin:100,item:B:1" fills slot 1 with A and count "3" and
    /// slot 2 with B, then hides itembg3 and itembg4.
    /// </summary>
    private void SetRewards(ShopChargeInfo shopChargeInfo, string extraStr = "")
    {
        //解析充值所得内容
        var chargePrizes = shopChargeInfo.chargeData.Split(',');
        var effectIndex = 0;
        // The loop stops once four slots are filled, even if more items remain.
        for (var i = 0; i < chargePrizes.Length && effectIndex < 4; i++)
        {
            var chargePrizeItem = chargePrizes[i];
            var chargePrize = chargePrizeItem.Split(':');

            if (chargePrize[0] == "item")
            {
                var itemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(chargePrize[1]);
                if (itemInfo != null)
                {
                    // Pre-increment numbers the slots from 1, matching key names such as
                    // "itembg1".
                    var index = ++effectIndex;
                    // The quality background is looked up by itemLevel as a string; if no
                    // Itemquality matches, the null result throws on .bottom.
                    var path = ADataAtlasManager.GetDataWithTypeById<Itemquality>(itemInfo.itemLevel.ToString()).bottom;
                    ZaldeVexTools.SetImageSprite(GetDataBind("itembg" + index + extraStr).GetComponent<MyImage>(), path);
                    ZaldeVexTools.SetImageSprite(GetDataBind("itemicon" + index + extraStr).GetComponent<MyImage>(),
                        itemInfo.iconId);
                    // The count is the third field shown as raw text, and a missing third field
                    // throws.
                    GetDataBind("itemnum" + index + extraStr).GetComponent<Text>().text = chargePrize[2];
                    ZaldeVexTools.SetFaceValue(itemInfo, GetDataBind("face_value" + index + extraStr).GetComponent<Text>(),
                        null);
                }
            }
        }
        // Only each leftover slot's itembg object is deactivated. Filled slots are never
        // reactivated here, so a slot hidden by an earlier call stays hidden.
        while (effectIndex < 4)
        {
            var index = ++effectIndex;
            GetDataBind("itembg" + index + extraStr).gameObject.SetActive(false);
        }
    }


    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
    }
}
