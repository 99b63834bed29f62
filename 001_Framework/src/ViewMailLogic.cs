/*
 * Backs the mail dialog with static state shared by its list adapters. Awake rebuilds reportsDict
 * from AChatManager.ReportInfo so each mail can be found by msgId, and the static helpers act on
 * selections the adapters pass in. Read, delete and lock first change the local Chat objects or
 * lists, then send one mail operation with the affected ids. Delete, lock and share can also act
 * on the report whose id is AChatManager.currentReportId. A report shared into chat is sent as a
 * kind digit followed by the msgId, which GetReportFromServer parses back.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 邮件界面：系统邮件页与战报页（各自的列表适配器），批量选择、已读、删除、领取附件、收藏与分享报告。
/// 邮件与报告都在 AChatManager.ReportInfo 里，按 msgId 记在 reportsDict。
/// </summary>
public class ViewMailLogic : UIViewDataBind
{
    public static ViewMailLogic instance;
    public static Dictionary<long, ChatInfo.Chat> reportsDict = new Dictionary<long, ChatInfo.Chat>();
    //  当前打开的报告页："MOSTER" 怪物战报，"SCOUT" 侦察报告
    public static string currentClickReport = "";
    //  从聊天里打开的报告（JSON）
    public static string currentClickReportInChat = "";
    public static bool isSelectAll = false;
    //  删除的是群聊而不是邮件
    public static bool isGroup = false;

    public bool isBatchMode = false;
    public Toggle systemToggle;
    public Toggle fightReportToggle;
    public Toggle selectToggle;
    public GameObject bottomPanel;
    public GameObject textPanel;
    public Text textPanelText;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "toggle_system":
                systemToggle = dataBind.GetComponent<Toggle>();
                break;
            case "toggle_fightReport":
                fightReportToggle = dataBind.GetComponent<Toggle>();
                break;
            case "selectToggle":
                selectToggle = dataBind.GetComponent<Toggle>();
                break;
            case "Panel_bottom":
                bottomPanel = dataBind.gameObject;
                break;
            case "panel_text":
                textPanel = dataBind.gameObject;
                break;
            case "text_remind":
                textPanelText = dataBind.GetComponent<Text>();
                break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        if (dataBind.key == "btn_monsterReport")
        {
            button.onClick.AddListener(() => currentClickReport = "MOSTER");
        }
        else if (dataBind.key == "btn_scoutReport")
        {
            button.onClick.AddListener(() => currentClickReport = "SCOUT");
        }
    }

    public override void Awake()
    {
        instance = this;
        // The dictionary is cleared before refilling, so reports removed since the last opening do
        // not linger; if two chats share a msgId, the later one wins.
        reportsDict.Clear();
        foreach (ChatInfo.Chat chat in AChatManager.ReportInfo.chatMsgs)
        {
            reportsDict[chat.msgId] = chat;
        }
        base.Awake();
    }

    public override void Destroy()
    {
        instance = null;
        // isSelectAll is reset, so the next opening starts with select-all off.
        isSelectAll = false;
    }

    /// <summary>
    /// 邮件带有未领取的附件
    /// </summary>
    public static bool IsHaveItem(ChatInfo.Chat chat)
    {
        return chat != null && !chat.isGeted && !string.IsNullOrEmpty(chat.msgAccessory);
    }

    /// <summary>
    /// 全选 / 全不选
    /// </summary>
    public static void SelectAll(List<ChatInfo.Chat> reports, List<ChatInfo.Chat> selected, Toggle toggle)
    {
        // This toggles the shared flag rather than reading the toggle. Going from off to on,
        // selected becomes a copy of every report; going from on to off, it is left empty.
        isSelectAll = !isSelectAll;
        selected.Clear();
        if (isSelectAll)
        {
            selected.AddRange(reports);
        }
        if (toggle != null)
        {
            toggle.isOn = isSelectAll;
        }
    }

    static List<long> IdsOf(List<ChatInfo.Chat> chats)
    {
        // Keeps the selection order, with one id per chat, duplicates included.
        List<long> ids = new List<long>();
        foreach (ChatInfo.Chat chat in chats)
        {
            ids.Add(chat.msgId);
        }
        return ids;
    }

    public static void SetRead(List<ChatInfo.Chat> selected)
    {
        foreach (ChatInfo.Chat chat in selected)
        {
            // Mails are marked read locally before the request is sent, and the selection is
            // emptied afterwards so the next batch starts fresh.
            chat.isRead = true;
        }
        AChatManager.SendMailOperate(AChatManager.MAIL_READ, IdsOf(selected));
        selected.Clear();
    }

    /// <summary>
    /// 删除选中的（收藏的不删）
    /// </summary>
    public static void DeleteAll(List<ChatInfo.Chat> selected)
    {
        List<ChatInfo.Chat> deleted = new List<ChatInfo.Chat>();
        foreach (ChatInfo.Chat chat in selected)
        {
            // Locked (collected) mails are skipped, but they still drop out of the selection.
            if (!chat.isLock)
            {
                deleted.Add(chat);
            }
        }
        RemoveReports(deleted);
        selected.Clear();
    }

    static void RemoveReports(List<ChatInfo.Chat> chats)
    {
        // An empty batch sends no request.
        if (chats.Count == 0)
        {
            return;
        }
        foreach (ChatInfo.Chat chat in chats)
        {
            // Each mail is removed from both the shared list and the lookup, so neither still
            // holds it.
            AChatManager.ReportInfo.chatMsgs.Remove(chat);
            reportsDict.Remove(chat.msgId);
        }
        AChatManager.SendMailOperate(AChatManager.MAIL_DELETE, IdsOf(chats));
    }

    /// <summary>
    /// 删除当前打开的邮件，或退出当前群聊；做了返回 true
    /// </summary>
    public static bool DeleteReportOrGroup(bool group)
    {
        if (group)
        {
            // Zero means no group is open, so nothing is sent and false is returned.
            if (AChatManager.currentGroupId == 0)
            {
                return false;
            }
            AChatManager.SendExitChatGroup(AChatManager.currentGroupId);
            return true;
        }
        ChatInfo.Chat chat;
        // An unknown id or a locked report is refused with false, the same rule the batch delete
        // keeps.
        if (!reportsDict.TryGetValue(AChatManager.currentReportId, out chat) || chat.isLock)
        {
            return false;
        }
        RemoveReports(new List<ChatInfo.Chat> { chat });
        return true;
    }

    /// <summary>
    /// 收藏 / 取消收藏当前打开的报告
    /// </summary>
    public static void CollectReport()
    {
        ChatInfo.Chat chat;
        if (!reportsDict.TryGetValue(AChatManager.currentReportId, out chat))
        {
            return;
        }
        // The lock is flipped locally, and the same operation is sent in both directions; the open
        // cell's lock tag then follows the new state.
        chat.isLock = !chat.isLock;
        AChatManager.SendMailOperate(AChatManager.MAIL_LOCK, new List<long> { chat.msgId });
        if (AChatManager.currentReportCellMapper != null)
        {
            AChatManager.currentReportCellMapper.lockTag.SetActive(chat.isLock);
        }
    }

    /// <summary>
    /// 把当前打开的报告分享到聊天（联盟频道，没有联盟时世界频道）：正文为 "1"/"2" + 报告 id
    /// </summary>
    public static void ShareReport()
    {
        ChatInfo.Chat chat;
        if (!reportsDict.TryGetValue(AChatManager.currentReportId, out chat))
        {
            return;
        }
        // Example: a reportType 4 report with msgId 123 is sent as "2123"; any other type with
        // msgId 123 is sent as "1123".
        string kind = chat.reportType == 4 ? "2" : "1";
        long unionId = ANetModulesDataAtlas.userInfo.unionId;
        // With a union, the union id goes with the alliance channel; otherwise the world channel
        // is used with id 0.
        byte chatChannel = unionId != 0 ? ZaldeVexConst.CHANNEL_ALLIANCE : ZaldeVexConst.CHANNEL_WORLD;
        AChatManager.SendChatMsg(chatChannel, unionId, kind + chat.msgId);
    }

    /// <summary>
    /// 打开聊天里点中的、分享的报告（1 战报，2 侦察）：先向服务器取报告
    /// </summary>
    public static void GetReportFromServer(int reportType)
    {
        if (ViewChatLogic.clickChatInfo == null)
        {
            return;
        }
        long msgId;
        // Drops the leading kind digit, so "2123" parses to 123; text that does not parse sends
        // nothing.
        if (long.TryParse(ViewChatLogic.clickChatInfo.msgText.Substring(1), out msgId))
        {
            AChatManager.SendGetReport((byte)reportType, msgId);
        }
    }

    /// <summary>
    /// 报告取到后打开它的界面
    /// </summary>
    public static void OpenReportInChat(int reportType)
    {
        // Type 2 opens the scout report view; any other type opens the fight report view.
        ACustomExpression.ShowView(new object[] { reportType == 2 ? "mail_ReportView" : "mail_fightReportView", "default" });
    }
}
