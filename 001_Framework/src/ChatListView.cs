using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 聊天消息列表（联盟 UnionChatListView、群聊 GroupChatListView 的基类）：挂在 ScrollRect 的 content 上。
/// 消息自上而下排列（自己的用 meCellPrefab，别人的用 theyCellPrefab，相隔超过 timeGapSeconds 时先插一行时间 timeCellPrefab），
/// 打开时显示最近的消息并滚到最底；拉过顶部时 GetMoreMessage 取更早的消息（放在顶部），全部取完后 AfterUpdateNoneMessages；
/// 有新消息时接在底部，不在底部时计入"新消息"数。
/// </summary>
public class ChatListView : MonoBehaviour
{
    // 每次显示/加载的消息数
    public const int PAGE_COUNT = 30;

    public GameObject timeCellPrefab;
    public GameObject meCellPrefab;
    public GameObject theyCellPrefab;
    // 红包消息（ViewChatLogic.TEXT_REDPACKET）的单元格
    public GameObject meRedPacketPrefab;
    public GameObject theyRedPacketPrefab;
    // 顶部"加载更多"的提示
    public GameObject updateParent;
    public float cellSpacing = 10f;
    public long timeGapSeconds = 300;
    // 拉过顶部这么远时取更早的消息
    public float pullDistance = 40f;

    [NonSerialized]
    public ScrollRect scrollRect;
    // 可视区域（ScrollRect）
    [NonSerialized]
    public RectTransform rt;
    // 内容（本物体）
    [NonSerialized]
    public RectTransform gridRt;
    [NonSerialized]
    public RectTransform updateRt;

    // 显示中的消息（按时间先后）
    public List<ChatInfo.Chat> chatMsgs = new List<ChatInfo.Chat>();
    // 显示中的消息的 msgId：后来取的更早的消息（past）与打开时及之后新来的消息（future）
    public List<long> pastChatCellIndex = new List<long>();
    public List<long> futureChatCellIndex = new List<long>();
    // 单元格数（含时间行）与内容高度
    public int futureAllCellNum;
    public float futureOffest;
    // 显示中最早、最晚一条消息的时间
    public long startTime;
    public long lastTime;
    // 已取完全部更早的消息：不再取
    public bool permitUpdateMsgs = false;
    // 拉过顶部时取更早的消息
    public bool isDynamic = true;

    public GameObject NewUnreadChatGo;
    public Text NewUnreadChatText;
    protected int newUnreadChatNum = 0;

    // SetChatMsgs 的消息来源：有新消息时接在底部
    protected ChatInfo sourceChatInfo;
    private List<GameObject> cells = new List<GameObject>();
    private bool isUpdatingMsgs = false;
    private bool wasPulledToTop = false;

    protected virtual void Start()
    {
        if (scrollRect == null)
        {
            scrollRect = transform.parent.GetComponent<ScrollRect>();
        }
        rt = transform.parent.GetComponent<RectTransform>();
        gridRt = GetComponent<RectTransform>();
        if (updateParent != null)
        {
            updateRt = updateParent.GetComponent<RectTransform>();
        }
        setNewUnreadChatNum();
        Initialize();
    }

    public virtual void Initialize()
    {
    }

    /// <summary>
    /// 拉过顶部：取更早的消息
    /// </summary>
    public virtual void GetMoreMessage()
    {
    }

    public virtual void UpdateNewMessages()
    {
    }

    /// <summary>
    /// 没有更早的消息了
    /// </summary>
    public virtual void AfterUpdateNoneMessages()
    {
        permitUpdateMsgs = true;
        isDynamic = false;
        RecalculateSize(true);
    }

    protected virtual void OnDestroy()
    {
        ClearCells();
    }

    /// <summary>
    /// 显示 chatInfo 里最近的 PAGE_COUNT 条消息，之后它的新消息接在底部
    /// </summary>
    public void SetChatMsgs(ChatInfo chatInfo)
    {
        sourceChatInfo = chatInfo;
        chatMsgs.Clear();
        int begin = Mathf.Max(0, chatInfo.chatMsgs.Count - PAGE_COUNT);
        for (int i = begin; i < chatInfo.chatMsgs.Count; i++)
        {
            chatMsgs.Add(chatInfo.chatMsgs[i]);
        }
        InitFillItem(chatMsgs.Count);
    }

    /// <summary>
    /// 为 chatMsgs 的前 count 条消息建单元格，滚到最底
    /// </summary>
    public void InitFillItem(int count)
    {
        ClearCells();
        pastChatCellIndex.Clear();
        futureChatCellIndex.Clear();
        permitUpdateMsgs = false;
        isDynamic = true;
        if (count < chatMsgs.Count)
        {
            chatMsgs.RemoveRange(count, chatMsgs.Count - count);
        }
        for (int i = 0; i < chatMsgs.Count; i++)
        {
            futureChatCellIndex.Add(chatMsgs[i].msgId);
        }
        RecalculateSize(false);
        ScrollToBottom();
        wasPulledToTop = true;
    }

