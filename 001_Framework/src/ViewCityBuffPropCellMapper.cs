/*
 * Cell component for the city buff prop list, with each field bound by UIBindAttribute to a named
 * child. BindModule gives the buy-and-use button one listener, which calls whatever
 * btnBuyAndUseClick holds when clicked. This lets ViewCityBuffPropAdapter change the action on
 * each fill without adding listeners.
 */
using UnityEngine;
using UnityEngine.UI;

using Framework;

public class ViewCityBuffPropCellMapper : ListViewCell
{
    [UIBindAttribute("buffProp_icon")]
    public Framework.MyImage icon;
    [UIBindAttribute("icon_bg")]
    public Framework.MyImage iconBg;
    [UIBindAttribute("buffProp_name")]
    public Text buffProp_name;
    [UIBindAttribute("buffProp_info")]
    public Text desc;
    [UIBindAttribute("buffProp_num")]
    public Text num;
    [UIBindAttribute("prize_buy")]
    public Text cost;
    [UIBindAttribute("btn_use")]
    public Button btnUse;
    [UIBindAttribute("btn_buyAndUse")]
    public Button btnBuyAndUse;
    [UIBindAttribute("panel_btn_use")]
    public GameObject pannelUse;
    [UIBindAttribute("panel_btn_buy")]
    public GameObject pannelBuy;

    public System.Action btnUseClick;
    /// <summary>
    /// Set per fill by ViewCityBuffPropAdapter. A null value makes the buy-and-use button do
    /// nothing.
    /// </summary>
    public System.Action btnBuyAndUseClick;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Only the "btn_buyAndUse" key is handled; any other key is ignored.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_buyAndUse":
                btnBuyAndUse = button;
                // The field is read at click time, not when the listener is added, so later
                // assignments take effect.
                btnBuyAndUse.onClick.AddListener(() =>
                {
                    if (btnBuyAndUseClick != null)
                    {
                        btnBuyAndUseClick();
                    }
                });
                break;
        }
    }
}
