/*
 * Sets the buy-button image from the current activity's icon id, then fills the bound widgets from
 * the activity data. For the sprite, a bundled image is preferred and a network load is the
 * fallback. Bind runs as a coroutine that yields floats: most keys do nothing, the text keys read
 * the first rank entry, and the ranking key polls each frame. The static instance is set on Awake
 * and OnSpawn and cleared on OnDeSpawn, so the live view can be reached through it.
 */
using UnityEngine;
using System.Collections;
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ViewActivityCumulateLogic : UIViewDataBind
{
    public static ViewActivityCumulateLogic instance;
    private static Action AdCallback;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        var imageRootPath = ViewRechargeShopLogicNew.ImageUrl;
        MyImage image = GetDataBind("btn_buy").GetComponent<MyImage>();
        ImageVersionShort imgVersionShort;
        // IndexOf returns -1 when there is no underscore, so the start becomes 0 and the whole id
        // is kept. For example, "act_gold" gives 4, so iconId becomes "gold".
        var useDefaultShopImage = ViewActivityCenterAdapter.activityInfo.iconId.IndexOf("_") + 1;
        var iconId = ViewActivityCenterAdapter.activityInfo.iconId.Substring(useDefaultShopImage, ViewActivityCenterAdapter.activityInfo.iconId.Length - useDefaultShopImage);
        // A mapped id is replaced by its full image name, and only the part before the first dot
        // is used, so "gold.png" becomes "gold".
        if (ANetModulesDataAtlas.imageVersionMapper.TryGetValue(iconId, out imgVersionShort))
        {
            iconId = imgVersionShort.imageFullName;
            string imageName = iconId.Split('.')[0];

            Sprite imageDefaultSprite = AResource.WeakLoad<Sprite>("default/image/middle/Shop/" + imageName);
            if (imageDefaultSprite != null)
            {
                image.sprite = imageDefaultSprite;
            }
            else
            {
                // The network load from the shop image root is used only when no bundled sprite
                // with that name loads. Its callback does nothing.
                image.SetNetImage(imageRootPath, imageName, () => { });
            }
        }
        else
        {
            // An unmapped id is used directly as the resource name. If nothing loads, the button
            // keeps its current sprite.
            Sprite sprite = AResource.WeakLoad<Sprite>("default/image/middle/Shop/" + iconId);
            if (sprite != null)
            {
                image.sprite = sprite;
                image.material = null;
            }
        }
    }

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "btn_activityinfo":
                break;
            case "btn_ranking": //查询排行榜
                break;
            case "Panel_goldbtn":
                break;
            case "prize_buy":
                break;
            case "store_activityinfo":
                break;
            case "store_ranking":
                // Checks once per frame until the btn_ranking toggle is on. The loop also ends if
                // that bind is gone, in which case nothing is done.
                while (GetDataBind("btn_ranking") != null) //如果排行榜活动打开了
                {
                    if (GetDataBind("btn_ranking").GetComponent<Toggle>().isOn)
                    {
                        if (ViewActivityPersonalRaceLogic.instance != null) //这是继续适配
                        {
                            // When the personal race view exists, any existing rank adapter is
                            // destroyed and a new one is added and assigned, so the list gets a
                            // fresh adapter.
                            var activityList = dataBind.GetComponentInChildren<ListView>(); //这是排行榜activity_list_temp
                            var adp = activityList.gameObject.GetComponent<ViewActivityRankAdapter>();
                            if (adp != null)
                            {
                                GameObject.Destroy(adp);
                            }
                            activityList.Adapter = activityList.gameObject.AddComponent<ViewActivityRankAdapter>();
                        }
                        yield break;
                    }
                    yield return 0f;
                }
                break;
            case "text_time":
                break;
            case "title":
                dataBind.Text.text = ViewActivityCenterAdapter.activityInfo.name;
                break;

            case "title_minor":
                break;
            case "num_mypoint":
                // Reads index 0 of activityRankInfoList, so the list needs at least one entry here
                // and in the next two cases.
                long point = ANetModulesDataAtlas.activityInfo.activityRankInfoList[0].myScore;  //我的积分，这是单价活动的积分
                dataBind.Text.text = point.ToString();
                break;
            case "num_myranking":
                int rankingNum = ANetModulesDataAtlas.activityInfo.activityRankInfoList[0].myRank;  //我的排名
                if (rankingNum == 0)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("noRanking");  //这是客户端自己加的，如果没有达到上榜积分则显示“未上榜”。
                }
                else
                {
                    dataBind.Text.text = rankingNum.ToString();
                }
                break;
            case "text_info":
                dataBind.Text.text = ANetModulesDataAtlas.activityInfo.activityRankInfoList[0].desc.ToString();  //显示服务器发给客户端的活动说明
                break;
        }
    }


    /// <summary>
    /// Refreshes this view's binds first, then the personal race info list through its static
    /// instance, which must already be set.
    /// </summary>
    public void RefreshDialog()
    {
        RefreshDataBind();
        ListViewForActivityPersonalRaceInfo.instance.RefreshData();
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        // The instance is cleared only after the base despawn has run.
        base.OnDeSpawn();
        instance = null;
    }
}
