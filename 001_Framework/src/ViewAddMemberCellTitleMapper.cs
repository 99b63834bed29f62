/*
 * Title row of the add-member list, with open and close markers and two heading panels bound by
 * UIBind keys.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewAddMemberCellTitleMapper : ListViewCell
{
    public TitleType titleType;

    [UIBind("openTag")]
    public GameObject openTag;

    [UIBind("CloseTag")]
    public GameObject closeTag;

    [UIBind("panel_text_added")]
    public GameObject alreadyInTitle;

    [UIBind("panel_text_result")]
    public GameObject unInviteTitle;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// A click on either switch button stores the title cell that contains the button in
    /// ViewSearchListAdapter.currentTitleMapper, looked up from the button upward at click time;
    /// other keys get no listener.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_switch1":
            case "btn_switch2":
                button.onClick.AddListener(() => {
                    ViewSearchListAdapter.currentTitleMapper = button.GetComponentInParent<ViewAddMemberCellTitleMapper>(); });
                break;
            default:
                break;
        }
    }
}
