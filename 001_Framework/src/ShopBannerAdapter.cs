/*
 * Supplies a rotating banner list from activity ads or from shop charge banners. Initialize takes
 * the delay from the first advertise info, fills advertiseBanners from one source chosen by the
 * static inActivityView flag, then re-initializes the parent's ShopBannerLogic. FillItemData loads
 * each banner image and fills the shop or activity panels. It also attaches a click handler that
 * opens an activity's detail or the recharge shop. OnDisable empties the list, so the next
 * Initialize starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

public class ShopBannerAdapter : Framework.ListDataAdapter {

    public List<AdvertiseBanner> advertiseBanners = new List<AdvertiseBanner>();
    /// <summary>
    /// Static, and overwritten by every Initialize call.
    /// </summary>
    public static int delay;
    /// <summary>
    /// Nothing in this class sets it to true; Initialize reads it and resets it, so the next
    /// initialization falls back to shop ads.
    /// </summary>
    public static bool inActivityView;
    private string finalUrl;

    public override void Initialize()
    {
        finalUrl = ViewRechargeShopLogicNew.ImageUrl;

        // 计算轮播delay
        List<AdvertiseInfo> advertiseInfoList = ANetModulesDataAtlas.advertiseInfoList;
        // Only the first advertise info sets the delay; with none, 8 is used.
        if (advertiseInfoList.Count > 0)
        {
            delay = advertiseInfoList[0].delay;
        }
        else
        {
            delay = 8;
        }

        if (inActivityView)
        {
            GetActivityAds();
            inActivityView = false;
        } else
        {
            // The cache flag is on only while GetShopAds evaluates its banner conditions.
            ProtoExpression.IsUseCache = true;
            GetShopAds();
            ProtoExpression.IsUseCache = false;
        }

        // 每次设置帧数为0 防止间隔不相同
        ShopBannerLogic banner = transform.parent.GetComponent<ShopBannerLogic>();
        banner.Initialize();
	}
	
    public override void FillItemData(GameObject item, int cellindex) {
        var bannerMapper = item.GetComponent<AdsBannerMapper>();
        var bannerData = advertiseBanners[cellindex];

        var icon = item.GetComponent<MyImage>();
        var spinnerSun = item.transform.FindChild("SpinnerSun").gameObject;

        spinnerSun.SetActive(true);
        var iconId = bannerData.iconId;
        ImageVersionShort imageData;
        // If the icon id is in the mapper, the part of the full name before the first dot is the
        // texture id, so "sale.png" gives "sale". A local Shop sprite is tried first, and a
        // network load is used otherwise, which hides the spinner when it completes. An id that is
        // not mapped leaves the icon unchanged.
        if (ANetModulesDataAtlas.imageVersionMapper.TryGetValue(iconId, out imageData))
        {
            iconId = imageData.imageFullName;
            var textureId = iconId.Split('.')[0];
            var bannerTexture = AResource.WeakLoad<Sprite>("default/image/middle/Shop/" + textureId);
            if (bannerTexture != null)
            {
                spinnerSun.SetActive(false);
                icon.sprite = bannerTexture;
            } else
            {
                icon.SetNetImage(finalUrl, textureId, () => spinnerSun.SetActive(false));
            }
        } else
        {
            spinnerSun.SetActive(false);
        }

        if (bannerData.adType == AdType.shop)
        {
            /* 商城派发 */
            var bannerInfo = bannerData.banner;
            // Only the first charge info is used; GetShopAds adds only banners that have at least
            // one.
            var chargeInfo = bannerInfo.shopChargeInfos[0];

            bannerMapper.panelTimer.gameObject.SetActive(false);
            var data = chargeInfo.chargeData;
            // chargeData is read as comma-separated key:value pairs, and only goldcoin is shown.
            // For example, "goldcoin:500,vip:1" shows 500.
            var subParams = data.Split(',');
            for (int i = 0; i < subParams.Length; i++)
            {
                var subParam = subParams[i];
                var paramValuePair = subParam.Split(':');
                if (paramValuePair[0] == "goldcoin")
                {
                    /* 0：金币个数 */
                    bannerMapper.goldText.text = paramValuePair[1];
                }
            }

            var state = string.Empty;
            if (chargeInfo.paramMapper.TryGetValue("state", out state))
            {
                // State is matched by substring, so a value containing "0" takes the first branch
                // even if it also contains "2".
                if (state.Contains("0"))
                {
                    /* state:0 ---> 不限时间 正常显示 */
                }
                else if (state.Contains("2"))
                {
                    /* 限时打折商品: state:2 */
                    bannerMapper.panelSale.SetActive(true);
                    bannerMapper.multiplePercent.text = chargeInfo.paramMapper["multiplying"];
                }
            }
            bannerMapper.newPrice.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfo.chargePrice);
        } else if (bannerData.adType == AdType.activity)
        {
            bannerMapper.panelTimer.SetActive(false);
            bannerMapper.panelSale.SetActive(false);
            bannerMapper.goldText.gameObject.SetActive(false);
            bannerMapper.newPrice.transform.parent.gameObject.SetActive(false);
        }

        if (item == null)
        {
            Debug.LogError("item null");
        }

        var btn = item.AddComponentSafe<Button>();
        // The handler looks up advertiseBanners[temp] at click time, so it uses the list as it is
        // then.
        var temp = cellindex;
        // Clearing the listeners first keeps one handler per button when the same item is filled
        // again.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            switch (advertiseBanners[temp].adType)
            {
                case AdType.none:
                    break;
                case AdType.activity:
                    // targetId is parsed as an activity id. The first matching summary goes into
                    // static fields before its detail is requested, and no match does nothing.
                    int activityId = int.Parse(advertiseBanners[temp].targetId);
                    List<ActivitySummaryInfo> activityInfos = ANetModulesDataAtlas.activityInfo.activitySummaryInfoList;
                    for (int i = 0; i < activityInfos.Count; i++)
                    {
                        if (activityInfos[i].id == activityId)
                        {
                            ViewActivityCenterAdapter.activityInfo = activityInfos[i];
                            ViewActivityCenterLogic.activityType = activityInfos[i].type;
                            ViewActivityCenterLogic.GetActivityDetailInfo(activityId);
                            break;
                        }
                    }
                    break;
                case AdType.shop:
                    // The dialog path is the "rechargeShopView" row's path plus its uID, and the
                    // shop then jumps to this banner's id.
                    View shopView = ADataAtlasManager.GetDataWithTypeById<View>("rechargeShopView");
                    var dialogShop = AUIManager.OpenDialog(shopView.path + shopView.uID);
                    ViewRechargeShopLogicNew.GotoBanner(advertiseBanners[temp].banner.bannerId);
                    break;
                default:
                    break;
            }
        });
    }

    public void OnDestroy()
    {
        Singleton<WebHttpManager>.Instance.ClearRequest("DownFromNet");
    }

    public override int GetCount()
    {
        return advertiseBanners.Count;
    }

    void OnDisable()
    {
        // Both Get methods only append, so clearing here keeps the next Initialize from adding
        // duplicates.
        advertiseBanners.Clear();
    }

    void GetActivityAds()
    {
        List<AdvertiseInfo> advertiseInfoList = ANetModulesDataAtlas.advertiseInfoList;
        for (int i = 0; i < advertiseInfoList.Count; i++)
        {
            List<AdvertiseBanner> advertiseBannerList = advertiseInfoList[i].advertiseBannerList;
            for (int j = 0; j < advertiseBannerList.Count; j++)
            {
                // Only activity-type banners are collected, from every advertise info, in list
                // order.
                if (advertiseBannerList[j].adType == AdType.activity)
                {
                    advertiseBanners.Add(advertiseBannerList[j]);
                }
            }
        }
    }

    void GetShopAds()
    {
        ChargesShopData chargesShopData = ANetModulesDataAtlas.chargesShopData;

        int count = 0;
        for (int i = 0, countRow = chargesShopData.rowBlockList.Count; i < countRow; i++)
        {
            RowBlock rowBlock = chargesShopData.rowBlockList[i];
            // A block with an empty condition is skipped rather than treated as true, and the
            // expression result is cast to bool.
            if (rowBlock.blockCondition != "" && (bool)ProtoExpression.ExecuteExpression(rowBlock.blockCondition))
            {
                List<Banner> bannerList = rowBlock.bannerList;
                for (int j = 0; j < bannerList.Count; j++)
                {

                    var banner = bannerList[j];

                    // A banner needs a non-empty condition that is true, a non-empty adsImage, and
                    // fewer than 25 banners already added. Banners with no charge infos are
                    // skipped without counting toward the limit of 25.
                    if (banner.bannerCondition != "" &&
                        (bool)ProtoExpression.ExecuteExpression(banner.bannerCondition) &&
                        !string.IsNullOrEmpty(banner.adsImage) &&
                        count < 25)
                    {
                        if (banner.shopChargeInfos.Count > 0)
                        {
                            ShopChargeInfo chargeInfo = banner.shopChargeInfos[0];
                            AdvertiseBanner dataBanner = new AdvertiseBanner(chargeInfo.chargeName, banner.adsImage, AdType.shop, rowBlock.blockId);
                            dataBanner.banner = banner;
                            advertiseBanners.Add(dataBanner);
                            ++count;
                        }
                    }
                }
            }
        }
    }
}
