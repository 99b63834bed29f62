// Server stand-in: the kingdom. The map's NPC city (a World object of the client's type 8, MAP_CELL_TYPE_UNION_CITY,
// written as WorldUnionCity.ReadFromNet reads it) stands on a fixed tile, held by nobody until a march of a player of
// an alliance reaches it (Marches.Take): then that alliance holds it and the alliance's leader is its king. The king
// names the alliance's members to its posts (the Npccity row's post list) and other players to its low posts;
// request 303 (Kingdom.Request: read, name, dismiss), answered as Kingdom.Respond reads it.
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Kingdom
    {
        public const int CS_KINGDOM_INFO = 303;
        public const int TYPE_NPC_CITY = 8;
        public const string npcCityKey = "npccity_1";
        public const string npcCityName = "npc_city_1";
        // its name as the client shows it (the string npc_city_1), for texts shown as sent
        public const string npcCityTitle = "Iron Hold";
        public static int npcCityPosition = 93 + 99 * GameRules.worldCalcWidth;
        // the Npccity row's posts: the king's first, then the officials'; the low posts (prisoners)
        public static string[] posts = new string[] { "King", "post_general", "post_minister", "post_judge", "post_treasurer" };
        public static string[] lowPosts = new string[] { "slave_1", "slave_2", "slave_3", "slave_4" };
        // who holds the posts of each city (its object id): post -> player id (under Players.sync)
        public static Dictionary<long, Dictionary<string, long>> holders = new Dictionary<long, Dictionary<string, long>>();

        /// <summary>
        /// The map's NPC city, put on its tile the first time (under Players.sync).
        /// </summary>
        public static void EnsureCities()
        {
            WorldObject o = World.ObjectAt(npcCityPosition);
            if (o == null || o.type != TYPE_NPC_CITY)
            {
                World.Hold(npcCityPosition, TYPE_NPC_CITY, 0, 0, npcCityKey, 1);
            }
        }

        /// <summary>
        /// A march reached a tile: an NPC city there goes to the marching player's alliance, its posts empty; the
        /// client reloads the map. False when there is no NPC city to take.
        /// </summary>
        public static bool Take(Session s, Player p, int position)
        {
            WorldObject o = World.ObjectAt(position);
            if (o == null || o.type != TYPE_NPC_CITY)
            {
                return false;
            }
            if (p.unionId != 0 && o.unionId != p.unionId)
            {
                AllianceReports.StrongholdTaken(p, o.unionId, npcCityName);
                o.unionId = p.unionId;
                holders[o.id] = new Dictionary<string, long>();
                s.Push(Marches.SC_MAP_REFRESH, w => { });
            }
            return true;
        }

        static Player King(Union union)
        {
            foreach (UnionMember m in union.members)
            {
                if (m.rank == 1)
                {
                    return Players.FindPlayer(m.playerId);
                }
            }
            return null;
        }

        /// <summary>
        /// WorldUnionCity.ReadFromNet: its alliance (id, name, short name, flag, leader), level, Npccity row, name, NPC
        /// troops (none), state (0 the NPCs', 2 an alliance's), no timers, not given up; no troops, no alliance
        /// buildings, the building scope, no battle, NewCityState (1 open, 3 occupied), no timer.
        /// </summary>
        public static void WriteNpcCity(ProtocolStream w, WorldObject o)
        {
            Union union = Alliance.Find(o.unionId);
            Player king = union != null ? King(union) : null;
            w.WriteInt64(union != null ? union.id : 0);
            w.WriteString16(union != null ? union.name : "");
            w.WriteString16(union != null ? union.shortName : "");
            w.WriteString16(union != null ? union.flagIcon : "");
            w.WriteString16(king != null ? king.name : "");
            w.WriteInt32(o.level);
            w.WriteString16(o.key);
            w.WriteString16(npcCityName);
            w.WriteInt32(0);
            w.WriteInt32(0);
            w.WriteInt32(0);
            w.WriteInt32(0);
            w.WriteByte((byte)(union != null ? 2 : 0));
            w.WriteInt32(0);
            w.WriteInt32(0);
            w.WriteInt32(0);
            w.WriteInt32(0);
            w.WriteInt32(0);
            w.WriteInt32(5);
            w.WriteInt32(5);
            w.WriteInt32(0);
            w.WriteInt32(union != null ? 3 : 1);
            w.WriteInt32(0);
        }

        // KingdomMember.ReadFromNet: id, name, icon type, icon id, state (0 official, 1 prisoner), king, post
        static void WriteMember(ProtocolStream w, Player p, string post)
        {
            w.WriteInt64(p.id);
            w.WriteString16(p.name);
            w.WriteByte(p.iconType);
            w.WriteString16(p.iconId.ToString());
            w.WriteByte((byte)(System.Array.IndexOf(lowPosts, post) >= 0 ? 1 : 0));
            w.WriteByte((byte)(post == posts[0] ? 1 : 0));
            w.WriteString16(post);
        }

        /// <summary>
        /// 303: Int64 alliance, Byte operation (0 read, 1 name to a post, 2 dismiss), Int64 player, String16 post.
        /// Answer Byte 0, the city's object id, name and Npccity row, the operation, then the members it concerns
        /// (all of them; the one named; the one dismissed); or Byte 1: the alliance holds no city, or the operation is
        /// refused (not the king's; a post unknown or taken; an official who is not of the alliance, a prisoner who is;
        /// a player who holds a post already; nobody on the post to dismiss).
        /// </summary>
        public static void OnKingdomInfo(Session s, ProtocolStream r)
        {
            long unionId = r.ReadInt64();
            byte op = r.ReadByte();
            long playerId = r.ReadInt64();
            string post = r.ReadString16();
            lock (Players.sync)
            {
                Union union = Alliance.Find(unionId);
                WorldObject city = World.objects.Find(o => o.type == TYPE_NPC_CITY && o.unionId == unionId && unionId != 0);
                Player king = union != null ? King(union) : null;
                if (city == null || king == null)
                {
                    Program.Log("kingdom: alliance " + unionId + " holds no city");
                    s.Reply(CS_KINGDOM_INFO, w => w.WriteByte(1));
                    return;
                }
                Dictionary<string, long> held = holders[city.id];
                List<KeyValuePair<Player, string>> members = new List<KeyValuePair<Player, string>>();
                if (op == 0)
                {
                    members.Add(new KeyValuePair<Player, string>(king, posts[0]));
                    foreach (KeyValuePair<string, long> h in held)
                    {
                        members.Add(new KeyValuePair<Player, string>(Players.FindPlayer(h.Value), h.Key));
                    }
                }
                else
                {
                    Player other = Players.FindPlayer(playerId);
                    bool official = System.Array.IndexOf(posts, post) > 0;
                    bool low = System.Array.IndexOf(lowPosts, post) >= 0;
                    bool ok = s.player == king && other != null && other != king;
                    if (ok && op == 1)
                    {
                        ok = (official && other.unionId == unionId || low && other.unionId != unionId)
                            && !held.ContainsKey(post) && !held.ContainsValue(other.id);
                    }
                    else if (ok && op == 2)
                    {
                        long holder;
                        ok = held.TryGetValue(post, out holder) && holder == other.id;
                    }
                    if (!ok)
                    {
                        Program.Log("kingdom: operation " + op + " on " + post + " refused");
                        s.Reply(CS_KINGDOM_INFO, w => w.WriteByte(1));
                        return;
                    }
                    if (op == 1)
                    {
                        held[post] = other.id;
                    }
                    else
                    {
                        held.Remove(post);
                    }
                    members.Add(new KeyValuePair<Player, string>(other, post));
                }
                s.Reply(CS_KINGDOM_INFO, w =>
                {
                    w.WriteByte(0);
                    w.WriteInt64(city.id);
                    w.WriteString16(npcCityName);
                    w.WriteString16(city.key);
                    w.WriteByte(op);
                    w.WriteInt32(members.Count);
                    foreach (KeyValuePair<Player, string> m in members)
                    {
                        WriteMember(w, m.Key, m.Value);
                    }
                });
            }
        }
    }
}
