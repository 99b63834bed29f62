/*
 * One friends-list cell that shows either a group title or one friend's name and city level,
 * depending on whether FillData receives a string or a FriendBase. A click on a bound button
 * stores the shown friend's joyID in ViewFriendsLogic.selectedCellID. Title cells keep friend
 * null, so their clicks leave that value unchanged.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏好友列表（ViewGameFriendsAdapter）的一格：分组标题（Stringcontent id），一个好友，或一个申请者；
/// 点格子里的按钮时先记下它的 joyID（ViewFriendsLogic.selectedCellID），再执行按钮的 Module（同意、拒绝、删除）。
/// </summary>
public class ViewGameFriendCell : ListViewCell
{
    [UIBind("cell_title")]
    public Text title;
    [UIBind("cell_name")]
    public Text friendName;
    [UIBind("cell_level")]
    public Text level;

    public FriendBase friend;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        button.onClick.AddListener(() =>
        {
            if (friend != null)
            {
                ViewFriendsLogic.selectedCellID = friend.gameFriend.joyID.ToString();
            }
        });
    }

    public override void FillData(object data, int cellIndex)
    {
        this.cellIndex = cellIndex;
        // The as-cast sets friend to null for string or other data, so a recycled cell never keeps
        // a friend from an earlier fill.
        friend = data as FriendBase;
        if (data is string && title != null)
        {
            title.text = ZaldeVexTools.GetStringContentFormat((string)data);
        }
        if (friend != null)
        {
            if (friendName != null)
            {
                friendName.text = friend.gameFriend.name;
            }
            if (level != null)
            {
                level.text = friend.gameFriend.cityLevel.ToString();
            }
        }
    }

    public override void FillData(object data, int cellIndex, GameObject adapter)
    {
        FillData(data, cellIndex);
    }
}
