/*
 * Shows the alliance chat in a scrolling list built on ChatListView, reading messages straight
 * from the shared AChatManager.UnionChatInfo. Start sets the static instance, caches the scroll
 * rect and rect transforms, resets the paging counters, binds the new-message badge and hands the
 * whole message list to SetChatMsgs. When more history is wanted and every cached message already
 * has a cell, it asks the server for older messages; otherwise it loads more cells from the cache.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class UnionChatListView : ChatListView
{
    public static UnionChatListView instance;

    protected override void Start()
    {
        instance = this;
        scrollRect = gameObject.transform.parent.GetComponent<ScrollRect>();

        futureAllCellNum = 0;
        futureOffest = 0;
        startTime = 0;
        lastTime = 0;

        rt = transform.parent.GetComponent<RectTransform>();

        gridRt = transform.GetComponent<RectTransform>();

        updateRt = updateParent.GetComponent<RectTransform>();

        NewUnreadChatGo = ViewChatLogic.instance.GetDataBind("panel_newMessage").gameObject;
        NewUnreadChatText = ViewChatLogic.instance.GetDataBind("num_newMessage").GetComponent<Text>();
        setNewUnreadChatNum();

        Initialize();
    }

    public override void Initialize()
    {
        SetChatMsgs(AChatManager.UnionChatInfo);
    }

    public override void GetMoreMessage()
    {
        if (futureChatCellIndex.Count + pastChatCellIndex.Count == AChatManager.UnionChatInfo.chatMsgs.Count)
        {
            // Asks for 30 messages before the oldest cached one: if that message has msgId 500 the
            // request starts at 499, and an empty cache sends 0.
            ViewChatLogic.sendMoreChatMessage(2, AChatManager.UnionChatInfo.chatMsgs.Count > 0 ? AChatManager.UnionChatInfo.chatMsgs[0].msgId - 1 : 0, ANetModulesDataAtlas.userInfo.unionId, 30);
        }
        else
        {
            UpdateNewMessages();
        }
    }

    public override void UpdateNewMessages()
    {
        StartCoroutine(UpdateNewMessage(AChatManager.UnionChatInfo.chatMsgs));
    }

    public override void AfterUpdateNoneMessages()
    {
        //加载即将已经全部加载完毕不再进入GetMoreMessage
        ViewChatLogic.instance.GetDataBind("update_info2").GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("thatIsAll");
        // Works through the static instance rather than this, so it needs Start to have set
        // instance.
        UnionChatListView.instance.permitUpdateMsgs = true;
        //屏蔽Update里的fillUp
        UnionChatListView.instance.isDynamic = false;
        //一次性将剩余所有不可见信息放在Pooler中
        UnionChatListView.instance.RecalculateSize(true);
        instance.scrollRect.decelerationRate = 0.135f;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Only clears the static reference if it still points here.
        if (instance == this)
        {
            instance = null;
        }
    }
}
