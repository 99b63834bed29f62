/*
 * A Facebook friends list cell that shows either one friend or the trailing invite cell by
 * toggling two panels. Fill sets the friend, the name and the in-game marker, while MarkAsAddition
 * clears the friend and shows the invite panel.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Facebook 好友列表的一格：一个好友（名字、是否已在游戏中），或列表末尾的“邀请更多好友”格
/// </summary>
public class ViewFBFriendsCell : ListViewCell
{
    [UIBind("panel_friend")]
    public GameObject panelFriend;
    [UIBind("panel_add")]
    public GameObject panelAdd;
    [UIBind("friend_name")]
    public Text friendName;
    [UIBind("in_game")]
    public GameObject inGame;

    public FBFriend friend;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    public void Fill(FBFriend fbFriend)
    {
        friend = fbFriend;
        SetPanels(true);
        if (friendName != null)
        {
            friendName.text = fbFriend.name;
        }
        if (inGame != null)
        {
            //  friendType 2 = 已在游戏中
            inGame.SetActive(fbFriend.friendType == 2);
        }
    }

    /// <summary>
    /// 列表末尾的邀请格
    /// </summary>
    public void MarkAsAddition()
    {
        // A null friend marks the invite cell, so readers of friend must check for it.
        friend = null;
        SetPanels(false);
    }

    void SetPanels(bool isFriend)
    {
        // Each panel is optional; a missing one is skipped while the other is still switched.
        if (panelFriend != null)
        {
            panelFriend.SetActive(isFriend);
        }
        if (panelAdd != null)
        {
            panelAdd.SetActive(!isFriend);
        }
    }
}
