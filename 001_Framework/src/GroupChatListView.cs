/*
 * Shows the chat history of one group chat in a scrolling list built on ChatListView. Start
 * records the static instance, caches the scroll rect and rect transforms, resets the paging
 * counters and hooks up the new-message badge. It then calls Initialize, which fills the first
 * cells from the group's newest messages. The group's messages are picked from the shared
 * AChatManager.GroupChatInfo list by groupId, which Start copies from AChatManager.currentGroupId.
 * When the list asks for more, GetMoreMessage compares the cells already placed with the group's
 * message count, then either loads more cells from the cached list or marks the history as fully
 * loaded.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class GroupChatListView : ChatListView
{
    public static GroupChatListView instance;
    /// <summary>
    /// Messages of this group, cached by Initialize; GetMoreMessage and UpdateNewMessages read it,
    /// so Initialize must have run first.
    /// </summary>
    List<ChatInfo.Chat> currentGroupChatInfo;
    /// <summary>
    /// Stays 0 when AChatManager.currentGroupId is 0 at Start; selectChatFromGroupInfo then keeps
    /// only messages whose groupId is 0.
    /// </summary>
    public long groupId = 0;

    protected override void Start()
    {
        instance = this;
        scrollRect = gameObject.transform.parent.GetComponent<ScrollRect>();
        //输入框处于点击状态时
        if (AChatManager.type == 3)
            ViewChatLogic.TurnToKeyboard();

        if (AChatManager.currentGroupId != 0)
        {
            groupId = AChatManager.currentGroupId;
        }
        else
        {
            ADebug.LogError("AChatManager.currentGroupId 为 0");
        }
        futureAllCellNum = 0;
        futureOffest = 0;
        startTime = 0;
        lastTime = 0;

        rt = transform.parent.GetComponent<RectTransform>();

        gridRt = transform.GetComponent<RectTransform>();

        updateRt = updateParent.GetComponent<RectTransform>();

        NewUnreadChatGo = ViewChatLogic.instance.GetDataBind("panel_newMessage").gameObject;
        NewUnreadChatText = ViewChatLogic.instance.GetDataBind("num_newMessage").Text;
        setNewUnreadChatNum();

        // Runs last because it needs groupId and the transforms set above.
        Initialize();
    }

    public override void Initialize()
    {
        currentGroupChatInfo = selectChatFromGroupInfo();
        // A group with no messages gets no cells.
        if (currentGroupChatInfo.Count > 0)
        {
            // Only the newest 30 messages seed the list; for 45 messages the loop below copies
            // indices 15 to 44.
            if (currentGroupChatInfo.Count < 30)
            {
                for (int i = 0; i < currentGroupChatInfo.Count; i++)
                {
                    chatMsgs.Add(currentGroupChatInfo[i]);
                }
            }
            else
            {
                for (int i = currentGroupChatInfo.Count - 30; i < currentGroupChatInfo.Count; i++)
                {
                    chatMsgs.Add(currentGroupChatInfo[i]);
                }
            }
            InitFillItem(chatMsgs.Count);
        }
    }

    public List<ChatInfo.Chat> selectChatFromGroupInfo()
    {
        // Builds a new list on every call, in the order of the shared list.
        List<ChatInfo.Chat> groupMsgs = new List<ChatInfo.Chat>();
        foreach (var item in AChatManager.GroupChatInfo.chatMsgs)
        {
            if (item.groupId == groupId)
            {
                groupMsgs.Add(item);
            }
        }
        return groupMsgs;
    }

    public override void GetMoreMessage()
    {
        selectChatFromGroupInfo();
        // Equal counts mean every cached message of the group already has a cell, past or future.
        if (futureChatCellIndex.Count + pastChatCellIndex.Count == currentGroupChatInfo.Count)
        {
            AfterUpdateNoneMessages();
        }
        else
        {
            UpdateNewMessages();
        }
    }

    public override void UpdateNewMessages()
    {
        StartCoroutine(UpdateNewMessage(currentGroupChatInfo));
    }

    public override void AfterUpdateNoneMessages()
    {
        ViewChatLogic.instance.GetDataBind("update_info3").Text.text = ZaldeVexTools.GetStringContentFormat("thatIsAll");
        //加载即将已经全部加载完毕不再进入GetMoreMessage
        permitUpdateMsgs = true;
        //屏蔽Update里的fillUp
        isDynamic = false;
        //一次性将剩余所有不可见信息放在Pooler中
        RecalculateSize(true);
        scrollRect.decelerationRate = 0.135f;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static reference only when it still points here, so a newer view that already
        // replaced it is left alone.
        if (instance == this)
        {
            instance = null;
        }
    }
}