    /// <summary>
    /// 从 allMsgs 里把显示中最早一条之前的 PAGE_COUNT 条放到顶部；没有了时 AfterUpdateNoneMessages
    /// </summary>
    public IEnumerator UpdateNewMessage(List<ChatInfo.Chat> allMsgs)
    {
        if (isUpdatingMsgs)
        {
            yield break;
        }
        isUpdatingMsgs = true;
        if (updateParent != null)
        {
            updateParent.SetActive(true);
        }
        yield return null;

        // 消息按 msgId 先后排列：显示中最早一条之前的
        int firstIndex = allMsgs.Count;
        if (chatMsgs.Count > 0)
        {
            firstIndex = 0;
            while (firstIndex < allMsgs.Count && allMsgs[firstIndex].msgId < chatMsgs[0].msgId)
            {
                firstIndex++;
            }
        }
        int begin = Mathf.Max(0, firstIndex - PAGE_COUNT);
        List<ChatInfo.Chat> olderMsgs = allMsgs.GetRange(begin, firstIndex - begin);
        if (updateParent != null)
        {
            updateParent.SetActive(false);
        }
        isUpdatingMsgs = false;

        if (olderMsgs.Count == 0)
        {
            AfterUpdateNoneMessages();
            yield break;
        }
        float oldHeight = futureOffest;
        chatMsgs.InsertRange(0, olderMsgs);
        for (int i = olderMsgs.Count - 1; i >= 0; i--)
        {
            pastChatCellIndex.Insert(0, olderMsgs[i].msgId);
        }
        RecalculateSize(false);
        // 保持原来看到的消息不动
        if (gridRt != null)
        {
            gridRt.anchoredPosition = new Vector2(gridRt.anchoredPosition.x, gridRt.anchoredPosition.y + futureOffest - oldHeight);
        }
    }

    /// <summary>
    /// 按 chatMsgs 重建单元格并排好，内容高度为全部单元格之和；recycleInvisible：看不到的单元格隐藏
    /// </summary>
    public void RecalculateSize(bool recycleInvisible)
    {
        ClearCells();
        futureOffest = 0f;
        futureAllCellNum = 0;
        long previousTime = 0;
        for (int i = 0; i < chatMsgs.Count; i++)
        {
            ChatInfo.Chat chat = chatMsgs[i];
            if (timeCellPrefab != null && (i == 0 || chat.time - previousTime > timeGapSeconds))
            {
                AddTimeCell(chat.time);
            }
            AddChatCell(chat);
            previousTime = chat.time;
        }
        startTime = chatMsgs.Count > 0 ? chatMsgs[0].time : 0;
        lastTime = chatMsgs.Count > 0 ? chatMsgs[chatMsgs.Count - 1].time : 0;
        if (gridRt != null)
        {
            gridRt.sizeDelta = new Vector2(gridRt.sizeDelta.x, futureOffest);
        }
        if (recycleInvisible)
        {
            HideInvisibleCells();
        }
    }

    /// <summary>
    /// "新消息"提示：不在底部时收到的消息数
    /// </summary>
    public void setNewUnreadChatNum()
    {
        if (NewUnreadChatGo != null)
        {
            NewUnreadChatGo.SetActive(newUnreadChatNum > 0);
        }
        if (NewUnreadChatText != null)
        {
            NewUnreadChatText.text = newUnreadChatNum.ToString();
        }
    }

    protected virtual void Update()
    {
        if (scrollRect == null || gridRt == null)
        {
            return;
        }
        AppendNewMessages();
        bool isPulledToTop = IsPulledToTop();
        if (isPulledToTop && !wasPulledToTop && isDynamic && !permitUpdateMsgs && !isUpdatingMsgs)
        {
            GetMoreMessage();
        }
        wasPulledToTop = isPulledToTop;
        if (newUnreadChatNum > 0 && IsAtBottom())
        {
            newUnreadChatNum = 0;
            setNewUnreadChatNum();
        }
    }

    /// <summary>
    /// 来源里比显示中最晚一条更新的消息接在底部
    /// </summary>
    void AppendNewMessages()
    {
        if (sourceChatInfo == null || sourceChatInfo.chatMsgs.Count == 0)
        {
            return;
        }
        long lastMsgId = chatMsgs.Count > 0 ? chatMsgs[chatMsgs.Count - 1].msgId : long.MinValue;
        if (sourceChatInfo.chatMsgs[sourceChatInfo.chatMsgs.Count - 1].msgId <= lastMsgId)
        {
            return;
        }
        int firstNew = sourceChatInfo.chatMsgs.Count;
        while (firstNew > 0 && sourceChatInfo.chatMsgs[firstNew - 1].msgId > lastMsgId)
        {
            firstNew--;
        }
        bool wasAtBottom = IsAtBottom();
        int added = 0;
        for (int i = firstNew; i < sourceChatInfo.chatMsgs.Count; i++)
        {
            chatMsgs.Add(sourceChatInfo.chatMsgs[i]);
            futureChatCellIndex.Add(sourceChatInfo.chatMsgs[i].msgId);
            added++;
        }
        RecalculateSize(false);
        if (wasAtBottom)
        {
            ScrollToBottom();
        }
        else
        {
            newUnreadChatNum += added;
            setNewUnreadChatNum();
        }
    }

