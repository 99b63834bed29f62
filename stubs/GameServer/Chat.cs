// Part of the game's server stand-in: chat (world and alliance channels) and the mail box (system mails with rewards).
// Messages are kept for the server's life; each new one is pushed (SC_CHAT_MSGS) to the players online who may read it.
// Wire form of one message: ChatInfo.Chat.ReadFormNet; of a message list: AChatManager.ChatMsgsHandler.
// Requests (ids as in AChatManager): 711 send, 712 history (reply 712), 731 take mail rewards (reply 731), 732 read/delete/lock mails.
// Push 713: new messages; at the login the latest chat messages and every mail of the player.
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using NetLibrary.src;

namespace GameServer
{
    public static class Chat
    {
        public const int CS_CHAT_SEND = 711;
        public const int CS_CHAT_HISTORY = 712;
        public const int SC_CHAT_MSGS = 713;
        public const int CS_MAIL_REWARD = 731;
        public const int CS_MAIL_OPERATE = 732;
        public const int CS_GM_MAIL = 152;

        public const byte CHANNEL_WORLD = 1;
        public const byte CHANNEL_ALLIANCE = 2;
        public const byte CHANNEL_MAIL = 4;
        // a system mail (ViewSystemListAdapter): title and text are Stringcontent ids, the reward is its attachment
        public const byte MAIL_SYSTEM = 7;
        // the key of the attachments' 3DES (the client's DesDecrypt.key)
        public const string attachmentKey = "UmVkQWxlcnRDaGF0QXR0YWNobWVudEt5";
        // the longest text a message may carry (the kind character included)
        public const int maxTextLength = 200;
        // the gold of the welcome mail
        public static int welcomeMailGold = 100;
        // messages sent at login and per history request
        public const int pageCount = 30;

        public class Message
        {
            public long msgId;
            public byte channel;
            public long groupId;
            public byte reportType;
            public long speakerId;
            public long unionId;
            public string unionName = "";
            public string speakerName = "";
            public byte headPic;
            public long time;
            public string title = "";
            public string text = "";
            // a mail's owner and its reward (gold), taken once
            public long ownerId;
            public int rewardGold;
            public bool taken;
        }

        static long lastMsgId;
        public static List<Message> messages = new List<Message>();
        public static List<Session> online = new List<Session>();
        // what players wrote to the game masters
        public static List<string> gmMails = new List<string>();
        // the players who got the welcome mail (once each, even when they delete it)
        static HashSet<long> welcomed = new HashSet<long>();

        /// <summary>
        /// After the login: the session gets pushes; it receives the latest world and alliance messages and its mails
        /// (a new player first gets the welcome mail with its reward).
        /// </summary>
        public static void OnLogin(Session s)
        {
            Player p = s.player;
            // a player's earlier connection is over
            online.RemoveAll((other) => other != s && other.player != null && other.player.id == p.id);
            if (!online.Contains(s))
            {
                online.Add(s);
            }
            if (welcomed.Add(p.id))
            {
                Message mail = NewMessage(CHANNEL_MAIL, 0, null, "welcome_mail_content");
                mail.ownerId = p.id;
                mail.reportType = MAIL_SYSTEM;
                mail.title = "welcome_mail_title";
                mail.rewardGold = welcomeMailGold;
            }
            // the latest chat messages, and every mail
            List<Message> list = new List<Message>();
            List<Message> mails = new List<Message>();
            foreach (Message m in messages)
            {
                if (CanRead(p, m))
                {
                    (m.channel == CHANNEL_MAIL ? mails : list).Add(m);
                }
            }
            if (list.Count > pageCount * 2)
            {
                list.RemoveRange(0, list.Count - pageCount * 2);
            }
            list.AddRange(mails);
            List<ChatGroups.Group> groups = ChatGroups.GroupsOf(p.id);
            s.Push(SC_CHAT_MSGS, (w) => WriteMessages(w, list, groups));
            RedPackets.PushRole(s);
        }

        public static bool CanRead(Player p, Message m)
        {
            if (BlockList.Blocks(p.id, m.speakerId))
            {
                return false;
            }
            if (m.channel == CHANNEL_MAIL)
            {
                return m.ownerId == p.id;
            }
            if (m.channel == ChatGroups.CHANNEL_GROUP)
            {
                return ChatGroups.IsMember(p.id, m.groupId);
            }
            if (m.channel == CHANNEL_ALLIANCE)
            {
                return p.unionId != 0 && m.unionId == p.unionId;
            }
            return true;
        }

