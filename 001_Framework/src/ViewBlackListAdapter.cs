/*
 * Shows the player's block list. Initialize sends the list request. The self-role handler refills
 * the static list from the reply, and the other-role handler for the same id redraws the open
 * view. Refresh drops the user who was just unblocked and redraws.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 屏蔽名单：打开时向服务器取名单；取消屏蔽成功后把那个玩家从名单里拿掉
/// </summary>
public class ViewBlackListAdapter : ListViewAdapter
{
    // Message id of the block-list request (the tree has only add = 311 and cancel = 310); the server stand-in uses the same number.
    public const int BLACK_SHIELD_LIST = 312;

    public static ViewBlackListAdapter instance;
    public static List<BlackListMapper> blackList = new List<BlackListMapper>();

    public override void Initialize()
    {
        instance = this;
        listview = GetComponent<ListView>();
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(BLACK_SHIELD_LIST);
        });
    }

    public override int GetCount()
    {
        return blackList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        BlackListMapper user = blackList[cellindex];
        ViewBlackListUserMapper mapper = item.GetComponent<ViewBlackListUserMapper>();
        mapper.id = user.id;
        mapper.userName.text = user.name;
        // A union id of 0 means no alliance, so the union name stays blank.
        mapper.unionName.text = user.unionId != 0 ? user.unionName : "";
        ZaldeVexTools.GetHeadIcon(mapper.icon, user.iconId, user.iconType, user.iconName);
    }

    /// <summary>
    /// 取消屏蔽成功：从名单里拿掉 ViewShieldindUsersLogic.currentUserId
    /// </summary>
    public void Refresh()
    {
        // RemoveAll also drops duplicates of that id; when the id is not in the list, the list is
        // left unchanged.
        blackList.RemoveAll(user => user.id == ViewShieldindUsersLogic.currentUserId);
        if (listview != null)
        {
            listview.RefreshData();
        }
    }

    /// <summary>
    /// 回复：Int32 数, 各 BlackListMapper
    /// </summary>
    [Net(0, NetRoleType.Self, BLACK_SHIELD_LIST)]
    static void BlackListHandler(NetStream reader)
    {
        // Clearing first makes each reply replace the list instead of adding to it; a count of 0
        // leaves the list empty.
        blackList.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            BlackListMapper user = new BlackListMapper();
            user.ReadFromNet(reader);
            blackList.Add(user);
        }
    }

    /// <summary>
    /// Runs for the same message id and redraws only while the view and its list are present.
    /// </summary>
    [Net(0, NetRoleType.Other, BLACK_SHIELD_LIST)]
    static void BlackListDoEvent(NetStream reader)
    {
        if (instance != null && instance.listview != null)
        {
            instance.listview.RefreshData();
        }
    }
}