    void AddTimeCell(long time)
    {
        GameObject cell = CreateCell(timeCellPrefab);
        ViewChatTimeCellMapper mapper = cell.GetComponent<ViewChatTimeCellMapper>();
        if (mapper != null && mapper.time != null)
        {
            mapper.time.text = ZaldeVexTools.ServerTime2ClientTime(time).ToString("yyyy-MM-dd HH:mm");
        }
    }

    void AddChatCell(ChatInfo.Chat chat)
    {
        bool isMe = chat.speakerId == ANetModulesDataAtlas.userInfo.joyId;
        GameObject prefab = isMe ? meCellPrefab : theyCellPrefab;
        if (chat.msgText.StartsWith(ViewChatLogic.TEXT_REDPACKET) && meRedPacketPrefab != null)
        {
            prefab = isMe ? meRedPacketPrefab : theyRedPacketPrefab;
        }
        if (prefab == null)
        {
            return;
        }
        GameObject cell = CreateCell(prefab);
        ViewChatNormalMapper mapper = cell.GetComponent<ViewChatNormalMapper>();
        if (mapper == null)
        {
            return;
        }
        mapper.chatInfo = chat;
        mapper.text = GetMessageText(chat);
        if (mapper.player_name != null)
        {
            mapper.player_name.text = chat.speakerName;
        }
        if (mapper.alliance != null)
        {
            mapper.alliance.text = string.IsNullOrEmpty(chat.AllianceName) ? string.Empty : "[" + chat.AllianceName + "]";
        }
        if (mapper.vipLv != null)
        {
            mapper.vipLv.text = chat.vipLv.ToString();
        }
        DataBind content = mapper.GetDataBind(isMe ? "my_content" : "they_content");
        if (content != null && content.Text != null)
        {
            content.Text.text = chat.isNeedDisplayTrans ? chat.translate : mapper.text;
        }
    }

    /// <summary>
    /// 消息正文：第一个字符为种类（ViewChatLogic.TEXT_NORMAL 为文字），其后为内容
    /// </summary>
    static string GetMessageText(ChatInfo.Chat chat)
    {
        if (string.IsNullOrEmpty(chat.msgText))
        {
            return string.Empty;
        }
        //  分享的战报（"1" + 报告 id）：点开看
        if (chat.msgText.Substring(0, 1) == "1")
        {
            return ZaldeVexTools.GetStringContentFormat("chat_fightReport");
        }
        return chat.msgText.Substring(1);
    }

    GameObject CreateCell(GameObject prefab)
    {
        GameObject cell = Instantiate(prefab);
        cell.transform.SetParent(transform, false);
        cell.SetActive(true);
        RectTransform cellRt = cell.GetComponent<RectTransform>();
        float height = 0f;
        if (cellRt != null)
        {
            height = cellRt.rect.height;
            cellRt.anchoredPosition = new Vector2(cellRt.anchoredPosition.x, -futureOffest);
        }
        futureOffest += height + cellSpacing;
        futureAllCellNum++;
        cells.Add(cell);
        return cell;
    }

    void ClearCells()
    {
        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i] != null)
            {
                Destroy(cells[i]);
            }
        }
        cells.Clear();
    }

    void HideInvisibleCells()
    {
        if (rt == null || gridRt == null)
        {
            return;
        }
        float viewTop = gridRt.anchoredPosition.y;
        float viewBottom = viewTop + rt.rect.height;
        for (int i = 0; i < cells.Count; i++)
        {
            RectTransform cellRt = cells[i].GetComponent<RectTransform>();
            if (cellRt == null)
            {
                continue;
            }
            float top = -cellRt.anchoredPosition.y;
            float bottom = top + cellRt.rect.height;
            cells[i].SetActive(bottom >= viewTop && top <= viewBottom);
        }
    }

    /// <summary>
    /// 内容被拉过了顶部
    /// </summary>
    bool IsPulledToTop()
    {
        return gridRt.anchoredPosition.y < -pullDistance;
    }

    bool IsAtBottom()
    {
        if (rt == null)
        {
            return true;
        }
        return gridRt.anchoredPosition.y >= futureOffest - rt.rect.height - 1f;
    }

    void ScrollToBottom()
    {
        if (gridRt == null || rt == null)
        {
            return;
        }
        gridRt.anchoredPosition = new Vector2(gridRt.anchoredPosition.x, Mathf.Max(0f, futureOffest - rt.rect.height));
    }
}
