/*
 * Runs the black market dialog and its network exchange. The static send methods write the black
 * market protocol id and an operation byte: 0 to list, 1 to buy and 2 to refresh. The logic-thread
 * handler stores the result byte and, on success, the operation byte, then parses the reply into
 * the shared `ANetModulesDataAtlas.blackMarketInfo`. The do-event phase then reads those stored
 * bytes and opens the dialog or rebuilds the open one. `StartBegin` resolves the super-discount
 * goods and `StartEnd` fills the banner from them. `Bind` wires up the list, the refresh price and
 * the countdown, and `instance` tracks the live view for the static code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ViewBlackMarketLogic : UIViewDataBind
{
    public const int MARKET_UI_SHOW_LIST = 0;
    public const int MARKET_UI_SHOW_BUY = 1;
    public const int MARKET_UI_SHOW_REFRESH = 2;

    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn; the static refresh path reaches the open
    /// view through it.
    /// </summary>
    public static ViewBlackMarketLogic instance;

    public static BlackMarketInnerInfo selectedBlackMarketItem;

    #region 轮播数据
    /// <summary>
    /// Resolved from the super-discount entry in StartBegin and read back in StartEnd. Which of
    /// these are filled depends on goodsType.
    /// </summary>
    Item superDiscountItem;
    Banner superDiscountShopBanner;
    ShopChargeInfo superDiscountChargeInfo;
    Blackshop superDiscountBlackShop;
    #endregion

    /// <summary>
    /// Countdown label taken from the "number_time" bind; SetTimer writes to it only when it is
    /// set.
    /// </summary>
    UnityEngine.UI.Text timeCD;
    /// <summary>
    /// The shared "MARKET_REFRESH" timer, taken from TimerManager rather than owned by this view.
    /// </summary>
    Timer timer;

    BlackMarketInnerInfo superDiscountNetInfo;

    ViewBlackMarketAdapter viewBlackMarketAdapter;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        // Reads the last parsed reply, so ReadBlackMarketInfo must have run before the view
        // starts.
        superDiscountNetInfo = ANetModulesDataAtlas.blackMarketInfo.superDiscount;

        // Cleared so that a rebuild after a "money" entry turns into another type keeps no stale
        // banner or charge info.
        superDiscountShopBanner = null;
        superDiscountChargeInfo = null;

        if (superDiscountNetInfo.goodsType == "item")
        {
            superDiscountItem = ADataAtlasManager.GetDataWithTypeById<Item>(superDiscountNetInfo.goodsId);
        }
        else if (superDiscountNetInfo.goodsType == "money")
        {
            superDiscountShopBanner = ListViewForChargesShop.GetBanner(superDiscountNetInfo.goodsId, superDiscountNetInfo.goodsData);

            if (superDiscountShopBanner != null)
            {
                // Picks the charge whose product id equals goodsData. The loop has no break, so if
                // several match, the last one wins.
                for (int i = 0; i < superDiscountShopBanner.shopChargeInfos.Count; i++)
                {
                    ShopChargeInfo chargeInfo = superDiscountShopBanner.shopChargeInfos[i];

                    if (chargeInfo.chargeProductId == superDiscountNetInfo.goodsData)
                    {
                        superDiscountChargeInfo = chargeInfo;
                    }
                }

            }
        }

        superDiscountBlackShop = ADataAtlasManager.GetDataWithTypeById<Blackshop>(ANetModulesDataAtlas.blackMarketInfo.superDiscount.blackMarketId);
    }

    public override void StartEnd()
    {
        // A missing goods record or a missing Blackshop config is only logged; the branches below
        // still check each one for null before using it.
        if ((superDiscountItem == null && superDiscountChargeInfo == null) || superDiscountBlackShop == null)
        {
            ADebug.LogError("超值商品数据不对！！！！！");
        }

        if (superDiscountNetInfo.goodsType == "item" && superDiscountItem != null)
        {
            ZaldeVexTools.SetFaceValue(superDiscountItem, GetDataBind("face_value").Text);
            GetDataBind("item_name").Text.text = ZaldeVexTools.GetStringContentFormat(superDiscountItem.itemName);
            ZaldeVexTools.SetImageSprite(GetDataBind("prop_icon").MyImage, superDiscountItem.iconId);

            // The quality table is keyed by the item level as a string, and its `bottom` field
            // names the background sprite.
            string bottomSpriteName = ADataAtlasManager.GetDataWithTypeById<Itemquality>(superDiscountItem.itemLevel.ToString()).bottom;

            ZaldeVexTools.SetImageSprite(GetDataBind("prop_iconbg").MyImage, bottomSpriteName);

            GetDataBind("prop_iconbg").GetComponent<Button>().onClick.AddListener(ShowItemDetail);
        }
        else if (superDiscountNetInfo.goodsType == "money" && superDiscountChargeInfo != null && superDiscountShopBanner != null)
        {
            // Charge goods have no face value, so that widget is hidden and the charge name is
            // shown instead.
            GetDataBind("face_value").gameObject.SetActive(false);

            GetDataBind("item_name").Text.text = superDiscountChargeInfo.chargeName;


            Resourcestype resourcestype = ADataAtlasManager.GetDataWithTypeById<Resourcestype>("money");

            if (resourcestype != null)
            {
                ZaldeVexTools.SetImageSprite(GetDataBind("panel_advert").MyImage, resourcestype.iconId);
            }

            ZaldeVexTools.SetImageSprite(GetDataBind("prop_icon").MyImage, "facebookxiangzi");

            ZaldeVexTools.SetImageSprite(GetDataBind("prop_iconbg").MyImage, "goldQualityBG");

            GetDataBind("prop_iconbg").GetComponent<Button>().onClick.AddListener(ShowRechargeDetail);
        }
        else if (superDiscountNetInfo.goodsType == "Resources")
        {
            GetDataBind("face_value").gameObject.SetActive(false);
        }


        // Shows the current price as the raw value from the server.
        GetDataBind("prize_now").Text.text = ANetModulesDataAtlas.blackMarketInfo.superDiscount.costValue.ToString();

        if (superDiscountBlackShop != null)
        {
            // Rebuilds the pre-discount price as cost × 10 / discount, so the discount is in
            // tenths. For example, a cost of "80" with a discount of 8 gives 80 × 10 / 8 = 100.
            float oldPrice = float.Parse(ANetModulesDataAtlas.blackMarketInfo.superDiscount.costValue) * 10f / superDiscountBlackShop.discount;
            GetDataBind("prize_old").Text.text = oldPrice.ToString();

        }


    }

    /// <summary>
    /// Each resource button queues an action for module start that picks the tab of the resource
    /// props view: 0 food, 1 metal, 2 oil, 3 alloy.
    /// </summary>
    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
    {
        switch (dataBind.key)
        {
            case "btn_addfood":
                {
                    actionInModuleBegin += () =>
                    {
                        ViewResPropsMainLogic.toggleIndex = 0;
                    };
                    break;
                }
            case "btn_addmetal":
                {
                    actionInModuleBegin += () =>
                    {
                        ViewResPropsMainLogic.toggleIndex = 1;
                    };
                    break;
                }
            case "btn_addoil":
                {
                    actionInModuleBegin += () =>
                    {
                        ViewResPropsMainLogic.toggleIndex = 2;
                    };
                    break;
                }
            case "btn_addalloy"://合金
                {
                    actionInModuleBegin += () =>
                    {
                        ViewResPropsMainLogic.toggleIndex = 3;
                    };
                    break;
                }

            case "btn_prop_detail"://超值礼包道具详情
                {

                    break;

                }

            default:
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {

        switch (dataBind.key)
        {
            case "prize_exchange":
                {
                    // Shows the refresh cost. When it is more than the player's money, the text is
                    // recoloured and its Shadow is removed.
                    UnityEngine.UI.Text txt = dataBind.GetComponent<UnityEngine.UI.Text>();
                    int price = ANetModulesDataAtlas.blackMarketInfo.refreashCost;
                    txt.text = price.ToString();
                    if (price > ANetModulesDataAtlas.userInfo.money)
                    {
                        txt.color = new Color(1f, float.NaN, 0);
                        UnityEngine.Object.Destroy(txt.GetComponent<UnityEngine.UI.Shadow>());
                    }
                    break;
                }
            case "store_list":
                {
                    Framework.ListView listView = dataBind.GetComponentInChildren<Framework.ListView>();

                    // Removes any adapter left from an earlier bind before adding a new one, so
                    // the ListView never ends up with two.
                    ViewBlackMarketAdapter ad = listView.gameObject.GetComponent<ViewBlackMarketAdapter>();

                    if (ad != null)
                    {
                        GameObject.Destroy(ad);
                    }

                    viewBlackMarketAdapter = listView.gameObject.AddComponent<ViewBlackMarketAdapter>();

                    listView.Adapter = viewBlackMarketAdapter;

                    break;
                }
            case "number_time":
                {
                    timeCD = dataBind.GetComponent<UnityEngine.UI.Text>();

                    // Indexes the mapper directly, so the timer must already exist;
                    // ReadBlackMarketInfo registers it through SetNoBuildingTimer.
                    timer = TimerManager.timerMapper["MARKET_REFRESH"];
                    //自己的东西 不是statimer 要自己处理事件
                    timer.doEveryFrame += SetTimer;
                    // The completion handler is replaced rather than added to, so only one cruise
                    // call fires however often this binds.
                    timer.doTimerDone = null;
                    timer.doTimerDone = () =>
                    {
                        //巡航
                        KirovDealerBehavior.instance.KirovCruise();

                    };
                    break;
                }
        }


        yield break;
    }

    void ShowItemDetail()
    {

        // The item is passed through a static field before the dialog opens, so it is already in
        // place when the dialog starts. databaseId is set to -1.
        ViewItemMoreInfoLogic.gameItemInfo = new GameItem() { id = superDiscountNetInfo.goodsId, count = superDiscountNetInfo.count, databaseId = -1 };

        View viewData = ADataAtlasManager.GetDataWithTypeById<View>("itemMoreInfo");

        Dialog diaglog = AUIManager.OpenDialog(viewData.path + viewData.uID);
    }

    void ShowRechargeDetail()
    {
        // As in ShowItemDetail, the charge info goes into a static field before the dialog opens.
        ViewTreasureBoxDetailLogic.ShopChargeInfo = superDiscountChargeInfo;

        View viewData = ADataAtlasManager.GetDataWithTypeById<View>("giftView_SpecialSurprise");

        Dialog diaglog = AUIManager.OpenDialog(viewData.path + viewData.uID);
    }

    /// <summary>
    /// Every 5 seconds hides one transform and shows all the others, moving the hidden one along
    /// the list. With 3 entries it hides 0, then 1, then 2, then 0 again. The list is checked on
    /// every pass, and the coroutine ends once the list is empty.
    /// </summary>
    public IEnumerator PlayFlashAnimator(List<Transform> flashAnimator, float gap)
    {
        for (int i = 0; true; i++)
        {
            if (flashAnimator.Count == 0) yield break;
            if (i >= flashAnimator.Count) { i = 0; }
            for (int j = 0; j < flashAnimator.Count; j++)
            {
                if (j != i)
                {
                    flashAnimator[j].gameObject.SetActive(true);
                }
                else
                {
                    flashAnimator[j].gameObject.SetActive(false);
                }
            }


            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// 计时
    /// </summary>
    /// <param name='elapsedSeconds'>
    /// Elapsed seconds.
    /// </param>
    /// <param name='totalSeconds'>
    /// Total seconds.
    /// </param>
    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        if (timeCD != null)
        {
            // Shows the remaining time, truncated to whole seconds. For example, 3600 − 1234.7 =
            // 2365.3 becomes 2365.
            timeCD.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
        }
    }

    public override void Destroy()
    {
        // Unsubscribes from the shared timer, otherwise it would keep calling SetTimer on a closed
        // view. The key check keeps this from throwing when the timer is gone.
        if (TimerManager.timerMapper.ContainsKey("MARKET_REFRESH"))
        {
            //自己的东西 不是statimer 要自己处理事件
            TimerManager.timerMapper["MARKET_REFRESH"].doEveryFrame -= SetTimer;

        }

        // A refresh sets isNeedCruise, so closing the dialog after a refresh starts the cruise
        // once and then clears the flag.
        if (isNeedCruise && KirovDealerBehavior.instance != null)
        {
            KirovDealerBehavior.instance.KirovCruise();
            isNeedCruise = false;
        }

    }

    public static void RefreashDialog()
    {
        if (AUIManager.IsDialogOpen("blackMarketView"))
        {
            // Drops the handler Bind added before the view is rebuilt, so binding "number_time"
            // again leaves only one per-frame call.
            TimerManager.timerMapper["MARKET_REFRESH"].doEveryFrame -= instance.SetTimer;
            instance.StartBegin();
            instance.RefreshDataBind();
        }
    }

    #region 网络通信

    public static void GetBlackMarketItemList()
    {
        // Request layout: an int32 protocol id, then a byte for the operation (0 = list).
        ANetManager.SocketGameSend(writer =>
      {
          writer.WriteInt32((int)EProtocolConst.PROTOCOL_CONST_NET_GAME_BLACK_MARKET);
          writer.WriteByte((byte)0);
      }
      , () =>
      {
          ADebug.Log("GetBlackMarketItemList request has benn send");
      });
    }

    public static void BuyBlackMarketItem(string blackMarketId)
    {
        ANetManager.SocketGameSend(writer =>
      {
          writer.WriteInt32((int)EProtocolConst.PROTOCOL_CONST_NET_GAME_BLACK_MARKET);
          writer.WriteByte((byte)1);
          // A buy request also carries the black market id of the chosen entry.
          writer.WriteString16(blackMarketId);

      }
     , () =>
     {
         ADebug.Log("BuyBlackMarketItem request has benn send");
     });
    }

    public static void RefreashBlackMarketItem()
    {
        ANetManager.SocketGameSend(writer =>
      {
          writer.WriteInt32((int)EProtocolConst.PROTOCOL_CONST_NET_GAME_BLACK_MARKET);
          writer.WriteByte((byte)2);
      }
     , () =>
     {
         ADebug.Log("RefreashBlackMarketItem request has benn send");
     });
    }

#region DoEvent
    /// <summary>
    /// Written by the logic-thread handler and read later by the do-event phase; these fields are
    /// how the two phases pass data.
    /// </summary>
    static byte blackMarketOperateResult;
    static int blackMarketOperateType;

    [NetAttribute(0, (int)EGameMessageDispatchType.DISPATCH_NET_MESSAGE_SYSTERM_LOGIC_THREAD, (int)EProtocolConst.PROTOCOL_CONST_NET_GAME_BLACK_MARKET)]
    public static void BlackMarketOperateHandler(NetStream reader)
    {
        ADebug.Log("BlackMarketOperateHandler");

        blackMarketOperateResult = reader.ReadByte();
        // On failure the operation byte and body are not read, and the do-event switch then does
        // nothing.
        if (blackMarketOperateResult == (byte)EProtocolConst.PROTOCOL_CONST_NET_SUCCESS)
        {
            blackMarketOperateType = reader.ReadByte();

            ReadBlackMarketInfo(reader);
        }

    }

    [NetAttribute(0, (int)EGameMessageDispatchType.DISPATCH_NET_MESSAGE_DOEVENT_PHASE, (int)EProtocolConst.PROTOCOL_CONST_NET_GAME_BLACK_MARKET)]
    public static void BlackMarketOperateHandlerDoEvent()
    {

        switch (blackMarketOperateResult)
        {
            case (byte)EProtocolConst.PROTOCOL_CONST_NET_SUCCESS:
                switch (blackMarketOperateType)
                {
                    case (byte)0://请求
                        // For a list reply, the dialog is opened in its "default" state if no view
                        // exists; otherwise the open one is rebuilt in place.
                        if (instance == null)
                        {
                            View viewData = ADataAtlasManager.GetDataWithTypeById<View>("blackMarketView");
                            Dialog diaglog = AUIManager.OpenDialog(viewData.path + viewData.uID);

                            diaglog.SetDialogState("default");

                        }
                        else
                        {
                            RefreashDialog();

                        }

                        break;
                    case (byte)1://购买
                        RefreashDialog();
                        break;
                    case (byte)2://刷新
                        RefreashDialog();
                        isNeedCruise = true;
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }
#endregion

#region 解析
    /// <summary>
    /// Set after a successful refresh and consumed in Destroy.
    /// </summary>
    static bool isNeedCruise = false;
    public static void ReadBlackMarketInfo(NetStream reader)
    {
        // Reply order: the super-discount entry, the int32 refresh cost, the refresh timer, then
        // an int32 count followed by that many entries.
        ANetModulesDataAtlas.blackMarketInfo.superDiscount.ReadFromNet(reader);

        ANetModulesDataAtlas.blackMarketInfo.refreashCost = reader.ReadInt32();

        ANetModulesDataAtlas.blackMarketInfo.timer.ReadFromNet(reader);
        TimerManager.SetNoBuildingTimer(ANetModulesDataAtlas.blackMarketInfo.timer, "");

        int count = reader.ReadInt32();

        // The list is cleared first so that replies replace it rather than add to it. A count of 0
        // leaves it empty.
        ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList.Clear();
        for (int i = 0; i < count; i++)
        {
            BlackMarketInnerInfo innerInfo = new BlackMarketInnerInfo();
            innerInfo.ReadFromNet(reader);
            ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList.Add(innerInfo);
        }
    }

    #endregion

    #endregion

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
