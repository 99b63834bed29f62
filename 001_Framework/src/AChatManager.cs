/*
 * Holds the client's chat, mail, chat-group and red-packet data and builds the requests that
 * change it. Each send method writes a request id and its fields through
 * ANetManager.SocketGameSend. Each reply is handled in two steps tagged with Net attributes: the
 * Self handler parses the stream into the static lists and fields, and the Other handler updates
 * whichever views are open from what was stored. Fields such as groupResult and robResult carry a
 * parsed value from a Self handler to its Other handler. Pushed messages and history replies share
 * ChatMsgsHandler, which merges group info and then routes each message through AddChat into the
 * world, alliance, group or report list, ordered by msgId.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 聊天与邮件的数据中心：世界/联盟/群聊消息、邮件与战报、聊天群组、红包，以及它们的网络请求。
/// 服务器推送的消息（SC_CHAT_MSGS）按频道分到各个列表里。
/// </summary>
public static class AChatManager
{
    // Message ids of the chat/mail requests. The tree names none (only the group rename, 56); the server stand-in
    // answers the same numbers. A reply comes back on the game channel (0) with the id of its request;
    // SC_CHAT_MSGS is also pushed on channel 1 when new messages arrive.
    public const int CS_CHAT_SEND = 711;
    public const int CS_CHAT_HISTORY = 712;
    /// <summary>
    /// Registered below on both channel 0 and channel 1, and shared with the CS_CHAT_HISTORY reply,
    /// so pushed and requested messages go through the same parser.
    /// </summary>
    public const int SC_CHAT_MSGS = 713;
    public const int CS_CHAT_GROUP = 714;
    /// <summary>
    /// No handler in this class listens for this id; the rename reply is left to
    /// ViewGroupRenameLogic.
    /// </summary>
    public const int CS_CHAT_GROUP_RENAME = 56;
    public const int CS_CHAT_TRANSLATE = 715;
    public const int CS_MAIL_REWARD = 731;
    public const int CS_MAIL_OPERATE = 732;
    public const int CS_REPORT_GET = 734;
    public const int CS_REDPACKET_INFO = 741;
    public const int CS_REDPACKET_ROB = 742;
    //  推送：我发出和抢到的红包（RoleRedpacket）
    public const int SC_REDPACKET_ROLE = 743;

    // CS_CHAT_GROUP operations
    public const byte GROUP_CREATE = 0;
    /// <summary>
    /// Sent as the operation byte by SendGroupOperate; create goes with groupId 0, and exit goes
    /// with an empty member list.
    /// </summary>
    public const byte GROUP_ENTER = 1;
    public const byte GROUP_EXIT = 2;
    // CS_MAIL_OPERATE operations
    public const byte MAIL_READ = 0;
    /// <summary>
    /// Passed by callers as the operate argument of SendMailOperate.
    /// </summary>
    public const byte MAIL_DELETE = 1;
    public const byte MAIL_LOCK = 2;

    /// <summary>
    /// Each list is kept in ascending msgId order by AddChat, with at most one entry for any pair
    /// of msgId and groupId.
    /// </summary>
    public static ChatInfo WorldChatInfo = new ChatInfo();
    public static ChatInfo UnionChatInfo = new ChatInfo();
    public static ChatInfo GroupChatInfo = new ChatInfo();
    //  邮件：系统邮件、战报、侦察报告（channel 4、5）
    public static ChatInfo ReportInfo = new ChatInfo();
    /// <summary>
    /// groupsInfo is keyed by groupId; its entries are replaced whole by the handlers below rather
    /// than edited field by field.
    /// </summary>
    public static ChatGroup chatGroup = new ChatGroup();

    //  当前聊天频道：1 世界，2 联盟，3 群聊
    public static byte channel = ZaldeVexConst.CHANNEL_WORLD;
    //  聊天界面的类型（3 = 群聊/私聊）
    public static int type = 0;
    /// <summary>
    /// In AddChat, new messages in this group do not raise its UnreadNum. GroupOperateDoEvent sets
    /// it to the group of the last successful group operation, or to 0 when that group no longer
    /// exists.
    /// </summary>
    public static long currentGroupId = 0;
    //  准备私聊的对象
    public static long currentPredictiveChatPartner = 0;
    public static string currentPredictiveChatPartnerName = "";
    //  点击坐标链接要去的地图坐标
    public static Vector2 gotoCoordinate;
    //  当前打开的邮件/战报
    public static long currentReportId = 0;
    public static ViewReportCellMapper currentReportCellMapper;
    //  有新的战报未取
    public static bool IsHasBattleReport = false;
    //  当前查看的红包
    public static long currentRPId = 0;
    public static bool isLookRecord = false;
    public static Redpacket currentRedpacket;

    /// <summary>
    /// Written by RobRedpacketHandler and read by RobRedpacketDoEvent; 0 means the red packet was
    /// grabbed.
    /// </summary>
    static byte robResult;

    /// <summary>
    /// 回到登录：上一个帐号的聊天、群与邮件不再留着
    /// </summary>
    public static void Clear()
    {
        // Only the message lists, the groups and the battle-report flag are reset; selection
        // fields such as currentGroupId and channel keep their values.
        WorldChatInfo.chatMsgs.Clear();
        UnionChatInfo.chatMsgs.Clear();
        GroupChatInfo.chatMsgs.Clear();
        ReportInfo.chatMsgs.Clear();
        chatGroup.groupsInfo.Clear();
        IsHasBattleReport = false;
    }

    #region 聊天

    /// <summary>
    /// 发一条聊天消息。写：Int32 id, Byte channel, Int64 groupId, String16 text
    /// </summary>
    public static void SendChatMsg(byte chatChannel, long groupId, string text)
    {
        // The lambda captures the arguments, and it writes them in the order given in the summary
        // when SocketGameSend runs it.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_CHAT_SEND);
            writer.WriteByte(chatChannel);
            writer.WriteInt64(groupId);
            writer.WriteString16(text);
        });
    }

    /// <summary>
    /// 取更早的消息。写：Int32 id, Byte channel, Int64 beforeMsgId（0 = 最新）, Int64 targetId（联盟或群组 id）, Int32 count
    /// </summary>
    public static void SendChatHistory(byte chatChannel, long beforeMsgId, long targetId, int count)
    {
        // A beforeMsgId of 0 asks for the newest messages; the reply comes back in the
        // SC_CHAT_MSGS layout through ChatMsgsHandler.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_CHAT_HISTORY);
            writer.WriteByte(chatChannel);
            writer.WriteInt64(beforeMsgId);
            writer.WriteInt64(targetId);
            writer.WriteInt32(count);
        });
    }

    /// <summary>
    /// 消息（推送与 CS_CHAT_HISTORY 的回复同形）：Int16 chatModule, Int32 消息数, 各 ChatInfo.Chat, Int32 群组数, 各 ChatGroup.GroupInfo
    /// </summary>
    [Net(0, NetRoleType.Self, SC_CHAT_MSGS)]
    [Net(1, NetRoleType.Self, SC_CHAT_MSGS)]
    [Net(0, NetRoleType.Self, CS_CHAT_HISTORY)]
    static void ChatMsgsHandler(NetStream reader)
    {
        // The whole stream is parsed into netChatInfo before any stored state changes, so a short
        // read fails before the lists are touched.
        NetChatInfo netChatInfo = new NetChatInfo();
        netChatInfo.chatModule = reader.ReadInt16();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            ChatInfo.Chat chat = new ChatInfo.Chat();
            chat.ReadFormNet(reader);
            netChatInfo.listChatInfo.Add(chat);
        }
        int groupCount = reader.ReadInt32();
        for (int i = 0; i < groupCount; i++)
        {
            ChatGroup.GroupInfo group = new ChatGroup.GroupInfo();
            group.ReadFormNet(reader);
            netChatInfo.listGroupInfo.Add(group);
        }
        // Groups are merged before messages are added, so a message for a group announced in this
        // same batch finds its GroupInfo in AddChat and can raise its unread count.
        foreach (ChatGroup.GroupInfo group in netChatInfo.listGroupInfo)
        {
            ChatGroup.GroupInfo old;
            // For example, if group 7 is stored with UnreadNum 3 and a draft, the incoming
            // GroupInfo for group 7 replaces it but keeps the 3 and the draft; all other fields
            // come from the server copy.
            if (chatGroup.groupsInfo.TryGetValue(group.groupId, out old))
            {
                group.UnreadNum = old.UnreadNum;
                group.draft = old.draft;
            }
            chatGroup.groupsInfo[group.groupId] = group;
        }
        foreach (ChatInfo.Chat chat in netChatInfo.listChatInfo)
        {
            AddChat(chat);
        }
        //  打开着的群聊：按新的消息重排
        if (GroupChatListView.instance != null)
        {
            // The open group list is emptied and rebuilt by Initialize from the merged groups and
            // messages.
            GroupChatListView.instance.chatMsgs.Clear();
            GroupChatListView.instance.Initialize();
        }
    }

    [Net(0, NetRoleType.Other, SC_CHAT_MSGS)]
    [Net(1, NetRoleType.Other, SC_CHAT_MSGS)]
    [Net(0, NetRoleType.Other, CS_CHAT_HISTORY)]
    static void ChatMsgsDoEvent(NetStream reader)
    {
        // The reader is not used here; the handler only refreshes the chat view and the HUD's mail
        // unread count when they are open.
        if (ViewChatLogic.instance != null)
        {
            ViewChatLogic.instance.RefreshDataBind();
        }
        if (ViewHUDLogic.Instance != null)
        {
            ViewHUDLogic.RefreshMailUnreadNum(false);
        }
    }

    /// <summary>
    /// 按频道与 id 顺序放入对应的列表（同一 id 只留一份）
    /// </summary>
    static void AddChat(ChatInfo.Chat chat)
    {
        ChatInfo target;
        // The message's channel picks the target list: alliance goes to UnionChatInfo, group to
        // GroupChatInfo, channels 4 and 5 to ReportInfo, and anything else to WorldChatInfo.
        switch (chat.channel)
        {
            case ZaldeVexConst.CHANNEL_ALLIANCE:
                target = UnionChatInfo;
                break;
            case ZaldeVexConst.CHANNEL_GROUP:
                target = GroupChatInfo;
                ChatGroup.GroupInfo group;
                // The unread count rises only for a group already known in groupsInfo that is not
                // the group currently open.
                if (chatGroup.groupsInfo.TryGetValue(chat.groupId, out group) && chat.groupId != currentGroupId)
                {
                    group.UnreadNum++;
                }
                break;
            case 4:
            case 5:
                target = ReportInfo;
                // Any report with reportType 5 sets IsHasBattleReport; nothing in this class sets
                // it back to false except Clear.
                if (chat.reportType == 5)
                {
                    IsHasBattleReport = true;
                }
                break;
            default:
                target = WorldChatInfo;
                break;
        }
        // A match needs both msgId and groupId. A matching entry is replaced in its current slot,
        // so the list order is kept.
        for (int i = 0; i < target.chatMsgs.Count; i++)
        {
            if (target.chatMsgs[i].msgId == chat.msgId && target.chatMsgs[i].groupId == chat.groupId)
            {
                target.chatMsgs[i] = chat;
                return;
            }
        }
        // The insertion point is found by walking back from the end. For example, with msgIds [10,
        // 20, 30] and a new message 25, index goes from 3 to 2 and stops at 20, which gives [10,
        // 20, 25, 30]. An equal msgId does not move the index, so the new message is placed after
        // it.
        int index = target.chatMsgs.Count;
        while (index > 0 && target.chatMsgs[index - 1].msgId > chat.msgId)
        {
            index--;
        }
        target.chatMsgs.Insert(index, chat);
    }

    /// <summary>
    /// 回到最新的消息
    /// </summary>
    public static void GoEnd()
    {
        // Only the chat view is refreshed; the scroll back to the newest message is left to
        // RefreshDataBind.
        if (ViewChatLogic.instance != null)
        {
            ViewChatLogic.instance.RefreshDataBind();
        }
    }

    /// <summary>
    /// 翻译一条消息。写：Int32 id, Int64 msgId, Byte channel, String16 语言；回复：Int64 msgId, String16 译文
    /// </summary>
    public static void TranslateChatText(ChatInfo.Chat chat)
    {
        // The current language is read when the request is made, so the reply comes in the
        // language chosen at that moment.
        string language = Singleton<ALocalizeManager>.Instance.CurrentLanguageNick;
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_CHAT_TRANSLATE);
            writer.WriteInt64(chat.msgId);
            writer.WriteByte(chat.channel);
            writer.WriteString16(language);
        });
    }

    [Net(0, NetRoleType.Self, CS_CHAT_TRANSLATE)]
    static void TranslateHandler(NetStream reader)
    {
        long msgId = reader.ReadInt64();
        string translate = reader.ReadString16();
        // ReportInfo is not searched. Every message in the three chat lists that has this msgId
        // gets the translation, whatever its group.
        foreach (ChatInfo info in new ChatInfo[] { WorldChatInfo, UnionChatInfo, GroupChatInfo })
        {
            foreach (ChatInfo.Chat chat in info.chatMsgs)
            {
                if (chat.msgId == msgId)
                {
                    chat.translate = translate;
                    chat.isNeedDisplayTrans = true;
                }
            }
        }
    }

    [Net(0, NetRoleType.Other, CS_CHAT_TRANSLATE)]
    static void TranslateDoEvent(NetStream reader)
    {
        // The view is refreshed so that messages with isNeedDisplayTrans set show their
        // translation.
        GoEnd();
    }

    #endregion

    #region 群聊

    /// <summary>
    /// 群组操作。写：Int32 id, Byte 操作, Int64 groupId, Int32 成员数, 各 Int64 成员 id；
    /// 回复：Byte 结果, Int64 groupId（退出时为退出的群），然后与 SC_CHAT_MSGS 相同的群组表（Int32 数, 各 GroupInfo）
    /// </summary>
    static void SendGroupOperate(byte operate, long groupId, List<long> members)
    {
        // A null member list becomes an empty one, so a count of 0 is written. The lambda writes
        // this copy, so the count and the ids it writes agree even if the caller's list changes
        // afterwards.
        List<long> ids = members == null ? new List<long>() : new List<long>(members);
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_CHAT_GROUP);
            writer.WriteByte(operate);
            writer.WriteInt64(groupId);
            writer.WriteInt32(ids.Count);
            for (int i = 0; i < ids.Count; i++)
            {
                writer.WriteInt64(ids[i]);
            }
        });
    }

    /// <summary>
    /// These carry the parsed result and group id from GroupOperateHandler to GroupOperateDoEvent.
    /// </summary>
    static byte groupResult;
    static long groupResultId;

    [Net(0, NetRoleType.Self, CS_CHAT_GROUP)]
    static void GroupOperateHandler(NetStream reader)
    {
        groupResult = reader.ReadByte();
        groupResultId = reader.ReadInt64();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            ChatGroup.GroupInfo group = new ChatGroup.GroupInfo();
            group.ReadFormNet(reader);
            // Each returned group replaces its stored entry, and its UnreadNum and draft are not
            // carried over, unlike in ChatMsgsHandler.
            chatGroup.groupsInfo[group.groupId] = group;
        }
        // A successful reply with an empty group table is taken as an exit, and groupResultId is
        // then removed.
        if (groupResult == 0 && count == 0)
        {
            //  退出：群组已不在
            chatGroup.groupsInfo.Remove(groupResultId);
        }
    }

    [Net(0, NetRoleType.Other, CS_CHAT_GROUP)]
    static void GroupOperateDoEvent(NetStream reader)
    {
        // On a non-zero result the dialog stays open and currentGroupId keeps its value.
        if (groupResult != 0)
        {
            return;
        }
        // For example, after a create the new group's id is in groupsInfo and becomes current;
        // after an exit the id was just removed, so currentGroupId falls back to 0.
        currentGroupId = chatGroup.groupsInfo.ContainsKey(groupResultId) ? groupResultId : 0;
        AUIManager.CloseDialog("chat_AddMemberView");
        if (ViewChatLogic.instance != null)
        {
            ViewChatLogic.instance.RefreshTitle();
            ViewChatLogic.instance.RefreshDataBind();
        }
    }

    public static void SendCreatChatGroup(List<long> members)
    {
        SendGroupOperate(GROUP_CREATE, 0, members);
    }

    /// <summary>
    /// 把新选的成员拉进当前群
    /// </summary>
    public static void SendOtherEnterChatGroup()
    {
        // The members picked in the add-member view are copied by SendGroupOperate when the
        // request is sent.
        SendGroupOperate(GROUP_ENTER, currentGroupId, ViewAddMemberLogic.NewGroupMembersId);
    }

    public static void SendExitChatGroup(long groupId)
    {
        SendGroupOperate(GROUP_EXIT, groupId, null);
    }

    /// <summary>
    /// 与选中的玩家开始私聊（建一个两人的群）
    /// </summary>
    public static void SendMailToPartner()
    {
        List<long> members = new List<long>();
        // The player's own id goes first. The partner is added only when one is set and differs
        // from the player, so with no partner the create request carries one member.
        members.Add(ANetModulesDataAtlas.userInfo.joyId);
        if (currentPredictiveChatPartner != 0 && currentPredictiveChatPartner != ANetModulesDataAtlas.userInfo.joyId)
        {
            members.Add(currentPredictiveChatPartner);
        }
        SendCreatChatGroup(members);
    }

    /// <summary>
    /// 群改名（ViewGroupRenameLogic 处理回复）。写：Int32 56, Int64 groupId, String16 新名字, Int32 类型（0 只检查名字，1 改名）
    /// </summary>
    public static void TestChatGroupChangeName(long groupId)
    {
        // renameType 0 asks the server only to check the name; the stored group name is not
        // changed.
        SendGroupRename(groupId, 0);
    }

    public static void SendNameChangeChatGroup(long groupId)
    {
        SendGroupRename(groupId, 1);
    }

    static void SendGroupRename(long groupId, int renameType)
    {
        // The name is read once, so the same string is sent and applied to the stored group.
        string name = ViewGroupRenameLogic.rename;
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_CHAT_GROUP_RENAME);
            writer.WriteInt64(groupId);
            writer.WriteString16(name);
            writer.WriteInt32(renameType);
        });
        // With renameType 1 the stored name is changed right after the request is sent, without
        // waiting for a reply.
        if (renameType == 1)
        {
            ChatGroup.GroupInfo group;
            if (chatGroup.groupsInfo.TryGetValue(groupId, out group))
            {
                group.groupName = name;
            }
        }
    }

    #endregion

    #region 邮件

    /// <summary>
    /// 领取一封邮件的附件。写：Int32 id, Int64 msgId（0 = 全部）；回复：Byte 结果, Int32 数, 各 Int64 已领取的 msgId
    /// </summary>
    public static void GetMailReward(long msgId)
    {
        // A msgId of 0 claims every mail, which is how GetMailRewardAll works.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_MAIL_REWARD);
            writer.WriteInt64(msgId);
        });
    }

    public static void GetMailRewardAll()
    {
        GetMailReward(0);
    }

    [Net(0, NetRoleType.Self, CS_MAIL_REWARD)]
    static void MailRewardHandler(NetStream reader)
    {
        // The result byte is read and not checked; the ids listed after it are marked whatever its
        // value.
        reader.ReadByte();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            long msgId = reader.ReadInt64();
            // Only ReportInfo is searched; each matching mail is marked both claimed and read.
            foreach (ChatInfo.Chat chat in ReportInfo.chatMsgs)
            {
                if (chat.msgId == msgId)
                {
                    chat.isGeted = true;
                    chat.isRead = true;
                }
            }
        }
    }

    [Net(0, NetRoleType.Other, CS_MAIL_REWARD)]
    static void MailRewardDoEvent(NetStream reader)
    {
        if (ViewMailLogic.instance != null)
        {
            ViewMailLogic.instance.RefreshDataBind();
        }
    }

    /// <summary>
    /// 邮件操作（已读、删除、收藏）。写：Int32 id, Byte 操作, Int32 数, 各 Int64 msgId；无回复内容
    /// </summary>
    public static void SendMailOperate(byte operate, List<long> msgIds)
    {
        // The ids are copied before the send, and no local list is changed here.
        List<long> ids = new List<long>(msgIds);
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_MAIL_OPERATE);
            writer.WriteByte(operate);
            writer.WriteInt32(ids.Count);
            for (int i = 0; i < ids.Count; i++)
            {
                writer.WriteInt64(ids[i]);
            }
        });
    }

    /// <summary>
    /// 取一封分享在聊天里的报告。写：Int32 id, Byte 类型（1 战报，2 侦察）, Int64 msgId；回复：Byte 类型, String16 报告（JSON，空 = 已不存在）
    /// </summary>
    public static void SendGetReport(byte reportType, long msgId)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_REPORT_GET);
            writer.WriteByte(reportType);
            writer.WriteInt64(msgId);
        });
    }

    /// <summary>
    /// Keeps the report type from GetReportHandler so that GetReportDoEvent can open the right
    /// report view.
    /// </summary>
    static byte gotReportType;

    [Net(0, NetRoleType.Self, CS_REPORT_GET)]
    static void GetReportHandler(NetStream reader)
    {
        gotReportType = reader.ReadByte();
        // The report JSON is stored on ViewMailLogic, where GetReportDoEvent and OpenReportInChat
        // read it.
        ViewMailLogic.currentClickReportInChat = reader.ReadString16();
    }

    [Net(0, NetRoleType.Other, CS_REPORT_GET)]
    static void GetReportDoEvent(NetStream reader)
    {
        // A null or empty report means the server no longer has it, and a tip is shown instead of
        // a view.
        if (string.IsNullOrEmpty(ViewMailLogic.currentClickReportInChat))
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("report_not_exist");
            return;
        }
        ViewMailLogic.OpenReportInChat(gotReportType);
    }

    #endregion

    #region 红包

    /// <summary>
    /// 取一个红包的详情。写：Int32 id, Int64 红包 id；回复：Redpacket（Redpacket.ReadFromNet）
    /// </summary>
    public static void GetRedpacketInfoMsg(long redpacketId)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_REDPACKET_INFO);
            writer.WriteInt64(redpacketId);
        });
    }

    [Net(0, NetRoleType.Self, CS_REDPACKET_INFO)]
    static void RedpacketInfoHandler(NetStream reader)
    {
        Redpacket redpacket = new Redpacket();
        redpacket.ReadFromNet(reader);
        // Each reply replaces currentRedpacket with a new object, which the record view reads when
        // it refreshes.
        currentRedpacket = redpacket;
    }

    [Net(0, NetRoleType.Other, CS_REDPACKET_INFO)]
    static void RedpacketInfoDoEvent(NetStream reader)
    {
        if (ViewRedPacketRecordLogic.instance != null)
        {
            ViewRedPacketRecordLogic.instance.Refresh();
        }
    }

    /// <summary>
    /// 抢当前红包。写：Int32 id, Int64 红包 id；回复：Byte 结果（0 抢到），然后是红包的最新详情（Redpacket）
    /// </summary>
    public static void SendRobRedpacketMsg()
    {
        // 点中的红包消息：正文为 TEXT_REDPACKET 加红包 id
        currentRPId = long.Parse(ViewChatLogic.clickChatInfo.msgText.Substring(1));
        // currentRPId comes from the clicked message with its single leading marker character
        // removed; for the marker followed by 1234 it becomes 1234. The value is copied into a
        // local so the lambda writes this id.
        long redpacketId = currentRPId;
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_REDPACKET_ROB);
            writer.WriteInt64(redpacketId);
        });
    }

    [Net(1, NetRoleType.Self, SC_REDPACKET_ROLE)]
    static void RoleRedpacketHandler(NetStream reader)
    {
        // Pushed on channel 1; the player's own red-packet record is updated in place rather than
        // replaced.
        ANetModulesDataAtlas.userRedpacket.ReadFromNet(reader);
    }

    [Net(0, NetRoleType.Self, CS_REDPACKET_ROB)]
    static void RobRedpacketHandler(NetStream reader)
    {
        // The red packet's latest details are stored whether or not the grab succeeded.
        robResult = reader.ReadByte();
        Redpacket redpacket = new Redpacket();
        redpacket.ReadFromNet(reader);
        currentRedpacket = redpacket;
    }

    [Net(0, NetRoleType.Other, CS_REDPACKET_ROB)]
    static void RobRedpacketDoEvent(NetStream reader)
    {
        // On a failed grab the tip is shown, and the record view is still refreshed with the red
        // packet's details.
        if (robResult != 0)
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("redpacket_empty");
        }
        if (ViewRedPacketRecordLogic.instance != null)
        {
            ViewRedPacketRecordLogic.instance.Refresh();
        }
    }

    #endregion
}
