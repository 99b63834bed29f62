/*
 * Holds the widgets of one system-mail attachment cell, each tied to its binding key by a UIBind
 * attribute. It has no code of its own beyond IsBindOverrited, which returns false.
 */
using Framework;
using UnityEngine.UI;

/// <summary>
/// 系统邮件里的一件附件：图标、品质底图、面值、名称、数量
/// </summary>
public class ViewMailSystemPropMapper : ListViewCell
{
    [UIBind("prop_icon")]
    public MyImage icon;
    [UIBind("prop_iconbg")]
    public MyImage iconBg;
    [UIBind("face_value")]
    public Text faceValue;
    [UIBind("prop_name")]
    public Text name_prop;
    [UIBind("prop_num")]
    public Text num;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }
}
