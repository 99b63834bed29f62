/*
 * Declares a banner cell's widgets through UIBind key attributes instead of a Bind switch, and
 * overrides IsBindOverrited to return false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Framework;

/// <summary>
/// 广告条显示
/// </summary>
public class AdsBannerMapper : Framework.ListViewCell
{
    [UIBind("limitTime")]
    public Text timerText;
    [UIBind("coin")]
    public Text goldText;
    [UIBind("num_multiple")]
    public Text multiplePercent;
    [UIBind("price")]
    public Text newPrice;

    [UIBind("pannel_sale")]
    public GameObject panelSale;
    [UIBind("panel_timer")]
    public GameObject panelTimer;

    protected override bool IsBindOverrited { get { return false; } }
}
