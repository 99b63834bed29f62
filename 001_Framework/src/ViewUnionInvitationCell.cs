/*
 * One row of the invitation list: Bind captures the avatar, name and fight widgets that the
 * adapter fills, and a click copies this row's user and index into the shared ANetModulesDataAtlas
 * selection.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewUnionInvitationCell : ListViewCell
{
    public MyImage avatar;
    public Text username;
    public Text fight;
    public BriefUserInfo selecetedUser;

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "player_head":
                avatar = dataBind.GetComponent<MyImage>();
                break;

            case "player_name":
                username = dataBind.GetComponent<Text>();
                break;
            case "player_fight":
                fight = dataBind.GetComponent<Text>();
                break;
        }

        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_cell":
                button.onClick.AddListener(() =>
                {
                    OnClickCell();
                });
                break;
        }
    }
    /// <summary>
    /// 响应点击
    /// </summary>
    public void OnClickCell()
    {
        // Both values were last set by the adapter's FillItemData for this cell.
        ANetModulesDataAtlas.selectedUser = selecetedUser;
        ANetModulesDataAtlas.selectedIndex = cellIndex;
    }

}
