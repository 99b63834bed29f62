// Part of the game's server stand-in: gathering on a resource field. A march that reaches a field, with the load that it
// can carry there (Reports), stays on it ("MAPCOLLECT") gathering perSecond, and comes home by itself when the load is
// full; called back (41: from the HUD or the field's menu) it comes home with what it has gathered so far. The troops
// that stay stand on their field's tile (World's 10 reply), and the player's fields with them are pushed (SC_MY_TILES,
// read by WorldTroop.ReadMyInfluencedTiles, which gives the HUD its troops on tiles) when a troop comes or goes and when
// the player enters the world (91).
using System;
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    public static class Gathering
    {
        public const int SC_MY_TILES = 10250;
        public const string STAY = "MAPCOLLECT";
        // the troop's state while it gathers (the client's TroopState.Collect)
        public const byte TROOP_COLLECT = 4;

        // what a troop gathers each second
        public static int perSecond = 25;

        /// <summary>
        /// A march out has arrived: on a field where it gathers it stays until its load is full; answers whether it stays.
        /// </summary>
        public static bool Stay(Session s, Player p, MarchState march)
        {
            Reports.Load load;
            if (!Reports.loads.TryGetValue(march.id, out load))
            {
                return false;
            }
            s.Push(Marches.SC_MARCH_ENDED, w => w.WriteInt64(march.id));
            march.endTimer.Dispose();
            march.type = STAY;
            march.start = march.target;
            march.startTime = Players.Now();
            march.seconds = Math.Max(1, (load.amount + perSecond - 1) / perSecond);
            march.endTimer = new Timer(o =>
            {
                lock (Players.sync)
                {
                    if (march.type == STAY)
                    {
                        Leave(s, p, march);
                    }
                }
            }, null, march.seconds * 1000, Timeout.Infinite);
            TroopGroupState troop = p.troops.Find(t => t.troopId == march.troopId);
            troop.state = TROOP_COLLECT;
            Troops.PushTroop(s, p, troop);
            Marches.PushMarches(s, p);
            PushTiles(s, p);
            return true;
        }

        /// <summary>
        /// The staying troop marches home with what it has gathered (Reports brings it home).
        /// </summary>
        public static void Leave(Session s, Player p, MarchState march)
        {
            Reports.Load load = Reports.loads[march.id];
            load.amount = (int)Math.Min(load.amount, (Players.Now() - march.startTime) * perSecond);
            Program.Log("march " + march.id + " leaves " + march.target + " with " + load.amount);
            Marches.Back(s, p, march, march.target);
            PushTiles(s, p);
        }

        /// <summary>
        /// The troops on a held object's tile, as WorldBaseObject.ReadFromNet reads them: each WorldTroop (its id, its
        /// PlayerTroop, its timer: gathering until the load is full).
        /// </summary>
        public static void WriteTroops(ProtocolStream w, WorldObject o, long now)
        {
            List<MarchState> here = new List<MarchState>();
            List<Player> owners = new List<Player>();
            foreach (KeyValuePair<long, List<MarchState>> pair in Marches.marches)
            {
                foreach (MarchState m in pair.Value)
                {
                    if (o != null && m.type == STAY && m.target == o.position)
                    {
                        here.Add(m);
                        owners.Add(Players.FindPlayer(pair.Key));
                    }
                }
            }
            w.WriteInt32(here.Count);
            for (int i = 0; i < here.Count; i++)
            {
                w.WriteInt64(here[i].id);
                Marches.WritePlayerTroop(w, owners[i], here[i]);
                Login.WriteBuildingTimer(w, new TimerState(STAY, here[i].startTime, here[i].seconds), now);
            }
        }

        /// <summary>
        /// SC_MY_TILES: the player's fields: count, then each: x, y, its object id, type and data (as in 10's reply).
        /// </summary>
        public static void PushTiles(Session s, Player p)
        {
            List<WorldObject> fields = World.MyFields(p);
            long now = Players.Now();
            s.Push(SC_MY_TILES, w =>
            {
                w.WriteInt32(fields.Count);
                foreach (WorldObject o in fields)
                {
                    w.WriteInt32(World.X(o.position));
                    w.WriteInt32(World.Y(o.position));
                    w.WriteInt64(o.id);
                    w.WriteInt32(o.type);
                    World.WriteObject(w, p, o, now);
                }
            });
        }
    }
}
