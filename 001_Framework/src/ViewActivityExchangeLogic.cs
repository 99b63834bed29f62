/*
 * Drives the exchange activity dialog. Bind sets the title from the current activity info.
 * StartBegin publishes the instance and subscribes RefreshDialog to item changes, which reloads
 * the personal race list view. StartEnd picks the sprite for the btn_buy image from the activity's
 * iconId. OnDestroy removes the subscription added in StartBegin.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using XLua;

/// <summary>
/// Uiviewdatabind中绑定的类  可以完成绑定后的各种操作
/// </summary>
[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class ViewActivityExchangeLogic : UIViewDataBind
{
    public static ViewActivityExchangeLogic instance;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield return 0;
        switch (dataBind.key)
        {
            case "title":
                {
                    dataBind.GetComponent<Text>().text = ViewActivityCenterAdapter.activityInfo.name;
                    break;
                }
        }
    }

    public override void StartBegin()
    {
        instance = this;
        ANotifications.onItemChange += RefreshDialog;
    }

    private void BoxOnclickAction()
    {
    }

    public void RefreshDialog()
    {
        ListViewForActivityPersonalRaceInfo.instance.RefreshData();
    }

    public override void StartEnd()
    {
        string finalUrl = ListViewForChargesShop.FinalUrl;

        MyImage headIcon_url = GetDataBind("btn_buy").GetComponent<MyImage>();
        if(ViewActivityCenterAdapter.activityInfo != null)
        {
            // The icon name is the text after the first underscore: "act_banner01" gives
            // "banner01". With no underscore, IndexOf returns -1, index becomes 0, and the whole
            // id is kept.
            int index = ViewActivityCenterAdapter.activityInfo.iconId.IndexOf("_") + 1;
            var iconName = ViewActivityCenterAdapter.activityInfo.iconId.Substring(index, ViewActivityCenterAdapter.activityInfo.iconId.Length - index);
            ImageVersionShort realImage;
            // A mapped name resolves to a full file name. The part before its first dot is tried
            // under Game/Shop, and if no such sprite exists the image is fetched from the shop's
            // FinalUrl.
            if(ANetModulesDataAtlas.imageVersionMapper.TryGetValue(iconName, out realImage))
            {
                iconName = realImage.imageFullName;
                var localPath = iconName.Split(new[]{'.'})[0];
                var localSprite = AResource.Load<Sprite>("Game/Shop/" + localPath);
                if (localSprite != null)
                {
                    headIcon_url.sprite = localSprite;
                }
                else
                {
                    headIcon_url.SetNetImage(finalUrl, iconName, () => { });
                }
            }
            else
            {
                // Unmapped names load straight from Game/Shop with no network fallback.
                headIcon_url.sprite = AResource.Load<Sprite>("Game/Shop/" + iconName);
            }
        }
        
    }

    private void OnDestroy()
    {
        // Pairs with the subscription in StartBegin so a destroyed dialog stops receiving
        // item-change callbacks.
        ANotifications.onItemChange -= RefreshDialog;
    }
}
