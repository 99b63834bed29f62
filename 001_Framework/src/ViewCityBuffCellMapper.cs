/*
 * Cell component for the city buff list. Each field is bound by UIBindAttribute to the child
 * element with the given name, and ViewCityBuffAdapter reads these fields to fill the cell.
 */
using UnityEngine;
using UnityEngine.UI;

using Framework;

public class ViewCityBuffCellMapper : ListViewCell
{
    [UIBindAttribute("buff_icon")]
    public Framework.MyImage icon;
    /// <summary>
    /// iconBg and effect are bound but not read by ViewCityBuffAdapter.
    /// </summary>
    [UIBindAttribute("icon_bg")]
    public Framework.MyImage iconBg;
    [UIBindAttribute("buff_name")]
    public Text buff_name;
    [UIBindAttribute("buff_info")]
    public Text desc;
    [UIBindAttribute("buff_btn")]
    public Button btnShowBuffPropList;
    [UIBindAttribute("panel_slider")]
    public GameObject pannelProcessBar;
    [UIBindAttribute("buffTime_progressBar")]
    public Slider sliderProcessBar;
    [UIBindAttribute("buff_time")]
    public Text time;
    [UIBindAttribute("buff_icon_effect")]
    public GameObject effect;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
