/*
 * Shows the world channel's chat from AChatManager.WorldChatInfo. When the cells already cover
 * every stored message, GetMoreMessage asks the server for an older page. Otherwise it lays out
 * the stored messages that have no cell yet.
 */
using Framework;
using UnityEngine;

/// <summary>
/// 世界频道的消息列表（与联盟的 UnionChatListView 相同，来源为 AChatManager.WorldChatInfo）：挂在聊天界面 panel_world 的 ScrollRect 的 content 上。
/// </summary>
public class WorldChatListView : ChatListView
{
    public static WorldChatListView instance;

    protected override void Start()
    {
        instance = this;
        base.Start();
    }

    public override void Initialize()
    {
        SetChatMsgs(AChatManager.WorldChatInfo);
    }

    public override void GetMoreMessage()
    {
        if (futureChatCellIndex.Count + pastChatCellIndex.Count == AChatManager.WorldChatInfo.chatMsgs.Count)
        {
            // Passes the oldest stored msgId minus one (for example, 500 gives 499), or 0 when
            // nothing is stored, together with PAGE_COUNT.
            ViewChatLogic.sendMoreChatMessage(ZaldeVexConst.CHANNEL_WORLD, AChatManager.WorldChatInfo.chatMsgs.Count > 0 ? AChatManager.WorldChatInfo.chatMsgs[0].msgId - 1 : 0, 0, PAGE_COUNT);
        }
        else
        {
            StartCoroutine(UpdateNewMessage(AChatManager.WorldChatInfo.chatMsgs));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static only if it still points here, so a newer view that has taken it is not
        // lost.
        if (instance == this)
        {
            instance = null;
        }
    }
}
