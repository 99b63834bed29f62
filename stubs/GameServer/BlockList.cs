// Stand-in for the game's server: the chat's block list. A player blocks another from the chat's operations (311),
// sees the block list (312) and takes one off it (310); the chat no longer brings the blocked player's messages.
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class BlockList
    {
        public const int CS_SHIELD_CANCEL = 310;
        public const int CS_SHIELD_ADD = 311;
        public const int CS_SHIELD_LIST = 312;

        // who each player blocks
        public static Dictionary<long, List<long>> blocked = new Dictionary<long, List<long>>();

        public static bool Blocks(long playerId, long speakerId)
        {
            List<long> list;
            return blocked.TryGetValue(playerId, out list) && list.Contains(speakerId);
        }

        /// <summary>
        /// Request: Int64 the player to block (not oneself, someone who is there, once).
        /// </summary>
        public static void OnAdd(Session s, ProtocolStream r)
        {
            long id = r.ReadInt64();
            Player p = s.player;
            if (id == p.id || Players.FindPlayer(id) == null || Blocks(p.id, id))
            {
                return;
            }
            if (!blocked.ContainsKey(p.id))
            {
                blocked[p.id] = new List<long>();
            }
            blocked[p.id].Add(id);
            Program.Log("player " + p.id + " blocks " + id);
        }

        /// <summary>
        /// Request: Int64 the player to take off the list. Reply: Byte result (0 taken off, 1 not on the list).
        /// </summary>
        public static void OnCancel(Session s, ProtocolStream r)
        {
            long id = r.ReadInt64();
            byte result = (byte)(Blocks(s.player.id, id) ? 0 : 1);
            if (result == 0)
            {
                blocked[s.player.id].Remove(id);
            }
            s.Reply(CS_SHIELD_CANCEL, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Reply: Int32 count, then each blocked player as BlackListMapper reads it (Int64 id, String16 name, Byte icon type,
        /// its icon, Int64 alliance id and, with one, the alliance's name).
        /// </summary>
        public static void OnList(Session s, ProtocolStream r)
        {
            List<Player> list = new List<Player>();
            List<long> ids;
            if (blocked.TryGetValue(s.player.id, out ids))
            {
                foreach (long id in ids)
                {
                    list.Add(Players.FindPlayer(id));
                }
            }
            s.Reply(CS_SHIELD_LIST, (w) =>
            {
                w.WriteInt32(list.Count);
                foreach (Player p in list)
                {
                    w.WriteInt64(p.id);
                    w.WriteString16(p.name);
                    Players.WriteHead(w, p);
                    w.WriteInt64(p.unionId);
                    if (p.unionId != 0)
                    {
                        Union union = Alliance.Find(p.unionId);
                        w.WriteString16(union != null ? union.name : "");
                    }
                }
            });
        }
    }
}