        static Message NewMessage(byte channel, long groupId, Player speaker, string text)
        {
            Message m = new Message();
            m.msgId = ++lastMsgId;
            m.channel = channel;
            m.groupId = groupId;
            m.time = Players.Now();
            m.text = text;
            if (speaker != null)
            {
                m.speakerId = speaker.id;
                m.speakerName = speaker.name;
                m.headPic = speaker.iconId;
                m.unionId = speaker.unionId;
                Union union = speaker.unionId != 0 ? Alliance.Find(speaker.unionId) : null;
                m.unionName = union != null ? union.name : "";
            }
            messages.Add(m);
            return m;
        }

        /// <summary>
        /// A mail to its owner (a report: its reportType and JSON text): kept, and pushed to the owner when online.
        /// </summary>
        public static Message Mail(Player owner, byte reportType, string title, string text)
        {
            Message m = NewMessage(CHANNEL_MAIL, 0, null, text);
            m.ownerId = owner.id;
            m.reportType = reportType;
            m.title = title;
            List<Message> one = new List<Message> { m };
            foreach (Session other in online.ToArray())
            {
                if (other.player != null && other.player.id == owner.id)
                {
                    other.Push(SC_CHAT_MSGS, (w) => WriteMessages(w, one));
                }
            }
            return m;
        }

        /// <summary>
        /// Request: Byte channel, Int64 groupId, String16 text (its first character is the kind). An empty text, one too
        /// long, or the alliance channel without an alliance is dropped; otherwise everyone who may read it gets it.
        /// </summary>
        public static void OnSend(Session s, ProtocolStream r)
        {
            byte channel = r.ReadByte();
            long groupId = r.ReadInt64();
            string text = r.ReadString16();
            Player p = s.player;
            if (text == null || text.Length <= 1 || text.Length > maxTextLength || text.Substring(1).Trim().Length == 0)
            {
                Program.Log("chat from " + p.id + ": empty or too long, dropped");
                return;
            }
            if (channel == 0)
            {
                channel = CHANNEL_WORLD;
            }
            if (channel == ChatGroups.CHANNEL_GROUP && !ChatGroups.IsMember(p.id, groupId))
            {
                Program.Log("chat from " + p.id + ": not in group " + groupId);
                return;
            }
            if (channel != CHANNEL_WORLD && channel != CHANNEL_ALLIANCE && channel != ChatGroups.CHANNEL_GROUP)
            {
                Program.Log("chat from " + p.id + ": channel " + channel + " not served");
                return;
            }
            if (channel == CHANNEL_ALLIANCE && p.unionId == 0)
            {
                Program.Log("chat from " + p.id + ": no alliance");
                return;
            }
            Post(p, channel, channel == ChatGroups.CHANNEL_GROUP ? groupId : 0, text);
        }

        /// <summary>
        /// A new message of the speaker on the channel: kept, and pushed to everyone online who may read it.
        /// </summary>
        public static Message Post(Player p, byte channel, string text)
        {
            return Post(p, channel, 0, text);
        }

        public static Message Post(Player p, byte channel, long groupId, string text)
        {
            Message m = NewMessage(channel, channel == CHANNEL_ALLIANCE ? p.unionId : groupId, p, text);
            List<Message> one = new List<Message>();
            one.Add(m);
            foreach (Session other in online.ToArray())
            {
                if (other.player != null && CanRead(other.player, m))
                {
                    other.Push(SC_CHAT_MSGS, (w) => WriteMessages(w, one));
                }
            }
            return m;
        }

        /// <summary>
        /// Request: Byte channel, Int64 beforeMsgId (0 = the latest), Int64 targetId, Int32 count. Reply: the messages of the
        /// channel before that id that the player may read (at most count).
        /// </summary>
        public static void OnHistory(Session s, ProtocolStream r)
        {
            byte channel = r.ReadByte();
            long before = r.ReadInt64();
            r.ReadInt64();
            int count = r.ReadInt32();
            List<Message> list = new List<Message>();
            foreach (Message m in messages)
            {
                if (m.channel == channel && CanRead(s.player, m) && (before == 0 || m.msgId <= before))
                {
                    list.Add(m);
                }
            }
            if (count >= 0 && list.Count > count)
            {
                list.RemoveRange(0, list.Count - count);
            }
            s.Reply(CS_CHAT_HISTORY, (w) => WriteMessages(w, list));
        }

        /// <summary>
        /// Request: Int64 msgId (0 = every mail). The player's untaken mail rewards are added (gold); reply: Byte 0,
        /// Int32 count, Int64 each taken msgId; then the city push that carries the new gold.
        /// </summary>
        public static void OnMailReward(Session s, ProtocolStream r)
        {
            long msgId = r.ReadInt64();
            Player p = s.player;
            List<long> taken = new List<long>();
            foreach (Message m in messages)
            {
                if (m.channel == CHANNEL_MAIL && m.ownerId == p.id && !m.taken && m.rewardGold > 0 && (msgId == 0 || m.msgId == msgId))
                {
                    m.taken = true;
                    p.money += m.rewardGold;
                    taken.Add(m.msgId);
                }
            }
            Program.Log("mail reward for " + p.id + ": " + taken.Count + " mails, gold now " + p.money);
            s.Reply(CS_MAIL_REWARD, (w) =>
            {
                w.WriteByte(0);
                w.WriteInt32(taken.Count);
                foreach (long id in taken)
                {
                    w.WriteInt64(id);
                }
            });
            if (taken.Count > 0 && p.cities.Count > 0)
            {
                // the new gold comes with the city push (SC_CITY carries the gold)
                Research.PushCity(s, p, p.cities[0], Players.Now());
            }
        }

