/*
 * Fills one coffee cell from a CoffeeBuffTimerInfo. The icon comes from the Item config row for
 * info.itemId, and the description and state texts are localised. Any bound widget that is null is
 * skipped.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

/// <summary>
/// 咖啡屋活动的一杯咖啡（一个增益）：图标、描述和状态（未激活 / 剩余时间 / 已用完）
/// </summary>
public class CoffeeCellMapper : UIViewDataBind
{
    [UIBind("coffee_icon")]
    public MyImage icon;
    [UIBind("coffee_desc")]
    public Text desc;
    [UIBind("coffee_state")]
    public Text state;

    public void Setup(CoffeeBuffTimerInfo info)
    {
        Item item = ADataAtlasManager.GetDataWithTypeById<Item>(info.itemId);
        if (icon != null && item != null)
        {
            ZaldeVexTools.SetImageSprite(icon, item.iconId);
        }
        if (desc != null)
        {
            desc.text = ZaldeVexTools.GetStringContentFormat(info.desc);
        }
        if (state != null)
        {
            switch (info.state)
            {
                case 1:
                    // Remaining seconds are start + last − now, clamped at zero. For example,
                    // start 1000, last 600 and now 1300 give 300.
                    long left = info.timer.start + info.timer.last - info.timer.now;
                    state.text = RATime.SecondsAsFormattedString((int)(left > 0 ? left : 0));
                    break;
                case 2:
                    state.text = ZaldeVexTools.GetStringContentFormat("used_up");
                    break;
                default:
                    state.text = "";
                    break;
            }
        }
    }
}
