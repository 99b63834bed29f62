// Part of the game's server stand-in: friends (FriendBase). Request 300 (FRIEND_OPERATION): Int32 operate, then its fields.
//   0 INFO: reply 301 (FRIEND) with the player's friends and applicants;
//   6 ADD (String16 appName, String16 appUserID: the player's id or name): the player applies to be the other's friend;
//   7 AGREE / 8 REFUSE / 9 DEL (Int64 joyID): take or refuse an application, end a friendship.
// An operation's answer is 302 (FRIEND_OPERATION_RESULT): Byte result (0 ok), Int32 operate (AGREE: then the new Friend);
// then a fresh 301 to the player, and to the other player if online (both on channel 0, where the client's handlers are).
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Friends
    {
        public const int CS_FRIEND_OPERATION = 300;
        public const int SC_FRIEND = 301;
        public const int SC_FRIEND_OPERATION_RESULT = 302;

        public const int INFO = 0;
        public const int ADD = 6;
        public const int AGREE = 7;
        public const int REFUSE = 8;
        public const int DEL = 9;

        public const byte RESULT_OK = 0;
        public const byte RESULT_FAILED = 1;

        // player id -> its friends' ids; player id -> the ids of those who applied to it (in order)
        public static Dictionary<long, List<long>> friends = new Dictionary<long, List<long>>();
        public static Dictionary<long, List<long>> applicants = new Dictionary<long, List<long>>();

        static List<long> Of(Dictionary<long, List<long>> table, long id)
        {
            List<long> list;
            if (!table.TryGetValue(id, out list))
            {
                list = new List<long>();
                table[id] = list;
            }
            return list;
        }

        public static void OnOperation(Session s, ProtocolStream r)
        {
            int operate = r.ReadInt32();
            Player p = s.player;
            if (operate == INFO)
            {
                SendInfo(s, p);
                return;
            }
            byte result = RESULT_FAILED;
            Player other = null;
            if (operate == ADD)
            {
                r.ReadString16();
                string who = r.ReadString16();
                other = Find(p, who);
                if (other != null && Apply(p, other))
                {
                    result = RESULT_OK;
                }
            }
            else if (operate == AGREE || operate == REFUSE || operate == DEL)
            {
                long joyId = r.ReadInt64();
                other = Players.FindPlayer(joyId);
                if (other != null && (operate == DEL ? Of(friends, p.id).Contains(joyId) : Of(applicants, p.id).Contains(joyId)))
                {
                    if (operate == AGREE)
                    {
                        MakeFriends(p, other);
                    }
                    else if (operate == REFUSE)
                    {
                        Of(applicants, p.id).Remove(joyId);
                    }
                    else
                    {
                        Of(friends, p.id).Remove(joyId);
                        Of(friends, joyId).Remove(p.id);
                    }
                    result = RESULT_OK;
                }
            }
            Program.Log("friend operation " + operate + " by " + p.id + " on " + (other != null ? other.id.ToString() : "nobody") + ": " + result);
            Player friend = other;
            s.Reply(SC_FRIEND_OPERATION_RESULT, (w) =>
            {
                w.WriteByte(result);
                w.WriteInt32(operate);
                if (result == RESULT_OK && operate == AGREE)
                {
                    WriteFriend(w, friend);
                }
            });
            if (result == RESULT_OK)
            {
                SendInfo(s, p);
                foreach (Session session in Chat.online.ToArray())
                {
                    if (session.player != null && session.player.id == other.id)
                    {
                        SendInfo(session, other);
                    }
                }
            }
        }

        /// <summary>
        /// p applies to be other's friend: not to oneself, not to a friend, once; when other applied first they become friends.
        /// </summary>
        public static bool Apply(Player p, Player other)
        {
            if (other.id == p.id || Of(friends, p.id).Contains(other.id) || Of(applicants, other.id).Contains(p.id))
            {
                return false;
            }
            if (Of(applicants, p.id).Contains(other.id))
            {
                MakeFriends(p, other);
            }
            else
            {
                Of(applicants, other.id).Add(p.id);
            }
            return true;
        }

        // "find": a player of the same server by id or by name
        static Player Find(Player p, string who)
        {
            long id;
            if (long.TryParse(who, out id))
            {
                Player byId = Players.FindPlayer(id);
                if (byId != null)
                {
                    return byId;
                }
            }
            foreach (Player player in Players.players)
            {
                if (player.name == who && player.serverId == p.serverId)
                {
                    return player;
                }
            }
            return null;
        }

        static void MakeFriends(Player a, Player b)
        {
            Of(applicants, a.id).Remove(b.id);
            Of(applicants, b.id).Remove(a.id);
            if (!Of(friends, a.id).Contains(b.id))
            {
                Of(friends, a.id).Add(b.id);
                Of(friends, b.id).Add(a.id);
            }
        }

        /// <summary>
        /// 301: Int32 friends, each Friend (GameFriend then 3 rewards: String16 id, Int32 state), Int32 applicants, each GameFriend.
        /// </summary>
        static void SendInfo(Session s, Player p)
        {
            List<long> friendIds = new List<long>(Of(friends, p.id));
            List<long> applicantIds = new List<long>(Of(applicants, p.id));
            s.Send(SocketServer.ChannelReply, SC_FRIEND, (w) =>
            {
                w.WriteInt32(friendIds.Count);
                foreach (long id in friendIds)
                {
                    WriteFriend(w, Players.FindPlayer(id));
                }
                w.WriteInt32(applicantIds.Count);
                foreach (long id in applicantIds)
                {
                    WriteGameFriend(w, Players.FindPlayer(id));
                }
            });
        }

        static void WriteFriend(ProtocolStream w, Player f)
        {
            WriteGameFriend(w, f);
            for (int i = 0; i < 3; i++)
            {
                w.WriteString16((i + 1).ToString());
                w.WriteInt32(0);
            }
        }

        static void WriteGameFriend(ProtocolStream w, Player f)
        {
            w.WriteInt64(f.id);
            w.WriteString16(f.name);
            w.WriteInt32(f.iconType);
            w.WriteString16(f.iconId.ToString());
            w.WriteInt32(f.level);
            w.WriteInt32((int)f.fightingForce);
        }
    }
}
