// Part of the game's server stand-in: the soldier skill trees, one for each kind of barracks (the client's
// ViewSoldierSkillList.SoldierTreeIDGetter: 1 SoldiersCamp, 2 WarFact, 3 TankFact, 4 AirCom), each with its points and
// three branches. The soldiers a player starts with stand unlocked in their trees. Request 0x54 unlocks a soldier of the
// tree of the building it comes from, for a point, once its preceding soldier is unlocked and the city's building of its
// limit is at that level; its card comes with it (Troops), so the troop screens offer it. Request 0x55 resets the tree,
// with the reset item or with gold: the points come back and the soldiers unlocked with them are locked again (cards and
// soldiers stay). Push SC_SOLDIER_UNLOCK (10225) sends every tree, at login and before the reply to 0x54 / 0x55.
using System;
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// A soldier of a tree (the client's Soldierstt row): its branch, the soldier unlocked before it ("" for one the
    /// player starts with), and the building and level it needs.
    /// </summary>
    public class SoldierRule
    {
        public string id;
        public int tree;
        public int branch;
        public string preceding;
        public string building;
        public int level;

        public SoldierRule(string id, int tree, int branch, string preceding, string building, int level)
        {
            this.id = id;
            this.tree = tree;
            this.branch = branch;
            this.preceding = preceding;
            this.building = building;
            this.level = level;
        }
    }

    public static class SoldierSkills
    {
        public const int CS_UNLOCK_SOLDIER = 0x54;
        public const int CS_RESET_SOLDIER_POINTS = 0x55;
        public const int SC_SOLDIER_UNLOCK = 10225;

        // The building of each tree (index: tree id); the points a tree starts with; its branches.
        public static string[] treeBuildings = new string[] { "", "SoldiersCamp", "WarFact", "TankFact", "AirCom" };
        public const int treePoints = 3;
        public const int branches = 3;

        // A reset takes one reset item (state 0) or this much gold (state 1: the item's Shop row).
        public const string resetItem = "userArmy_resetting";
        public const int resetGold = 100;

        // The soldiers' limit of a card that an unlock gives.
        public const int cardLimit = 100;

        public static SoldierRule[] soldiers = new SoldierRule[]
        {
            new SoldierRule("Army_1", 1, 1, "", "SoldiersCamp", 1),
            new SoldierRule("Army_3", 1, 1, "Army_1", "SoldiersCamp", 1),
            new SoldierRule("Army_4", 1, 1, "Army_3", "SoldiersCamp", 2),
        };

        // player id -> the soldiers he unlocked with points
        public static Dictionary<long, List<string>> unlocked = new Dictionary<long, List<string>>();

        public static List<string> Unlocked(Player p)
        {
            List<string> list;
            if (!unlocked.TryGetValue(p.id, out list))
            {
                list = new List<string>();
                unlocked[p.id] = list;
            }
            return list;
        }

        static SoldierRule Find(string id)
        {
            return Array.Find(soldiers, (s) => s.id == id);
        }

        static bool IsUnlocked(Player p, SoldierRule rule)
        {
            return rule.preceding == "" || Unlocked(p).Contains(rule.id);
        }

        public static int PointsLeft(Player p, int tree)
        {
            return treePoints - Unlocked(p).FindAll((id) => Find(id).tree == tree).Count;
        }

        static int Tree(City city, long dataBaseId)
        {
            Building building = city == null ? null : city.buildings.Find((b) => b.dataBaseId == dataBaseId);
            return building == null ? -1 : Array.IndexOf(treeBuildings, building.buildingID);
        }

        static int Level(City city, string buildingID)
        {
            int level = 0;
            foreach (Building building in city.buildings)
            {
                if (building.buildingID == buildingID && building.level > level)
                {
                    level = building.level;
                }
            }
            return level;
        }

        /// <summary>
        /// 0x54: Int32 city id, Int64 building id, String16 soldier id. Reply: Byte result (0 unlocked, 1 not in this
        /// building's tree, unlocked already, or its preceding soldier or building level missing, 2 no points left).
        /// </summary>
        public static void OnUnlockSoldier(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            string id = r.ReadString16();
            Player p = s.player;
            City city = p.cities.Find((c) => c.id == cityId);
            SoldierRule rule = Find(id);
            byte result = 0;
            if (rule == null || rule.tree != Tree(city, dataBaseId) || IsUnlocked(p, rule)
                || !IsUnlocked(p, Find(rule.preceding)) || Level(city, rule.building) < rule.level)
            {
                result = 1;
            }
            else if (PointsLeft(p, rule.tree) < 1)
            {
                result = 2;
            }
            if (result == 0)
            {
                Unlocked(p).Add(id);
                if (!p.cards.Exists((c) => c.id == id))
                {
                    CardState card = new CardState();
                    card.id = id;
                    card.limitCount = cardLimit;
                    p.cards.Add(card);
                    Troops.PushCards(s, new List<CardState> { card });
                }
                Push(s, p);
            }
            Program.Log("unlock soldier " + id + ": " + result);
            s.Reply(CS_UNLOCK_SOLDIER, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// 0x55: Int32 city id, Int64 building id, Int32 state (0 with the reset item, 1 with gold). Reply: Byte result
        /// (0 reset, 1 no tree for this building, 2 no item or too little gold).
        /// </summary>
        public static void OnResetSoldierPoints(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            int state = r.ReadInt32();
            Player p = s.player;
            City city = p.cities.Find((c) => c.id == cityId);
            int tree = Tree(city, dataBaseId);
            ItemState item = Items.Find(p, resetItem);
            byte result = 0;
            if (tree < 1)
            {
                result = 1;
            }
            else if (state == 0 ? item == null : p.money < resetGold)
            {
                result = 2;
            }
            if (result == 0)
            {
                if (state == 0)
                {
                    Items.Take(s, item, 1);
                }
                else
                {
                    p.money -= resetGold;
                    CityRequests.PushCity(s, city, Players.Now());
                }
                Unlocked(p).RemoveAll((id) => Find(id).tree == tree);
                Push(s, p);
            }
            Program.Log("reset soldier tree " + tree + ": " + result);
            s.Reply(CS_RESET_SOLDIER_POINTS, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Push SC_SOLDIER_UNLOCK: Int32 count, then each tree with soldiers as SoldierUnlockInfo.ReadFromNet reads it:
        /// Int32 tree, Int32 points left, Int32 count, each branch (Int32 branch, Int32 points spent in it), Int32 count,
        /// each unlocked soldier (String16 id, Int32 level).
        /// </summary>
        public static void Push(Session s, Player p)
        {
            List<int> trees = new List<int>();
            foreach (SoldierRule rule in soldiers)
            {
                if (!trees.Contains(rule.tree))
                {
                    trees.Add(rule.tree);
                }
            }
            s.Push(SC_SOLDIER_UNLOCK, (w) =>
            {
                w.WriteInt32(trees.Count);
                foreach (int tree in trees)
                {
                    w.WriteInt32(tree);
                    w.WriteInt32(PointsLeft(p, tree));
                    w.WriteInt32(branches);
                    for (int branch = 1; branch <= branches; branch++)
                    {
                        w.WriteInt32(branch);
                        w.WriteInt32(Unlocked(p).FindAll((id) => Find(id).tree == tree && Find(id).branch == branch).Count);
                    }
                    SoldierRule[] open = Array.FindAll(soldiers, (rule) => rule.tree == tree && IsUnlocked(p, rule));
                    w.WriteInt32(open.Length);
                    foreach (SoldierRule rule in open)
                    {
                        w.WriteString16(rule.id);
                        w.WriteInt32(1);
                    }
                }
            });
        }
    }
}
