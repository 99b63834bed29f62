using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One prop in a list of props to pick from (speed-up props, nuclear fuel, sign-in rewards).
/// </summary>
public class ViewAccelerateWithPropsCellMapper : ListViewCell
{
    [UIBind("quality_bg")]
    public MyImage qualityBg;
    [UIBind("icon")]
    public MyImage icon;
    [UIBind("num_bg")]
    public MyImage numBg;
    [UIBind("num")]
    public Text num;
    [UIBind("panel_selected")]
    public GameObject panelSelected;
    [UIBind("btn_selected")]
    public Button selectedBtn;
    [UIBind("panel_faceValue")]
    public GameObject panelFaceValue;
    [UIBind("faceValue")]
    public Text faceValue;

    protected override bool IsBindOnAwake
    {
        get { return true; }
    }

    protected override bool IsBindOverrited
    {
        get { return false; }
    }
}
