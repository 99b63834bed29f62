/*
 * Holds the entry bar of event and shop buttons. Each panel, button, countdown text and icon field
 * is bound by a UIBind key, and the trailing number in a key selects the entry. SetRedHint toggles
 * the reward badge from a count.
 */
using System.Collections;
using Framework;

using UnityEngine.UI;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;
using DG.Tweening;

public class ViewGiftShowLogic : UIViewDataBind
{
    
    /// <summary>活动总结</summary>
    [UIBind("panel_entrance1")]
    public GameObject panelActivitySummary;

    /// <summary>活动总结入口</summary>
    [UIBind("btn_entrance1")]
    public Button btnActivitySummary;

    /// <summary>7日活动</summary>
    [UIBind("panel_entrance2")]
    public GameObject panel7days;

    /// <summary>7日活动入口</summary>
    [UIBind("btn_entrance2")]
    public Button btn7Days;

    /// <summary>7日活动倒计时</summary>
    [UIBind("gift_time2")]
    public Text timer7days;

    /// <summary>团购</summary>
    [UIBind("panel_entrance3")]
    public GameObject panelGroupBuy;

    /// <summary>团购入口</summary>
    [UIBind("btn_entrance3")]
    public Button btnGroupBuy;

    /// <summary>团购倒计时</summary>
    [UIBind("gift_time3")]
    public Text timerGroupBuy;

    /// <summary>首充大礼</summary>
    [UIBind("panel_entrance4")]
    public GameObject panelFirstCharge;

    /// <summary>首充大礼入口</summary>
    [UIBind("btn_entrance4")]
    public Button btnFirstCharge;

    /// <summary>商店</summary>
    [UIBind("panel_entrance5")]
    public GameObject panelShop;

    /// <summary>
    /// The shop entry uses key number 5.
    /// </summary>
    [UIBind("btn_entrance5")]
    public Button btnShop;

    [UIBind("gift_time5")]
    public Text timerShop;

    /// <summary>
    /// The key here reads icon_entrancea5, with an "a" before the number, unlike the other keys.
    /// </summary>
    [UIBind("icon_entrancea5")]
    public MyImage iconShop;

    /// <summary>
    /// 幸运转盘
    /// </summary>
    [UIBind("panel_entrance7")]
    public GameObject panelLantern;
    /// <summary>
    /// 幸运转盘入口
    /// </summary>
    [UIBind("btn_entrance7")]
    public Button btnLantern;
    /// <summary>
    /// 幸运转盘倒计时
    /// </summary>
    [UIBind("gift_time7")]
    public Text timerLantern;

    /// <summary>
    /// 限时咖啡厅
    /// </summary>
    [UIBind("panel_entrance6")]
    public GameObject panelCoffee;
    /// <summary>
    /// 限时咖啡厅入口
    /// </summary>
    [UIBind("btn_entrance6")]
    public Button btnCoffee;
    /// <summary>
    /// 限时咖啡厅倒计时
    /// </summary>
    [UIBind("gift_time6")]
    public Text timerCoffee;

    /// <summary>
    /// The badge container toggled by SetRedHint.
    /// </summary>
    [UIBind("tag_numbg")]
    public GameObject panelTag;

    /// <summary>
    /// The Text is bound to a key starting with btn_, and SetRedHint only hides it.
    /// </summary>
    [UIBind("btn_uni_num")]
    public Text rewardCount;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// A positive count shows the badge but hides its number text. A count of zero or less hides
    /// the whole badge and leaves the number text's state unchanged.
    /// </summary>
    public void SetRedHint(int rewardCount)
    {
        if (rewardCount > 0)
        {
            panelTag.SetActive(true);
            this.rewardCount.gameObject.SetActive(false);
        }
        else
        {
            panelTag.SetActive(false);
        }
    }
}
