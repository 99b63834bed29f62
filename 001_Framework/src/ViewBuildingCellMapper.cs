/*
 * Binds a building list cell's child widgets to fields by their bind keys, so the list code can
 * set each cell's icon, name, description, count, lock and selection state.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
public class ViewBuildingCellMapper : ListViewCell
{		
	#region mappings
    [UIBindAttribute("build_icon")]
    public MyImage buildingIcon;
    [UIBindAttribute("bg_decoration")]
    public MyImage decorationBg;
    /// <summary>
    /// "btn_buildCell" is bound twice, to this image and to selectedBtn below, so both fields refer
    /// to the same element.
    /// </summary>
    [UIBindAttribute("btn_buildCell")]
    public MyImage bg;
    [UIBindAttribute("build_name")]
    public Text buildingName;
    [UIBindAttribute("build_profile")]
    public Text buildingDesc;
    [UIBindAttribute("build_num")]
    public Text buildginNum;
    [UIBindAttribute("build_unlock")]
    public GameObject locked;
    [UIBindAttribute("build_selected")]
    public GameObject selected;
    [UIBindAttribute("btn_buildCell")]
    public Button selectedBtn;
    #endregion

    protected override bool IsBindOverrited { get { return false; } }
}
