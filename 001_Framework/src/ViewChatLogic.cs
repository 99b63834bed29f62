/*
 * Drives the chat view's inputs and sending. Bind stores the title, the input field and the
 * panels, and shows the world, union or group panel according to the chat manager's channel and
 * group id. StartBegin resets the input mode and the button group, and StartEnd applies them. The
 * static switch and toggle methods change the shared state and redraw only while an instance is
 * open. The send methods take and clear the trimmed input, skip empty text, and send it with the
 * normal-text prefix to the channel, the group or, in notice mode, the general channel.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 聊天界面：世界/联盟/群聊的输入（键盘、语音、公告三种输入方式）与发送，和点中消息时记下的消息与位置。
/// 消息正文的第一个字符是种类：0 普通文字，1 分享的战报，2 分享的侦察报告（其后为报告 id），3 红包（其后为红包 id）。
/// </summary>
public class ViewChatLogic : UIViewDataBind
{
    public const string TEXT_NORMAL = "0";
    public const string TEXT_REDPACKET = "3";

    public static ViewChatLogic instance;
    //  点中的消息与点击位置（弹出操作菜单用）
    public static ChatInfo.Chat clickChatInfo;
    public static Vector3 clickPosition;
    //  点中的语音消息
    public static string currentVoice;
    public static ViewChatNormalMapper currentVoiceCell;

    //  输入方式：0 键盘，1 语音，2 公告
    static int inputMode = 0;
    /// <summary>
    /// Both are static, so the mode carries over between instances until StartBegin resets them to
    /// keyboard and closed.
    /// </summary>
    static bool isBtnGroupOpen = false;

    private Text title;
    private InputField inputChat;
    private GameObject panelKeyboard;
    private GameObject panelVoice;
    private GameObject panelNotice;
    private GameObject panelBtnGroup;
    private GameObject panelWorld;
    private GameObject panelUnion;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                title = dataBind.GetComponent<Text>();
                break;
            case "input_chat":
                inputChat = dataBind.GetComponent<InputField>();
                break;
            case "panel_keyboard":
                panelKeyboard = dataBind.gameObject;
                break;
            case "panel_voice":
                panelVoice = dataBind.gameObject;
                break;
            case "panel_notice":
                panelNotice = dataBind.gameObject;
                break;
            case "panel_btnGroup":
                panelBtnGroup = dataBind.gameObject;
                break;
            case "panel_world":
                panelWorld = dataBind.gameObject;
                // World shows with no group and a non-alliance channel, union with no group and
                // the alliance channel, and group whenever a group id is set, so exactly one of
                // the three panels is on.
                panelWorld.SetActive(AChatManager.currentGroupId == 0 && AChatManager.channel != ZaldeVexConst.CHANNEL_ALLIANCE);
                break;
            case "panel_union":
                panelUnion = dataBind.gameObject;
                panelUnion.SetActive(AChatManager.currentGroupId == 0 && AChatManager.channel == ZaldeVexConst.CHANNEL_ALLIANCE);
                break;
            case "panel_group":
                dataBind.gameObject.SetActive(AChatManager.currentGroupId != 0);
                break;
        }
        yield break;
    }

    public override void StartBegin()
    {
        instance = this;
        inputMode = 0;
        isBtnGroupOpen = false;
    }

    public override void StartEnd()
    {
        RefreshTitle();
        RefreshInputMode();
    }

    public override void Destroy()
    {
        // Clears the static references, so later static calls find no instance and no old voice
        // cell.
        instance = null;
        clickChatInfo = null;
        currentVoiceCell = null;
    }

    /// <summary>
    /// 标题：群聊显示群名，否则显示频道名
    /// </summary>
    public void RefreshTitle()
    {
        if (title == null)
        {
            return;
        }
        ChatGroup.GroupInfo group;
        // A group id with no entry in the group table falls back to the channel name.
        if (AChatManager.currentGroupId != 0 && AChatManager.chatGroup.groupsInfo.TryGetValue(AChatManager.currentGroupId, out group))
        {
            title.text = group.groupName;
        }
        else
        {
            title.text = ZaldeVexTools.GetStringContentFormat(AChatManager.channel == ZaldeVexConst.CHANNEL_ALLIANCE ? "union" : "world");
        }
    }

    void RefreshInputMode()
    {
        if (panelKeyboard != null)
        {
            panelKeyboard.SetActive(inputMode == 0);
        }
        if (panelVoice != null)
        {
            panelVoice.SetActive(inputMode == 1);
        }
        if (panelNotice != null)
        {
            panelNotice.SetActive(inputMode == 2);
        }
        if (panelBtnGroup != null)
        {
            panelBtnGroup.SetActive(isBtnGroupOpen);
        }
    }

    /// <summary>
    /// 频道页签（世界/联盟）
    /// </summary>
    public void ShowWorld()
    {
        SwitchChannel(ZaldeVexConst.CHANNEL_WORLD);
    }

    public void ShowUnion()
    {
        SwitchChannel(ZaldeVexConst.CHANNEL_ALLIANCE);
    }

    void SwitchChannel(byte chatChannel)
    {
        AChatManager.channel = chatChannel;
        // Switching channel leaves any group, so the world or union panel is bound instead of the
        // group panel.
        AChatManager.currentGroupId = 0;
        RefreshTitle();
        RefreshDataBind();
    }

    public static void TurnToKeyboard()
    {
        inputMode = 0;
        if (instance != null)
        {
            instance.RefreshInputMode();
        }
    }

    public static void TurnToVoice()
    {
        inputMode = 1;
        if (instance != null)
        {
            instance.RefreshInputMode();
        }
    }

    public static void TurnToNotice()
    {
        inputMode = 2;
        if (instance != null)
        {
            instance.RefreshInputMode();
        }
    }

    public static void OpenOrCloseBtnGroup()
    {
        isBtnGroupOpen = !isBtnGroupOpen;
        if (instance != null)
        {
            instance.RefreshInputMode();
        }
    }

    /// <summary>
    /// 取出输入框的文字并清空
    /// </summary>
    static string TakeInput()
    {
        if (instance == null || instance.inputChat == null)
        {
            return "";
        }
        string text = instance.inputChat.text;
        // The field is cleared before trimming, so it empties even when the text is only spaces
        // and nothing gets sent.
        instance.inputChat.text = "";
        return text == null ? "" : text.Trim();
    }

    /// <summary>
    /// 发到当前频道（世界或联盟）；公告输入方式发到综合频道（全服公告）
    /// </summary>
    public static void SendWorldChatMsg()
    {
        string text = TakeInput();
        if (text.Length == 0)
        {
            return;
        }
        // Notice mode overrides the tab: in the alliance tab with mode 2, the message goes to the
        // general channel.
        byte chatChannel = inputMode == 2 ? (byte)ZaldeVexConst.ChatChannelType.GENERRAL : AChatManager.channel;
        // Only the alliance channel carries a target, the player's union id; other channels send
        // 0.
        long targetId = chatChannel == ZaldeVexConst.CHANNEL_ALLIANCE ? ANetModulesDataAtlas.userInfo.unionId : 0;
        AChatManager.SendChatMsg(chatChannel, targetId, TEXT_NORMAL + text);
    }

    public static void SendGroupChatMsg()
    {
        string text = TakeInput();
        // Group messages need a group; with id 0 the taken text is dropped, since the field was
        // already cleared.
        if (text.Length == 0 || AChatManager.currentGroupId == 0)
        {
            return;
        }
        AChatManager.SendChatMsg(ZaldeVexConst.CHANNEL_GROUP, AChatManager.currentGroupId, TEXT_NORMAL + text);
    }

    /// <summary>
    /// 在世界频道发一条招募：邀请大家加入我的联盟
    /// </summary>
    public static void SendUnionAlliance()
    {
        // Players without an alliance (union id 0) send nothing.
        if (ANetModulesDataAtlas.userInfo.unionId == 0)
        {
            return;
        }
        // Always posted to the world channel with target 0, whatever tab is open.
        string text = ZaldeVexTools.GetStringContentFormat("Alliance_invitation_content", "[" + UnionInfo.UserUnion.unionName + "]");
        AChatManager.SendChatMsg(ZaldeVexConst.CHANNEL_WORLD, 0, TEXT_NORMAL + text);
    }

    /// <summary>
    /// 取更早的消息
    /// </summary>
    public static void sendMoreChatMessage(int chatChannel, long beforeMsgId, long targetId, int count)
    {
        // The channel is narrowed to a byte for the chat manager.
        AChatManager.SendChatHistory((byte)chatChannel, beforeMsgId, targetId, count);
    }

    /// <summary>
    /// 播放点中的语音：标记为已读并切到播放状态
    /// </summary>
    public static void GetVoiceFromServer()
    {
        // Needs both a tapped voice cell and its voice id; if either is missing, nothing changes.
        if (currentVoiceCell == null || string.IsNullOrEmpty(currentVoice))
        {
            return;
        }
        if (currentVoiceCell.chatInfo != null)
        {
            // Only marks the message read and swaps the play and stop icons; this method sends no
            // request.
            currentVoiceCell.chatInfo.isRead = true;
        }
        if (currentVoiceCell.play != null)
        {
            currentVoiceCell.play.SetActive(false);
        }
        if (currentVoiceCell.stop != null)
        {
            currentVoiceCell.stop.SetActive(true);
        }
    }

    public static void Copy(string text)
    {
        // Writes the text to the system clipboard through Unity.
        GUIUtility.systemCopyBuffer = text;
    }
}
