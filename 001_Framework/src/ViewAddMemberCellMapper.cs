/*
 * List cell for one selectable player when adding members, with name text, icon image and
 * selection toggle bound by UIBind keys.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewAddMemberCellMapper : ListViewCell
{
    [UIBind("player_name")]
    public Text player_name;

    [UIBind("player_icon")]
    public MyImage icon;

    [UIBind("toggle_selected")]
    public Toggle toggle;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
