/*
 * Shows an item's detail card from static fields that are set before the view opens. StartBegin
 * looks up the table row for a bag item in gameItemInfo, or keeps a fixedItemInfo that was given
 * directly. Bind then fills the name, quality backdrop, icon, description and count from that row.
 * Destroy resets all four statics, so the next opening starts empty.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// 道具详情：显示 gameItemInfo（背包里的道具）或 fixedItemInfo（道具表）的名称、品质底图、图标、描述与数量
/// </summary>
public class ViewItemMoreInfoLogic : UIViewDataBind
{
    public static ViewItemMoreInfoLogic instance;
    public static GameItem gameItemInfo;
    public static Item fixedItemInfo;
    //  从转盘/宝箱/兑换活动打开（只看，不使用）
    public static bool isFromLucky = false;

    public override void StartBegin()
    {
        instance = this;
        if (gameItemInfo != null)
        {
            // When gameItemInfo is set, its table row replaces any fixedItemInfo that was set
            // beforehand.
            fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(gameItemInfo.id);
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        // With neither static set, every binding is left untouched.
        if (fixedItemInfo == null)
        {
            yield break;
        }
        switch (dataBind.key)
        {
            case "item_title":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(fixedItemInfo.itemName);
                break;
            case "item_bg":
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, ADataAtlasManager.GetDataWithTypeById<Itemquality>(fixedItemInfo.itemLevel.ToString()).bottom);
                break;
            case "item_icon":
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, fixedItemInfo.iconId);
                break;
            case "item_details":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(fixedItemInfo.itemDescription);
                break;
            case "item_num":
                // An item given only by its table row has no count, so the number is left blank.
                dataBind.Text.text = gameItemInfo != null ? gameItemInfo.count.ToString() : "";
                break;
        }
        yield break;
    }

    public override void Destroy()
    {
        instance = null;
        gameItemInfo = null;
        fixedItemInfo = null;
        isFromLucky = false;
        base.Destroy();
    }
}
