// Part of the game's server stand-in: marches on the world map. A troop group goes from the player's city to a tile
// (16, ViewConfirmExpeditionLogic.RequestOccupy), arrives and comes back home; a march is called back on the way (41,
// AWorldMapLogic.RetreatTroopsRequest); a march that reaches a resource field takes it (World.Hold) and stays there
// gathering (Gathering). Pushes: the player's marches (SC_MY_MARCHES, read by
// WorldExpeditionTroop.ReadMyInfluencedExpeditionTroops), a march that ended (SC_MARCH_ENDED) and the troop's state (10116).
using System;
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// A march: its troop group, from and to (1-D positions), its start (Unix seconds) and length, and its timer type
    /// ("GOTOFIGHT" out, "BACKCITY" home).
    /// </summary>
    public class MarchState
    {
        public long id;
        public byte troopId;
        public int start;
        public int target;
        public long startTime;
        public long seconds;
        public string type;
        public Timer endTimer;
    }

    public static class Marches
    {
        public const int CS_OCCUPY = 16;
        public const int CS_RETREAT = 41;
        public const int SC_MY_MARCHES = 10170;
        public const int SC_MARCH_ENDED = 10171;
        public const int SC_MAP_REFRESH = 10096;

        // Seconds a march takes for each tile of distance (at least one second).
        public const double secondsPerTile = 0.5;

        // the marches of each player (player id -> marches)
        public static Dictionary<long, List<MarchState>> marches = new Dictionary<long, List<MarchState>>();
        static long nextId = 1;

        static List<MarchState> Of(Player p)
        {
            List<MarchState> list;
            if (!marches.TryGetValue(p.id, out list))
            {
                list = new List<MarchState>();
                marches[p.id] = list;
            }
            return list;
        }

        static long Seconds(int from, int to)
        {
            double dx = World.X(from) - World.X(to);
            double dy = World.Y(from) - World.Y(to);
            return Math.Max(1L, (long)Math.Ceiling(Math.Sqrt(dx * dx + dy * dy) * secondsPerTile));
        }

        /// <summary>
        /// 16: troop id (String16), start, target, expedition type (byte), two String16 parameters.
        /// The troop must be free and hold soldiers, the target another tile of the map (the client reads no reply).
        /// </summary>
        public static void OnOccupy(Session s, ProtocolStream r)
        {
            string troopText = r.ReadString16();
            r.ReadInt32();
            int target = r.ReadInt32();
            byte type = r.ReadByte();
            string paramA = r.ReadString16();
            r.ReadString16();
            lock (Players.sync)
            {
                Player p = s.player;
                // a drone's scouting flight (Expedition_SpyOn) takes no troop group (Scouting)
                if (type == Scouting.EXPEDITION_SPY_ON)
                {
                    Scouting.Spy(s, p, target);
                    return;
                }
                // a city move with the item (Expedition_MoveCity) takes no troop group (CityMove)
                if (type == CityMove.EXPEDITION_MOVE_CITY)
                {
                    CityMove.Move(s, p, target);
                    return;
                }
                Troops.Ensure(p);
                int troopId;
                int.TryParse(troopText, out troopId);
                TroopGroupState troop = null;
                foreach (TroopGroupState t in p.troops)
                {
                    if (t.troopId == troopId)
                    {
                        troop = t;
                    }
                }
                int home = p.cities[0].position;
                bool onMap = target >= 0 && target < GameRules.worldCalcWidth * GameRules.worldCalcWidth;
                if (troop == null || troop.state != 0 || Soldiers(p, troop) == 0 || !onMap || target == home)
                {
                    return;
                }
                // a rally (Expedition_Mass) gathers first (AllianceWar)
                if (type == AllianceWar.EXPEDITION_MASS)
                {
                    AllianceWar.StartRally(s, p, troop, target, paramA);
                    return;
                }
                Launch(s, p, troop, target);
            }
        }

        /// <summary>
        /// The troop group marches from the player's city to the target.
        /// </summary>
        public static void Launch(Session s, Player p, TroopGroupState troop, int target)
        {
            MarchState march = new MarchState();
            march.id = nextId++;
            march.troopId = troop.troopId;
            Begin(s, p, march, p.cities[0].position, target, "GOTOFIGHT");
            troop.state = 1;
            Troops.PushTroop(s, p, troop);
            PushMarches(s, p);
        }

        /// <summary>
        /// 41: the target position, the march's id. A march on its way out turns back from where it is.
        /// </summary>
        public static void OnRetreat(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long id = r.ReadInt64();
            lock (Players.sync)
            {
                Player p = s.player;
                MarchState march = Of(p).Find(m => m.id == id);
                if (march != null && march.type == Gathering.STAY)
                {
                    Gathering.Leave(s, p, march);
                    return;
                }
                if (march == null || march.type != "GOTOFIGHT")
                {
                    return;
                }
                // the point reached so far, on the line from the start
                double done = Math.Min(1.0, (double)(Players.Now() - march.startTime) / march.seconds);
                int x = (int)Math.Round(World.X(march.start) + (World.X(march.target) - World.X(march.start)) * done);
                int y = (int)Math.Round(World.Y(march.start) + (World.Y(march.target) - World.Y(march.start)) * done);
                int here = x + y * GameRules.worldCalcWidth;
                if (here == march.start)
                {
                    here = march.target;
                }
                Back(s, p, march, here);
            }
        }

        static int Soldiers(Player p, TroopGroupState troop)
        {
            int count = 0;
            foreach (CardState card in p.cards)
            {
                if (card.troopId == troop.troopId && Array.IndexOf(troop.armyIds, card.id) >= 0)
                {
                    count += card.count;
                }
            }
            return count;
        }

        static void Begin(Session s, Player p, MarchState march, int from, int to, string type)
        {
            if (march.endTimer != null)
            {
                march.endTimer.Dispose();
            }
            int left = march.target;
            march.start = from;
            march.target = to;
            march.type = type;
            march.startTime = Players.Now();
            march.seconds = Seconds(from, to);
            if (!Of(p).Contains(march))
            {
                Of(p).Add(march);
            }
            march.endTimer = new Timer(o => Arrive(s, p, march, type), null, march.seconds * 1000, Timeout.Infinite);
            Radar.OnMarchMoved(p, left, to);
        }

        // A march going out turns home from where it is; the troop group is on its way back. It does not end (no
        // SC_MARCH_ENDED): the client would drop the troop's timer, named by the march's id, after taking the return's.
        public static void Back(Session s, Player p, MarchState march, int from)
        {
            Begin(s, p, march, from, p.cities[0].position, "BACKCITY");
            TroopGroupState troop = p.troops.Find(t => t.troopId == march.troopId);
            troop.state = 2;
            Troops.PushTroop(s, p, troop);
            PushMarches(s, p);
        }

        static void Arrive(Session s, Player p, MarchState march, string type)
        {
            lock (Players.sync)
            {
                if (march.type != type || !Of(p).Contains(march))
                {
                    return;
                }
                Program.Log("march " + march.id + " arrived at " + march.target);
                Reports.Arrived(p, march, type == "GOTOFIGHT");
                if (Ruins.Arrived(s, p, march, type == "GOTOFIGHT"))
                {
                    return;
                }
                if (type == "GOTOFIGHT")
                {
                    int target = march.target;
                    Take(s, p, target);
                    if (!Gathering.Stay(s, p, march))
                    {
                        Back(s, p, march, target);
                    }
                    return;
                }
                s.Push(SC_MARCH_ENDED, w => w.WriteInt64(march.id));
                march.endTimer.Dispose();
                Of(p).Remove(march);
                TroopGroupState troop = p.troops.Find(t => t.troopId == march.troopId);
                troop.state = 0;
                Troops.PushTroop(s, p, troop);
                PushMarches(s, p);
            }
        }

        // A march that reaches a resource field of the map takes it for its player (the client reloads the map: 10096).
        static void Take(Session s, Player p, int position)
        {
            if (Kingdom.Take(s, p, position))
            {
                return;
            }
            int level;
            string field = World.ResourceFieldAt(World.X(position), World.Y(position), out level);
            WorldObject held = World.ObjectAt(position);
            if (field == null || (held != null && held.ownerId == p.id))
            {
                return;
            }
            World.Hold(position, World.TYPE_RESOURCE, p.id, p.unionId, field, level);
            s.Push(SC_MAP_REFRESH, w => { });
        }

        /// <summary>
        /// The player's marches, and those of others at his cities (Radar), as WorldExpeditionTroop.ReadFromNet reads
        /// each: id, its players' troops (one: the leader), mass (0), start and whether it is a tile, target and whether
        /// it is a tile, speed, speed nodes (none), its timer, the troop group's id.
        /// </summary>
        public static void PushMarches(Session s, Player p)
        {
            List<MarchState> list = Of(p).FindAll(m => m.type != Gathering.STAY);
            List<Player> owners = list.ConvertAll(m => p);
            Radar.AddIncoming(p, list, owners);
            long now = Players.Now();
            s.Push(SC_MY_MARCHES, w =>
            {
                w.WriteInt32(list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    MarchState m = list[i];
                    w.WriteInt64(m.id);
                    w.WriteInt32(1);
                    WritePlayerTroop(w, owners[i], m);
                    w.WriteInt32(0);
                    w.WriteInt32(m.start);
                    w.WriteByte(1);
                    w.WriteInt32(m.target);
                    w.WriteByte(1);
                    w.WriteString16("1");
                    w.WriteInt32(0);
                    w.WriteString16(m.type);
                    w.WriteInt64(m.startTime);
                    w.WriteInt64(m.seconds);
                    w.WriteInt64(now);
                    w.WriteByte(m.troopId);
                }
            });
        }

        // PlayerTroop.ReadFromNet: leader, troop id, PlayerInfo, then its soldiers (kind, count, "row,col")
        public static void WritePlayerTroop(ProtocolStream w, Player p, MarchState m)
        {
            w.WriteByte(1);
            w.WriteByte(m.troopId);
            World.WritePlayerInfo(w, p, p.cities[0]);
            TroopGroupState troop = p.troops.Find(t => t.troopId == m.troopId);
            List<CardState> cards = p.cards.FindAll(c => c.troopId == m.troopId && Array.IndexOf(troop.armyIds, c.id) >= 0);
            w.WriteInt32(cards.Count);
            foreach (CardState card in cards)
            {
                w.WriteString16(card.id);
                w.WriteInt64(card.count);
                w.WriteString16(card.troopSlotId + ",1");
            }
        }
    }
}