        /// <summary>
        /// Request: String16 the player's message to the game masters, String16 the game's channel. Kept (mails to the GM
        /// team) when it has text, at most 200 characters. Reply: Byte result (0 kept).
        /// </summary>
        public static void OnGMMail(Session s, ProtocolStream r)
        {
            string content = r.ReadString16();
            string channel = r.ReadString16();
            byte result = (byte)(content == null || content.Trim().Length == 0 || content.Length > maxTextLength ? 1 : 0);
            if (result == 0)
            {
                gmMails.Add(s.player.name + " (" + channel + "): " + content);
            }
            Program.Log("mail to the GM from player " + s.player.id + ": result " + result);
            s.Reply(CS_GM_MAIL, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Request: Byte operate (0 read, 1 delete, 2 lock), Int32 count, Int64 each msgId. Deleting removes the player's mails.
        /// </summary>
        public static void OnMailOperate(Session s, ProtocolStream r)
        {
            byte operate = r.ReadByte();
            int count = r.ReadInt32();
            List<long> ids = new List<long>();
            for (int i = 0; i < count; i++)
            {
                ids.Add(r.ReadInt64());
            }
            if (operate == 1)
            {
                int removed = messages.RemoveAll((m) => m.channel == CHANNEL_MAIL && m.ownerId == s.player.id && ids.Contains(m.msgId));
                Program.Log("mail delete for " + s.player.id + ": " + removed);
            }
        }

        static byte[] Encrypt(string text)
        {
            using (TripleDES des = TripleDES.Create())
            {
                des.Key = System.Convert.FromBase64String(attachmentKey);
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                byte[] plain = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = des.CreateEncryptor())
                {
                    return encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
            }
        }

        /// <summary>
        /// A group made, grown or renamed: its members online (but the one who did it, who has the reply) get it.
        /// </summary>
        public static void PushGroup(ChatGroups.Group group, long doneBy)
        {
            List<ChatGroups.Group> one = new List<ChatGroups.Group> { group };
            foreach (Session other in online.ToArray())
            {
                if (other.player != null && other.player.id != doneBy && group.members.Contains(other.player.id))
                {
                    other.Push(SC_CHAT_MSGS, (w) => WriteMessages(w, new List<Message>(), one));
                }
            }
        }

        static void WriteMessages(ProtocolStream w, List<Message> list)
        {
            WriteMessages(w, list, new List<ChatGroups.Group>());
        }

        static void WriteMessages(ProtocolStream w, List<Message> list, List<ChatGroups.Group> groups)
        {
            w.WriteInt16(0);
            w.WriteInt32(list.Count);
            foreach (Message m in list)
            {
                w.WriteByte(m.channel);
                w.WriteInt64(m.groupId);
                w.WriteInt64(m.msgId);
                w.WriteByte(0);
                w.WriteByte(m.reportType);
                w.WriteInt32(m.speakerId != 0 ? 1 : 0);
                if (m.speakerId != 0)
                {
                    w.WriteInt64(m.speakerId);
                    w.WriteInt64(m.unionId);
                    w.WriteString16(m.unionName);
                    w.WriteByte(0);
                    w.WriteByte(0);
                    w.WriteString16(m.speakerName);
                    w.WriteByte(m.headPic);
                    w.WriteByte(0);
                    w.WriteString16("");
                }
                w.WriteInt64(m.time);
                w.WriteString16(m.title);
                byte[] text = Encoding.UTF8.GetBytes(m.text);
                w.WriteInt32(text.Length);
                w.WriteBytes(text);
                // the attachment (a list of GiftItem, JSON, 3DES): only while the reward is not taken
                byte[] attachment = m.rewardGold > 0 && !m.taken ? Encrypt("[{\"itemType\":\"gold\",\"itemId\":\"gold\",\"num\":" + m.rewardGold + "}]") : new byte[0];
                w.WriteInt32(attachment.Length);
                w.WriteBytes(attachment);
                w.WriteString16("");
            }
            w.WriteInt32(groups.Count);
            foreach (ChatGroups.Group g in groups)
            {
                ChatGroups.Write(w, g);
            }
        }
    }
}
