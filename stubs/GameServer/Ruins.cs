// Part of the game's server stand-in: the ruins of the world map (the client's WorldDungeon, object type 15,
// MAP_CELL_TYPE_ECTYPE) and each player's copy of them (the push SC_ROLE_COPY, read by ViewRuinsLogic.ReadRoleCopy as
// RoleRelic.ReadFromNet reads it), pushed after the login and whenever it changes.
// A ruin stands on every tile whose x ends in 7 and y in 4, north of row 100 (where the players' cities begin). A march
// that reaches one (Marches.Arrive) goes in, unless a troop of its player is in that ruin already (it turns home): the
// troop stays STAY_SECONDS (its timer AT_ECTYPE) and fights the copy's LEVELS levels in turn, one a second, level k held
// by k x guardsPerLevel soldiers, while it has as many soldiers; then it comes home. The first time all the levels are
// passed it brings the Ruins row's Reward. The reset item (request 13 of RESET_ITEM, its target the ruin type) sets the
// levels to be fought again, ITEM_RESETS times a copy; there are no free resets (so the ruins' 138 is never sent).
using System;
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    public static class Ruins
    {
        public const int SC_ROLE_COPY = 10240;
        public const int TYPE_ECTYPE = 15;
        public const long RUINS_ID_BASE = 4000000000L;
        // the map's one kind of ruin: its Ruins row, its type, and the row's Reward
        public const string ROW = "ruins_1";
        public const int RUINS_TYPE = 1;
        public static string[][] reward = new string[][]
        {
            new string[] { "copy_resetting", "1" },
            new string[] { "food_1000", "1" },
        };
        public const string RESET_ITEM = "copy_resetting";
        public const int LEVELS = 10;
        public const int ITEM_RESETS = 3;
        public const long STAY_SECONDS = 15;
        public const byte TROOP_IN_BATTLE = 8;
        public static int guardsPerLevel = 5;

        /// <summary>
        /// A troop of a player in a ruin.
        /// </summary>
        public class Visit
        {
            public MarchState march;
            public int position;
            public long start;
            public Timer timer;
        }

        /// <summary>
        /// A player's copy of the ruin type: the levels passed, the reward (0 to get, 2 got), the item resets left, and
        /// the player's troops in the ruins (position -> visit).
        /// </summary>
        public class Copy
        {
            public int passed;
            public byte rewardState;
            public int itemResets = ITEM_RESETS;
            public Dictionary<int, Visit> visits = new Dictionary<int, Visit>();
        }

        // each player's copy (player id -> copy), and what the marches on their way home from a ruin bring (march id)
        public static Dictionary<long, Copy> copies = new Dictionary<long, Copy>();
        static Dictionary<long, string[][]> spoils = new Dictionary<long, string[][]>();

        public static Copy CopyOf(Player p)
        {
            Copy copy;
            if (!copies.TryGetValue(p.id, out copy))
            {
                copy = new Copy();
                copies[p.id] = copy;
            }
            return copy;
        }

        /// <summary>
        /// The Ruins row of the ruin on a position, or null.
        /// </summary>
        public static string At(int position)
        {
            int x = World.X(position);
            int y = World.Y(position);
            return position >= 0 && x % 10 == 7 && y % 10 == 4 && y < 100 ? ROW : null;
        }

        /// <summary>
        /// The ruins within radiusX, radiusY of the centre.
        /// </summary>
        public static List<int> In(int centerX, int centerY, int radiusX, int radiusY)
        {
            List<int> found = new List<int>();
            for (int x = Math.Max(0, centerX - radiusX); x <= centerX + radiusX && x < GameRules.worldCalcWidth; x++)
            {
                for (int y = Math.Max(0, centerY - radiusY); y <= centerY + radiusY; y++)
                {
                    if (At(x + y * GameRules.worldCalcWidth) != null)
                    {
                        found.Add(x + y * GameRules.worldCalcWidth);
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// A ruin in 10's reply: position, id, type, then WorldDungeon.ReadFromNet: the troops in it (WorldTroop: id,
        /// PlayerTroop, its timer), its Ruins row.
        /// </summary>
        public static void Write(ProtocolStream w, int position, long now)
        {
            List<Player> owners = new List<Player>();
            List<Visit> inside = new List<Visit>();
            foreach (KeyValuePair<long, Copy> pair in copies)
            {
                Visit v;
                if (pair.Value.visits.TryGetValue(position, out v))
                {
                    owners.Add(Players.FindPlayer(pair.Key));
                    inside.Add(v);
                }
            }
            w.WriteInt32(position);
            w.WriteInt64(RUINS_ID_BASE + position);
            w.WriteInt32(TYPE_ECTYPE);
            w.WriteInt32(inside.Count);
            for (int i = 0; i < inside.Count; i++)
            {
                w.WriteInt64(inside[i].march.id);
                Marches.WritePlayerTroop(w, owners[i], inside[i].march);
                Login.WriteBuildingTimer(w, new TimerState("AT_ECTYPE", inside[i].start, STAY_SECONDS), now);
            }
            w.WriteString16(At(position));
        }

        /// <summary>
        /// A march arrived (Marches.Arrive, under Players.sync). Out at a ruin where the player has no troop, the troop
        /// goes in: the march ends there (true). Home, it brings what the ruin gave (false: the march ends as others).
        /// </summary>
        public static bool Arrived(Session s, Player p, MarchState march, bool goingOut)
        {
            string[][] brought;
            if (!goingOut && spoils.TryGetValue(march.id, out brought))
            {
                spoils.Remove(march.id);
                List<ItemState> given = new List<ItemState>();
                foreach (string[] item in brought)
                {
                    given.Add(Items.Give(p, item[0], long.Parse(item[1])));
                }
                Items.PushItems(s, given);
                Program.Log("ruins: player " + p.id + " brought home its reward");
            }
            Copy copy = CopyOf(p);
            if (!goingOut || At(march.target) == null || copy.visits.ContainsKey(march.target))
            {
                return false;
            }
            Visit visit = new Visit();
            visit.march = march;
            visit.position = march.target;
            visit.start = Players.Now();
            copy.visits[visit.position] = visit;
            s.Push(Marches.SC_MARCH_ENDED, w => w.WriteInt64(march.id));
            march.endTimer.Dispose();
            Marches.marches[p.id].Remove(march);
            TroopGroupState troop = p.troops.Find(t => t.troopId == march.troopId);
            troop.state = TROOP_IN_BATTLE;
            Troops.PushTroop(s, p, troop);
            Marches.PushMarches(s, p);
            PushCopy(s, p);
            s.Push(Marches.SC_MAP_REFRESH, w => { });
            visit.timer = new Timer(o => Fight(s, p, visit), null, 1000, 1000);
            Program.Log("ruins: troop " + march.troopId + " of " + p.id + " went into " + visit.position);
            return true;
        }

        // A second in the ruin: the next level is fought; when the stay is over the troop comes home.
        static void Fight(Session s, Player p, Visit visit)
        {
            lock (Players.sync)
            {
                Copy copy = CopyOf(p);
                if (copy.visits.ContainsKey(visit.position) && copy.visits[visit.position] == visit)
                {
                    if (copy.passed < LEVELS && Soldiers(p, visit.march.troopId) >= (copy.passed + 1) * guardsPerLevel)
                    {
                        copy.passed++;
                        PushCopy(s, p);
                    }
                    if (Players.Now() - visit.start >= STAY_SECONDS)
                    {
                        Leave(s, p, copy, visit);
                    }
                }
            }
        }

        static void Leave(Session s, Player p, Copy copy, Visit visit)
        {
            visit.timer.Dispose();
            copy.visits.Remove(visit.position);
            if (copy.passed == LEVELS && copy.rewardState == 0)
            {
                copy.rewardState = 2;
                spoils[visit.march.id] = reward;
            }
            PushCopy(s, p);
            Marches.Back(s, p, visit.march, visit.position);
            s.Push(Marches.SC_MAP_REFRESH, w => { });
            Program.Log("ruins: troop " + visit.march.troopId + " of " + p.id + " left " + visit.position + ", " + copy.passed + " levels passed");
        }

        static int Soldiers(Player p, byte troopId)
        {
            TroopGroupState troop = p.troops.Find(t => t.troopId == troopId);
            int count = 0;
            foreach (CardState card in p.cards)
            {
                if (card.troopId == troopId && Array.IndexOf(troop.armyIds, card.id) >= 0)
                {
                    count += card.count;
                }
            }
            return count;
        }

        /// <summary>
        /// 13 of the reset item (SpeedUp.OnUseItem): the target is the ruin type. With the item held, levels passed and
        /// item resets left, the levels are to be fought again and the reward to be got. Reply as ItemUseHandler reads it.
        /// </summary>
        public static void OnResetItem(Session s, long count, long target)
        {
            Player p = s.player;
            Copy copy = CopyOf(p);
            ItemState item = Items.Find(p, RESET_ITEM);
            if (item == null || count != 1 || target != RUINS_TYPE || copy.passed == 0 || copy.itemResets == 0)
            {
                s.Reply(Items.USE_ITEM, w => w.WriteByte(1));
                return;
            }
            copy.passed = 0;
            copy.rewardState = 0;
            copy.itemResets--;
            Items.Take(s, item, 1);
            PushCopy(s, p);
            s.Reply(Items.USE_ITEM, w =>
            {
                w.WriteByte(0);
                w.WriteString16(RESET_ITEM);
            });
        }

        /// <summary>
        /// SC_ROLE_COPY as RoleRelic.ReadFromNet reads it: the relics (position, then Relic: its Ruins row, position, army
        /// state, troop id), the reward state, the type, the levels (Scene: id, state 1 passed or 0, its guards as
        /// TroopsData, no packages, no report), the reward (JSON), the free and item resets left, the monsters' head.
        /// </summary>
        public static void PushCopy(Session s, Player p)
        {
            Copy copy = CopyOf(p);
            List<Visit> visits = new List<Visit>(copy.visits.Values);
            List<string> rewardRows = new List<string>();
            foreach (string[] item in reward)
            {
                rewardRows.Add("\"" + item[0] + ":" + item[1] + "\"");
            }
            s.Push(SC_ROLE_COPY, w =>
            {
                w.WriteInt32(visits.Count);
                foreach (Visit v in visits)
                {
                    w.WriteInt32(v.position);
                    w.WriteString16(ROW);
                    w.WriteInt32(v.position);
                    w.WriteInt32(0);
                    w.WriteInt64(v.march.troopId);
                }
                w.WriteByte(copy.rewardState);
                w.WriteInt32(RUINS_TYPE);
                w.WriteInt32(LEVELS);
                for (int i = 0; i < LEVELS; i++)
                {
                    w.WriteString16(ROW + "_" + (i + 1));
                    w.WriteInt32(i < copy.passed ? 1 : 0);
                    w.WriteInt32(1);
                    w.WriteString16("monster_lv1");
                    w.WriteInt32((i + 1) * guardsPerLevel);
                    w.WriteString16("1,1");
                    w.WriteInt32(0);
                    w.WriteString16("");
                }
                w.WriteString16("[" + string.Join(",", rewardRows) + "]");
                w.WriteInt32(0);
                w.WriteInt32(copy.itemResets);
                w.WriteString16("");
            });
        }
    }
}
