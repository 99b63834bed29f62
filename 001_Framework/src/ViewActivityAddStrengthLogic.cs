/*
 * Fills the vigor supply panel, which offers two item rewards. StartBegin loads the VigorSupply
 * entry and both reward Item records. It also picks the buy image, preferring a local sprite and
 * falling back to a network download. Bind then fills text, icons and quality borders from those
 * fields. It also wires the two claim buttons, which record the claimed item string and send a
 * reward request for slot 0 or 1. RefreshDialog repeats the load and the rebinding.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;
using System;
using UnityEngine;

public class ViewActivityAddStrengthLogic : UIViewDataBind
{
    public static ViewActivityAddStrengthLogic instance;

    /// <summary>
    /// Replaced in StartBegin; Bind relies on it and on both reward items having been loaded first.
    /// </summary>
    private VigorSupplyInfo vigorSupplyInfo = new VigorSupplyInfo();
    private Item reward1;
    private Item reward2;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        vigorSupplyInfo = (VigorSupplyInfo)ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper["VigorSupply"];

        reward1 = ADataAtlasManager.GetDataWithTypeById<Item>(vigorSupplyInfo.rewardItemId1);
        reward2 = ADataAtlasManager.GetDataWithTypeById<Item>(vigorSupplyInfo.rewardItemId2);

        string finalUrl = ViewRechargeShopLogicNew.ImageUrl;
        MyImage middleImage = GetDataBind("btn_buy").GetComponent<MyImage>();

        ImageVersionShort imageVersion;
        // Keeps the part of iconId after the first underscore, so "act_banner" gives "banner";
        // with no underscore IndexOf returns -1, index becomes 0 and the whole id is kept.
        int index = ViewActivityCenterAdapter.activityInfo.iconId.IndexOf("_") + 1;
        string imageInfo = ViewActivityCenterAdapter.activityInfo.iconId.Substring(index, ViewActivityCenterAdapter.activityInfo.iconId.Length - index);

        // A version entry supplies the real file name, cut at its first dot, so "banner.png"
        // becomes "banner".
        if (ANetModulesDataAtlas.imageVersionMapper.TryGetValue(imageInfo, out imageVersion))
        {
            imageInfo = imageVersion.imageFullName;
            string resInfo = imageInfo.Split('.')[0];

            Sprite sprite = AResource.WeakLoad<Sprite>("default/image/middle/Shop/" + resInfo);

            if (sprite != null)
            {
                middleImage.sprite = sprite;
            }
            else
            {
                // With no local copy, the image is fetched from the shop image URL with an empty
                // completion callback.
                middleImage.SetNetImage(finalUrl, resInfo, () =>
                {
                });
            }
        }
        else
        {
            // Without a version entry only a local sprite is tried; if none loads, the image keeps
            // whatever it showed.
            Sprite sprite = AResource.WeakLoad<Sprite>("default/image/middle/Shop/" + imageInfo);

            if (sprite != null)
            {
                middleImage.sprite = sprite;
                middleImage.material = null;
            }
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                // The title comes from the activity chosen in the center list, not from the vigor
                // supply entry.
                dataBind.Text.text = ViewActivityCenterAdapter.activityInfo.name;
                break;

            case "activity_icon_left":

                break;

            case "activity_icon_right":

                break;

            case "activity_info":
                dataBind.Text.text = vigorSupplyInfo.desc;
                break;

            case "activity_time_left":
                dataBind.Text.text = vigorSupplyInfo.timeDesc1;
                break;

            case "activity_time_right":
                dataBind.Text.text = vigorSupplyInfo.timeDesc2;
                break;

            case "btnget_left":
                Button btnLeft = dataBind.GetComponent<Button>();
                // Greyed for any state but canReceive; the listener below is attached either way.
                if (vigorSupplyInfo.rewardState1 != RewardState.canReceive)
                {
                    ZaldeVexTools.MakeButtonGrey(btnLeft);
                }

                // Clearing first stops listeners from stacking up when RefreshDialog rebinds.
                btnLeft.onClick.RemoveAllListeners();
                btnLeft.onClick.AddListener(() =>
                {
                    // Records the claimed item as "#id#count" (id 1001 and count 5 give
                    // "#1001#5"), then requests reward slot 0.
                    ViewActivityCenterLogic.rewardList = "#" + vigorSupplyInfo.rewardItemId1 + "#" + vigorSupplyInfo.count1;
                    ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, 0);
                });
                break;

            case "btnget_right":
                Button btnRight = dataBind.GetComponent<Button>();
                if (vigorSupplyInfo.rewardState2 != RewardState.canReceive)
                {
                    ZaldeVexTools.MakeButtonGrey(btnRight);
                }

                btnRight.onClick.RemoveAllListeners();
                btnRight.onClick.AddListener(() =>
                {
                    ViewActivityCenterLogic.rewardList = "#" + vigorSupplyInfo.rewardItemId2 + "#" + vigorSupplyInfo.count2;
                    // Same as the left button, but with the second item and slot 1.
                    ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, 1);
                });
                break;

            case "text_btnget_left":
                // Any state other than received, including canReceive, shows the receive label.
                if (vigorSupplyInfo.rewardState1 == RewardState.received)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("Havetoreceive");
                }
                else
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("receive");
                }
                break;

            case "text_btnget_right":
                if (vigorSupplyInfo.rewardState2 == RewardState.received)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("Havetoreceive");
                }
                else
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("receive");
                }
                break;

            case "face_value1":
                ZaldeVexTools.SetFaceValue(reward1, dataBind.Text);
                break;

            case "face_value2":
                ZaldeVexTools.SetFaceValue(reward2, dataBind.Text);
                break;

            case "icon_bg1":
                // The border sprite is the bottom field of the quality record keyed by the item
                // level as a string; reward1 must have been loaded in StartBegin.
                string border_1 = ADataAtlasManager.GetDataWithTypeById<Itemquality>(reward1.itemLevel.ToString()).bottom;
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, border_1);
                break;

            case "icon_bg2":
                string border_2 = ADataAtlasManager.GetDataWithTypeById<Itemquality>(reward2.itemLevel.ToString()).bottom;
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, border_2);
                break;

            case "item_icon1":
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, reward1.iconId);
                break;

            case "item_icon2":
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, reward2.iconId);
                break;

            case "item_nmb1":
                dataBind.Text.text = vigorSupplyInfo.count1.ToString();
                break;

            case "item_nmb2":
                dataBind.Text.text = vigorSupplyInfo.count2.ToString();
                break;

            case "Panel_goldbtn":

                break;

            case "prize_buy":

                break;

            case "text_time":
                break;
        }

        yield break;
    }
    public void RefreshDialog()
    {
        // Works on the static instance rather than this, reloading data and rebinding; unlike the
        // seven-day view it has no StartEnd step.
        instance.StartBegin();
        instance.RefreshDataBind();
    }


    public override void OnSpawn()
    {
        // instance follows the spawned view and is cleared on despawn.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
