// Stand-in for the game's server: group chats. A player makes a group with the players they pick (714: make, add,
// leave), finds players by name to pick (54) and renames a group (56: check the name, then rename). Group messages
// (channel 3) reach the members only; the groups come with the chat messages (SC_CHAT_MSGS).
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class ChatGroups
    {
        public const int CS_CHAT_GROUP = 714;
        public const int CS_SEARCH_USER = 54;
        public const int CS_GROUP_RENAME = 56;

        public const byte CHANNEL_GROUP = 3;
        public const byte GROUP_CREATE = 0;
        public const byte GROUP_ENTER = 1;
        public const byte GROUP_EXIT = 2;

        public const byte RESULT_OK = 0;
        public const byte RESULT_FAIL = 1;

        // a group's name: 4 to 12 characters (ViewGroupRenameLogic's check)
        public const int minName = 4;
        public const int maxName = 12;

        public class Group
        {
            public long id;
            public string name = "";
            public long creatorId;
            public long time;
            public List<long> members = new List<long>();
        }

        static long lastId;
        public static Dictionary<long, Group> groups = new Dictionary<long, Group>();

        public static bool IsMember(long playerId, long groupId)
        {
            Group g;
            return groups.TryGetValue(groupId, out g) && g.members.Contains(playerId);
        }

        public static List<Group> GroupsOf(long playerId)
        {
            List<Group> list = new List<Group>();
            foreach (Group g in groups.Values)
            {
                if (g.members.Contains(playerId))
                {
                    list.Add(g);
                }
            }
            return list;
        }

        /// <summary>
        /// Request: Byte operation, Int64 group id (0 to make one), Int32 count, Int64 player ids. Making needs two players
        /// or more who are there (the maker among them); adding needs a member; leaving takes the player out (the group
        /// goes with its last member). Reply: Byte result, Int64 group id, Int32 count, the group (none after leaving).
        /// The other members get the group with the chat messages.
        /// </summary>
        public static void OnGroup(Session s, ProtocolStream r)
        {
            byte operate = r.ReadByte();
            long groupId = r.ReadInt64();
            int count = r.ReadInt32();
            List<long> ids = new List<long>();
            for (int i = 0; i < count; i++)
            {
                long id = r.ReadInt64();
                if (!ids.Contains(id) && Players.FindPlayer(id) != null)
                {
                    ids.Add(id);
                }
            }
            Player p = s.player;
            byte result = RESULT_FAIL;
            Group group = null;
            if (operate == GROUP_CREATE && ids.Contains(p.id) && ids.Count >= 2)
            {
                group = new Group();
                group.id = ++lastId;
                group.creatorId = p.id;
                group.time = Players.Now();
                group.members.AddRange(ids);
                group.name = p.name;
                groups[group.id] = group;
                result = RESULT_OK;
            }
            else if (operate == GROUP_ENTER && IsMember(p.id, groupId))
            {
                group = groups[groupId];
                foreach (long id in ids)
                {
                    if (!group.members.Contains(id))
                    {
                        group.members.Add(id);
                    }
                }
                result = RESULT_OK;
            }
            else if (operate == GROUP_EXIT && IsMember(p.id, groupId))
            {
                groups[groupId].members.Remove(p.id);
                if (groups[groupId].members.Count == 0)
                {
                    groups.Remove(groupId);
                }
                result = RESULT_OK;
            }
            Program.Log("group operation " + operate + " on " + groupId + " by player " + p.id + ": result " + result);
            long replyId = group != null ? group.id : groupId;
            Group replyGroup = group;
            s.Reply(CS_CHAT_GROUP, (w) =>
            {
                w.WriteByte(result);
                w.WriteInt64(replyId);
                w.WriteInt32(replyGroup != null ? 1 : 0);
                if (replyGroup != null)
                {
                    Write(w, replyGroup);
                }
            });
            if (group != null)
            {
                Chat.PushGroup(group, p.id);
            }
        }

        /// <summary>
        /// Request: String16 a part of a name. Reply: Int32 count, the players (not the one asking) whose names hold it.
        /// </summary>
        public static void OnSearch(Session s, ProtocolStream r)
        {
            string text = r.ReadString16().Trim();
            List<Player> found = new List<Player>();
            if (text.Length > 0)
            {
                foreach (Player other in Players.players)
                {
                    if (other.id != s.player.id && other.name.Contains(text))
                    {
                        found.Add(other);
                    }
                }
            }
            s.Reply(CS_SEARCH_USER, (w) =>
            {
                w.WriteInt32(found.Count);
                foreach (Player other in found)
                {
                    WriteMember(w, other);
                }
            });
        }

        /// <summary>
        /// Request: Int64 group id, String16 name, Int32 type (0 check the name, 1 rename). A member may give the group a
        /// name of 4 to 12 characters. Reply: Byte result, then Int32 type (done) or Byte type (refused).
        /// </summary>
        public static void OnRename(Session s, ProtocolStream r)
        {
            long groupId = r.ReadInt64();
            string name = r.ReadString16();
            int type = r.ReadInt32();
            bool ok = IsMember(s.player.id, groupId) && name != null && name.Trim().Length >= minName && name.Length <= maxName;
            if (ok && type == 1)
            {
                groups[groupId].name = name;
                Chat.PushGroup(groups[groupId], s.player.id);
            }
            s.Reply(CS_GROUP_RENAME, (w) =>
            {
                w.WriteByte(ok ? RESULT_OK : RESULT_FAIL);
                if (ok)
                {
                    w.WriteInt32(type);
                }
                else
                {
                    w.WriteByte((byte)type);
                }
            });
        }

        // ChatGroup.GroupInfo.ReadFormNet
        public static void Write(ProtocolStream w, Group g)
        {
            w.WriteInt64(g.id);
            w.WriteString16(g.name);
            w.WriteInt64(g.creatorId);
            w.WriteInt32(g.members.Count);
            foreach (long id in g.members)
            {
                WriteMember(w, Players.FindPlayer(id));
            }
            w.WriteInt64(g.time);
        }

        // ChatGroup.GroupMember.ReadFormNet
        static void WriteMember(ProtocolStream w, Player p)
        {
            Union union = p.unionId != 0 ? Alliance.Find(p.unionId) : null;
            w.WriteInt64(p.id);
            w.WriteInt64(p.unionId);
            w.WriteString16(union != null ? union.name : "");
            w.WriteByte(0);
            w.WriteByte(0);
            w.WriteString16(p.name);
            w.WriteByte(p.iconId);
            w.WriteByte(p.iconType);
            w.WriteString16(p.iconName);
        }
    }
}
