// Part of the game's server stand-in: the city's buildings: build (request 3), upgrade (4), speed up (9), cancel a build
// (24) or an upgrade (25), remove (15) and cancel the removal (83), collect a resource building's output (7) and a
// barracks' trained soldiers (6), unlock a locked area (90), hire the second build queue (73, or 13 with its item),
// repair the city wall (14) and put out the city's fire (22).
// After each, and when a build, upgrade or removal ends, the server pushes the whole city and the player's gold
// (Research.SC_CITY 10009, the client's ResearchNet.ReadCity). The building table mirrors the client's Building and Buildinglevel rows.
using System;
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// One level of a building (the client's Buildinglevel row "<building id><level>"): its costs, its time (seconds)
    /// and the building (and level) it needs.
    /// </summary>
    public class BuildingLevelRule
    {
        public Dictionary<string, long> costs = new Dictionary<string, long>();
        public long time;
        public string needBuilding;
        public int needLevel;

        public BuildingLevelRule(long time, string needBuilding, int needLevel, params object[] costs)
        {
            this.time = time;
            this.needBuilding = needBuilding;
            this.needLevel = needLevel;
            for (int i = 0; i + 1 < costs.Length; i += 2)
            {
                this.costs[(string)costs[i]] = Convert.ToInt64(costs[i + 1]);
            }
        }
    }

    /// <summary>
    /// The "wall" component of the city wall (Fence): its state (0 whole, 1 damaged), durability now and at most.
    /// </summary>
    public class WallState
    {
        public int state;
        public int value;
        public int totalValue;
    }

    public static class CityRequests
    {
        public const int CS_BUILD = 3;
        public const int CS_LEVEL_UP = 4;
        public const int CS_COLLECT = 7;
        public const int CS_COLLECT_TROOPS = 6;
        public const int CS_HIRE_QUEUE = 73;
        public const int CS_REPAIR_WALL = 14;
        public const int CS_PUT_OUT_FIRE = 22;
        public const int CS_ACCELERATE = 9;
        public const int CS_REMOVE = 15;
        public const int CS_CANCEL_BUILD = 24;
        public const int CS_CANCEL_LEVEL_UP = 25;
        public const int CS_CANCEL_REMOVE = 83;
        public const int CS_UNLOCK_LAND = 90;

        // A build or upgrade with this many seconds or fewer left may be finished free (the building's state 2).
        public const long freeSeconds = 300;
        // The wall: its durability, what a new player's wall has left, what a repair gives back, the seconds until the
        // next repair (the building's REPAIR timer), and the gold to put out the city's fire (the client shows 50 and 50).
        public const int wallDurability = 1000;
        public const int damagedWallDurability = 850;
        public const int wallRepairAmount = 50;
        public const long wallRepairSeconds = 60;
        public const int putOutFireGold = 50;

        // What a new player's first barracks holds trained, waiting to be collected: army id, soldiers.
        public static string[] startTrained = new string[] { "Army_1", "10" };
        // The name (timerType) of the build queue bought with gold (ViewHUDHireLogic's "QUEUE").
        public const string hiredQueueType = "QUEUE";
        // The item that hires it (Item.itemType add_build_task, the city buff QUEUE_ADD's item): OnUseQueueItem.
        public const string hireQueueItem = "builder_2d";
        // The removal of a building takes this many seconds a level.
        public const long removeSecondsPerLevel = 30;

        // building id -> its levels (index 0 = level 1)
        public static Dictionary<string, List<BuildingLevelRule>> buildings = new Dictionary<string, List<BuildingLevelRule>>
        {
            { "CityCenter", new List<BuildingLevelRule>
                {
                    new BuildingLevelRule(0, "", 0),
                    new BuildingLevelRule(600, "SoldiersCamp", 1, "food", 1000, "oil", 1000),
                    new BuildingLevelRule(1800, "FoodFact", 2, "food", 3000, "metal", 1000),
                }
            },
            { "SoldiersCamp", new List<BuildingLevelRule>
                {
                    new BuildingLevelRule(30, "CityCenter", 1, "food", 300, "oil", 200),
                    new BuildingLevelRule(240, "CityCenter", 2, "food", 800, "oil", 600),
                }
            },
            // the flagpole (Banner): flies the player's country flag (Alliance.OnChangeCountryFlag, request 188)
            { "Banner", new List<BuildingLevelRule>
                {
                    new BuildingLevelRule(10, "CityCenter", 1, "food", 500),
                }
            },
            // the radar: lists the marches of other players at the city (Radar.cs)
            { "Radar", new List<BuildingLevelRule>
                {
                    new BuildingLevelRule(60, "CityCenter", 1, "food", 500, "metal", 200),
                }
            },
            // the tech center: level 10 opens the nuclear reactor (Nuclear.cs)
            { "TechCenter", new List<BuildingLevelRule>
                {
                    new BuildingLevelRule(0, "", 0),
                    new BuildingLevelRule(120, "CityCenter", 1, "food", 100, "oil", 100),
                    new BuildingLevelRule(180, "CityCenter", 1, "food", 150, "oil", 150),
                    new BuildingLevelRule(240, "CityCenter", 1, "food", 200, "oil", 200),
                    new BuildingLevelRule(300, "CityCenter", 1, "food", 250, "oil", 250),
                    new BuildingLevelRule(360, "CityCenter", 1, "food", 300, "oil", 300),
                    new BuildingLevelRule(420, "CityCenter", 1, "food", 350, "oil", 350),
                    new BuildingLevelRule(480, "CityCenter", 1, "food", 400, "oil", 400),
                    new BuildingLevelRule(540, "CityCenter", 1, "food", 450, "oil", 450),
                    new BuildingLevelRule(600, "CityCenter", 1, "food", 500, "oil", 500),
                }
            },
            { "FoodFact", new List<BuildingLevelRule>
                {
                    new BuildingLevelRule(20, "CityCenter", 1, "oil", 200, "metal", 100),
                    new BuildingLevelRule(400, "CityCenter", 1, "oil", 600, "metal", 300),
                }
            },
            // the ore purifier (OrePurifier.cs)
            { "OrePurifier", new List<BuildingLevelRule>
                {
                    new BuildingLevelRule(60, "CityCenter", 1, "food", 500, "metal", 300),
                }
            },
        };

        // A locked area of the city (the client's Baseland rows): the command center level it needs and its gold price.
        public static Dictionary<string, int[]> lands = new Dictionary<string, int[]>
        {
            { "land1", new int[] { 1, 100 } },
        };

        // A resource building's output an hour and its store, by level (index 0 = level 1), and what it makes.
        public static Dictionary<string, string> products = new Dictionary<string, string> { { "FoodFact", "food" } };
        public static long[] outputPerHour = new long[] { 3600, 7200 };
        public static long[] capacity = new long[] { 10000, 20000 };
        // Its output is ready to collect (its production state 1, 2 once the store is full) after this many seconds
        // of making it; before (state 0) a tap opens its menu.
        public const long readySeconds = 300;

        static City FindCity(Player p, int cityId)
        {
            foreach (City city in p.cities)
            {
                if (city.id == cityId)
                {
                    return city;
                }
            }
            return p.cities.Count > 0 ? p.cities[0] : null;
        }

        static Building FindBuilding(City city, long dataBaseId)
        {
            foreach (Building b in city.buildings)
            {
                if (b.dataBaseId == dataBaseId)
                {
                    return b;
                }
            }
            return null;
        }

        public static City CityOf(Player p, long dataBaseId, out Building building)
        {
            foreach (City city in p.cities)
            {
                building = FindBuilding(city, dataBaseId);
                if (building != null)
                {
                    return city;
                }
            }
            building = null;
            return null;
        }

        public static BuildingLevelRule LevelRule(string buildingID, int level)
        {
            List<BuildingLevelRule> levels;
            if (!buildings.TryGetValue(buildingID, out levels) || level < 1 || level > levels.Count)
            {
                return null;
            }
            return levels[level - 1];
        }

        // The gold price of seconds, and of missing resources: the client's ZaldeVexTools.TimeChgMoney / ResourceChgMoney.
        public static int TierCost(double amount, string[] ranges, string[] mins, string[] rates)
        {
            if (amount <= 0)
            {
                return 0;
            }
            int tier = ranges.Length - 1;
            for (int i = 0; i < ranges.Length; i++)
            {
                if (amount <= double.Parse(ranges[i], System.Globalization.CultureInfo.InvariantCulture))
                {
                    tier = i;
                    break;
                }
            }
            double lower = tier == 0 ? 0 : double.Parse(ranges[tier - 1], System.Globalization.CultureInfo.InvariantCulture);
            double cost = double.Parse(mins[tier], System.Globalization.CultureInfo.InvariantCulture)
                + (amount - lower) * double.Parse(rates[tier], System.Globalization.CultureInfo.InvariantCulture);
            return cost <= 0 ? 0 : (int)Math.Ceiling(cost);
        }

        public static int TimeGold(long seconds)
        {
            return TierCost(seconds, GameRules.timeRange, GameRules.timeMin, GameRules.timeRate);
        }

        // The gold for what the city lacks of the costs.
        public static int LackGold(City city, Dictionary<string, long> costs)
        {
            int gold = 0;
            foreach (KeyValuePair<string, long> cost in costs)
            {
                long have;
                city.resources.TryGetValue(cost.Key, out have);
                if (have < cost.Value)
                {
                    gold += TierCost(cost.Value - have, GameRules.resRange, GameRules.resMin, GameRules.resRate);
                }
            }
            return gold;
        }

        static void Spend(City city, Dictionary<string, long> costs, long sign)
        {
            foreach (KeyValuePair<string, long> cost in costs)
            {
                long have;
                city.resources.TryGetValue(cost.Key, out have);
                city.resources[cost.Key] = Math.Max(0, have - sign * cost.Value);
            }
        }

        static bool HasNeeded(City city, BuildingLevelRule rule)
        {
            if (string.IsNullOrEmpty(rule.needBuilding) || rule.needLevel <= 0)
            {
                return true;
            }
            foreach (Building b in city.buildings)
            {
                if (b.buildingID == rule.needBuilding && b.level >= rule.needLevel)
                {
                    return true;
                }
            }
            return false;
        }

        // The first idle build queue (a hired one only while its hire lasts).
        static BuildQueue FreeQueue(City city)
        {
            foreach (BuildQueue queue in city.buildQueues)
            {
                if (queue.buildingDataBaseID == 0 && (queue.timerType != hiredQueueType || queue.start + queue.last > Players.Now()))
                {
                    return queue;
                }
            }
            return null;
        }

        // Frees the building's queue. The hired queue's start and last are its hire, which go on.
        static void ReleaseQueue(City city, long dataBaseId)
        {
            BuildQueue queue = QueueOf(city, dataBaseId);
            if (queue == null)
            {
                return;
            }
            if (queue.timerType != hiredQueueType)
            {
                queue.start = 0;
                queue.last = 0;
            }
            queue.buildingDataBaseID = 0;
        }

        static BuildQueue QueueOf(City city, long dataBaseId)
        {
            foreach (BuildQueue queue in city.buildQueues)
            {
                if (queue.buildingDataBaseID == dataBaseId)
                {
                    return queue;
                }
            }
            return null;
        }

        static TimerState WorkTimer(Building b)
        {
            foreach (TimerState timer in b.timers)
            {
                if (timer.type == "CREATE" || timer.type == "LEVEL" || timer.type == "REMOVE")
                {
                    return timer;
                }
            }
            return null;
        }

        // Starts a build (level 0 -> 1), an upgrade or a removal on the building: its timer, the queue, the state 1
        // (2 when free); looks again when it ends.
        static void StartWork(Session s, City city, Building b, BuildQueue queue, string type, long seconds, long now)
        {
            b.timers.Add(new TimerState(type, now, seconds));
            b.serverState = seconds <= freeSeconds ? 2 : 1;
            if (queue != null)
            {
                if (queue.timerType != hiredQueueType)
                {
                    queue.start = now;
                    queue.last = seconds;
                }
                queue.buildingDataBaseID = b.dataBaseId;
            }
            Schedule(s, seconds);
        }

        // A build or upgrade at once: the time and the lacking resources are paid in gold, the work ends now.
        static void WorkAtOnce(Player p, City city, Building b, BuildingLevelRule rule, string type, long now)
        {
            p.money -= LackGold(city, rule.costs) + TimeGold(rule.time);
            Spend(city, rule.costs, 1);
            b.timers.Add(new TimerState(type, now, 0));
            FinishWork(city, b, now);
        }

        // Ends the building's build, upgrade or removal: its level goes up (or it is gone), its queue is free.
        static void FinishWork(City city, Building b, long now)
        {
            TimerState timer = WorkTimer(b);
            if (timer != null)
            {
                b.timers.Remove(timer);
                if (timer.type == "REMOVE")
                {
                    city.buildings.Remove(b);
                }
                else
                {
                    b.level++;
                    if (products.ContainsKey(b.buildingID))
                    {
                        b.production = true;
                        b.productionSince = now;
                    }
                }
            }
            b.serverState = 0;
            ReleaseQueue(city, b.dataBaseId);
        }

        // Ends every work whose time is up, and makes a work whose time left is within the free time free (state 2).
        public static bool Update(Player p, long now)
        {
            bool changed = false;
            foreach (City city in p.cities)
            {
                foreach (Building b in new List<Building>(city.buildings))
                {
                    if (b.timers.RemoveAll((t) => t.type == "REPAIR" && t.start + t.last <= now) > 0)
                    {
                        changed = true;
                    }
                    if (Nuclear.Update(city, b, now) || Hospital.Update(p, city, b, now))
                    {
                        changed = true;
                    }
                    if (b.production && ProductionState(b, now) != b.productionState)
                    {
                        changed = true;
                    }
                    TimerState timer = WorkTimer(b);
                    if (timer == null)
                    {
                        continue;
                    }
                    long left = timer.start + timer.last - now;
                    if (left <= 0)
                    {
                        FinishWork(city, b, now);
                        changed = true;
                    }
                    else if (left <= freeSeconds && b.serverState == 1 && timer.type != "REMOVE")
                    {
                        b.serverState = 2;
                        changed = true;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// The push of the city and the gold (Research.SC_CITY 10009, the client's ResearchNet.ReadCity); pushed again
        /// when the output of a resource building becomes ready to collect.
        /// </summary>
        public static void PushCity(Session s, City city, long now)
        {
            Research.PushCity(s, s.player, city, now);
            foreach (Building b in city.buildings)
            {
                if (b.production && b.productionState == 0)
                {
                    Schedule(s, b.productionSince + readySeconds - now);
                }
            }
        }

        // Looks again when the work's time is up (and when it becomes free), and pushes the city if it changed.
        public static void Schedule(Session s, long seconds)
        {
            List<long> delays = new List<long> { seconds };
            if (seconds > freeSeconds)
            {
                delays.Add(seconds - freeSeconds);
            }
            foreach (long delay in delays)
            {
                Timer timer = null;
                timer = new Timer((state) =>
                {
                    lock (Players.sync)
                    {
                        long now = Players.Now();
                        if (s.player != null && Update(s.player, now))
                        {
                            foreach (City city in s.player.cities)
                            {
                                PushCity(s, city, now);
                            }
                        }
                    }
                    timer.Dispose();
                }, null, delay * 1000 + 200, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Mirrors Production.ReadFromNet: Byte state (0 making, 1 ready to collect, 2 store full), Int64 output waiting,
        /// Int64 store, Bool sped up.
        /// </summary>
        public static void WriteProduction(ProtocolStream w, Building b, long now)
        {
            b.productionState = ProductionState(b, now);
            w.WriteByte((byte)b.productionState);
            w.WriteInt64(Output(b, now));
            w.WriteInt64(Store(b));
            w.WriteBool(false);
        }

        static long Store(Building b)
        {
            return capacity[Math.Min(Math.Max(b.level, 1), capacity.Length) - 1];
        }

        static int ProductionState(Building b, long now)
        {
            if (now - b.productionSince < readySeconds)
            {
                return 0;
            }
            return Output(b, now) >= Store(b) ? 2 : 1;
        }

        static long Output(Building b, long now)
        {
            int index = Math.Min(Math.Max(b.level, 1), outputPerHour.Length) - 1;
            long output = (now - b.productionSince) * outputPerHour[index] / 3600;
            return Math.Min(output, capacity[index]);
        }

        /// <summary>
        /// Request 3: Int32 city id, String16 slot id, String16 building id, Int32 type (1 build, 2 build at once with gold:
        /// the time and the lacking resources are paid in gold). The client reads no reply: the city is pushed.
        /// Refused (the city pushed unchanged): the slot is taken or unknown, no such building, its prerequisite is
        /// missing, type 1 with no free build queue or too few resources, type 2 with too little gold.
        /// </summary>
        public static void OnBuild(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            string slotId = r.ReadString16();
            string buildingID = r.ReadString16();
            int type = r.ReadInt32();
            Player p = s.player;
            long now = Players.Now();
            City city = FindCity(p, cityId);
            BuildingLevelRule rule = LevelRule(buildingID, 1);
            string refused = null;
            BuildQueue queue = FreeQueue(city);
            if (rule == null)
            {
                refused = "no such building";
            }
            else if (string.IsNullOrEmpty(slotId) || !IsSlotFree(city, slotId))
            {
                refused = "slot taken";
            }
            else if (!HasNeeded(city, rule))
            {
                refused = "prerequisite missing";
            }
            else if (type != 2 && queue == null)
            {
                refused = "no free build queue";
            }
            else if (type != 2 && LackGold(city, rule.costs) > 0)
            {
                refused = "too few resources";
            }
            else if (type == 2 && p.money < LackGold(city, rule.costs) + TimeGold(rule.time))
            {
                refused = "too little gold";
            }
            if (refused == null)
            {
                Building b = new Building();
                b.cityId = city.id;
                b.dataBaseId = Players.NextDataBaseId();
                b.buildingID = buildingID;
                b.slotId = slotId;
                b.level = 0;
                if (buildingID == "SoldiersCamp")
                {
                    b.armyTrain = new ArmyTrainState();
                }
                city.buildings.Add(b);
                if (buildingID == OrePurifier.ID)
                {
                    OrePurifier.Place(s, city, b, now);
                }
                if (type == 2)
                {
                    WorkAtOnce(p, city, b, rule, "CREATE", now);
                }
                else
                {
                    Spend(city, rule.costs, 1);
                    StartWork(s, city, b, queue, "CREATE", rule.time, now);
                }
            }
            Program.Log("build " + buildingID + " on slot " + slotId + " (" + type + "): " + (refused ?? "ok"));
            PushCity(s, city, now);
        }

        static bool IsSlotFree(City city, string slotId)
        {
            foreach (Building b in city.buildings)
            {
                if (b.slotId == slotId)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Request 4: Int32 city id (0), Int64 building, Int32 type (0 upgrade, 1 at once with gold for the time and
        /// the lacking resources, 2 the lacking resources bought with gold, then upgrade).
        /// Reply: Byte result (0 ok, 1 refused) and, when refused, Byte reason (1 too few resources, 2 no free build queue,
        /// 3 too little gold, 4 prerequisite missing, 5 at the highest level or busy). Then the city is pushed.
        /// </summary>
        public static void OnLevelUp(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            int type = r.ReadInt32();
            Player p = s.player;
            long now = Players.Now();
            Building b;
            City city = CityOf(p, dataBaseId, out b);
            byte reason = 0;
            BuildingLevelRule rule = b == null ? null : LevelRule(b.buildingID, b.level + 1);
            BuildQueue queue = city == null ? null : FreeQueue(city);
            if (rule == null || WorkTimer(b) != null)
            {
                reason = 5;
            }
            else if (!HasNeeded(city, rule))
            {
                reason = 4;
            }
            else if (type != 1 && queue == null)
            {
                reason = 2;
            }
            else if (type == 0 && LackGold(city, rule.costs) > 0)
            {
                reason = 1;
            }
            else if (type == 1 && p.money < LackGold(city, rule.costs) + TimeGold(rule.time))
            {
                reason = 3;
            }
            else if (type == 2 && p.money < LackGold(city, rule.costs))
            {
                reason = 3;
            }
            if (reason == 0)
            {
                if (type == 1)
                {
                    WorkAtOnce(p, city, b, rule, "LEVEL", now);
                }
                else
                {
                    if (type == 2)
                    {
                        p.money -= LackGold(city, rule.costs);
                    }
                    Spend(city, rule.costs, 1);
                    StartWork(s, city, b, queue, "LEVEL", rule.time, now);
                }
            }
            Program.Log("level up " + dataBaseId + " (" + type + "): " + reason);
            s.Reply(CS_LEVEL_UP, (w) =>
            {
                w.WriteByte(reason == 0 ? (byte)0 : (byte)1);
                if (reason != 0)
                {
                    w.WriteByte(reason);
                }
            });
            if (city != null)
            {
                PushCity(s, city, now);
            }
        }

        /// <summary>
        /// Request 9: Int32 city id, Int64 building, Int32 type (0 free: only within the free time; 1 with gold for
        /// the time left) of a build, upgrade or removal (a research is Research.OnSpeedUp's).
        /// Reply: Byte result (0 done, 1 nothing to speed up, 2 not yet free, 3 too little gold).
        /// </summary>
        public static void OnAccelerate(Session s, ProtocolStream r)
        {
            long start = r.Position;
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            int type = r.ReadInt32();
            Player p = s.player;
            long now = Players.Now();
            Building b;
            City city = CityOf(p, dataBaseId, out b);
            if (b != null && b.research != null && b.research.state == 1 && type != 0)
            {
                // a research under way: the research's speed-up with gold (Research.cs); a free one is the building's
                r.Position = start;
                Research.OnSpeedUp(s, r);
                return;
            }
            if (b != null && b.gem != null && WorkTimer(b) == null)
            {
                OrePurifier.OnSpeedUp(s, city, b);
                return;
            }
            if (b != null && b.cure != null && b.cure.state == 1)
            {
                Hospital.OnSpeedUp(s, city, b, type);
                return;
            }
            TimerState timer = b == null ? null : WorkTimer(b);
            byte result = 0;
            long left = timer == null ? 0 : Math.Max(0, timer.start + timer.last - now);
            if (timer == null)
            {
                result = 1;
            }
            else if (type == 0 && left > freeSeconds)
            {
                result = 2;
            }
            else if (type != 0 && p.money < TimeGold(left))
            {
                result = 3;
            }
            if (result == 0)
            {
                if (type != 0)
                {
                    p.money -= TimeGold(left);
                }
                FinishWork(city, b, now);
            }
            Program.Log("speed up " + dataBaseId + " (" + type + "): " + result);
            s.Reply(CS_ACCELERATE, (w) => w.WriteByte(result));
            if (city != null)
            {
                PushCity(s, city, now);
            }
        }

        /// <summary>
        /// Requests 24 (cancel a build: the building goes) and 25 (cancel an upgrade): Int32 city id, Int64 building.
        /// The costs are given back and the queue is free. The reply is empty.
        /// </summary>
        public static void OnCancelBuild(Session s, ProtocolStream r)
        {
            Cancel(s, r, CS_CANCEL_BUILD, "CREATE");
        }

        public static void OnCancelLevelUp(Session s, ProtocolStream r)
        {
            Cancel(s, r, CS_CANCEL_LEVEL_UP, "LEVEL");
        }

        static void Cancel(Session s, ProtocolStream r, int id, string timerType)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            long now = Players.Now();
            Building b;
            City city = CityOf(s.player, dataBaseId, out b);
            TimerState timer = b == null ? null : WorkTimer(b);
            bool done = timer != null && timer.type == timerType;
            if (done)
            {
                BuildingLevelRule rule = LevelRule(b.buildingID, b.level + 1);
                if (rule != null)
                {
                    Spend(city, rule.costs, -1);
                }
                b.timers.Remove(timer);
                b.serverState = 0;
                ReleaseQueue(city, b.dataBaseId);
                if (timerType == "CREATE")
                {
                    city.buildings.Remove(b);
                }
            }
            Program.Log("cancel " + timerType + " " + dataBaseId + ": " + (done ? "ok" : "nothing to cancel"));
            s.Reply(id, (w) => { });
            if (city != null)
            {
                PushCity(s, city, now);
            }
        }

        /// <summary>
        /// Request 15: Int32 city id, Int64 building, Int32 type (0). Starts the removal (timer REMOVE, a build queue);
        /// the city center can't be removed. No reply is read: the city is pushed.
        /// </summary>
        public static void OnRemove(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            r.ReadInt32();
            long now = Players.Now();
            Building b;
            City city = CityOf(s.player, dataBaseId, out b);
            BuildQueue queue = city == null ? null : FreeQueue(city);
            bool done = b != null && b.buildingID != "CityCenter" && WorkTimer(b) == null && queue != null;
            if (done)
            {
                long seconds = removeSecondsPerLevel * Math.Max(1, b.level);
                StartWork(s, city, b, queue, "REMOVE", seconds, now);
                b.serverState = 1;
            }
            Program.Log("remove " + dataBaseId + ": " + (done ? "ok" : "refused"));
            if (city != null)
            {
                PushCity(s, city, now);
            }
        }

        /// <summary>
        /// Request 83: Int32 city id, Int64 building. Reply: Byte result (0 the removal is stopped, 1 none going on).
        /// </summary>
        public static void OnCancelRemove(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            long now = Players.Now();
            Building b;
            City city = CityOf(s.player, dataBaseId, out b);
            TimerState timer = b == null ? null : WorkTimer(b);
            byte result = (byte)(timer != null && timer.type == "REMOVE" ? 0 : 1);
            if (result == 0)
            {
                b.timers.Remove(timer);
                b.serverState = 0;
                ReleaseQueue(city, b.dataBaseId);
            }
            Program.Log("cancel removal " + dataBaseId + ": " + result);
            s.Reply(CS_CANCEL_REMOVE, (w) => w.WriteByte(result));
            if (city != null)
            {
                PushCity(s, city, now);
            }
        }

        /// <summary>
        /// Request 7: Int32 city id, Int64 building. Reply: Byte result (0 collected, 1 nothing ready to collect) and, when
        /// collected, Int64 building, Int64 amount. The amount goes to the city's resources; then the city is pushed.
        /// </summary>
        public static void OnCollect(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            long now = Players.Now();
            Building b;
            City city = CityOf(s.player, dataBaseId, out b);
            long amount = b != null && b.production && WorkTimer(b) == null && ProductionState(b, now) != 0 ? Output(b, now) : 0;
            byte result = (byte)(amount > 0 ? 0 : 1);
            if (result == 0)
            {
                string product = products[b.buildingID];
                long have;
                city.resources.TryGetValue(product, out have);
                city.resources[product] = have + amount;
                b.productionSince = now;
            }
            Program.Log("collect " + dataBaseId + ": " + amount);
            s.Reply(CS_COLLECT, (w) =>
            {
                w.WriteByte(result);
                if (result == 0)
                {
                    w.WriteInt64(dataBaseId);
                    w.WriteInt64(amount);
                }
            });
            if (city != null)
            {
                PushCity(s, city, now);
            }
        }

        /// <summary>
        /// Request 90: String16 area id. Unlocks the area for its gold when the command center is at its level.
        /// The client reads no reply: the city is pushed (its unlocked areas).
        /// </summary>
        public static void OnUnlockLand(Session s, ProtocolStream r)
        {
            string landId = r.ReadString16();
            Player p = s.player;
            long now = Players.Now();
            City city = p.cities[0];
            int[] land;
            Building center = city.GetBuilding("CityCenter");
            string refused = null;
            if (!lands.TryGetValue(landId, out land) || city.unlockedLands.Contains(landId))
            {
                refused = "no such locked area";
            }
            else if (center == null || center.level < land[0])
            {
                refused = "command center too low";
            }
            else if (p.money < land[1])
            {
                refused = "too little gold";
            }
            if (refused == null)
            {
                p.money -= land[1];
                city.unlockedLands.Add(landId);
            }
            Program.Log("unlock " + landId + ": " + (refused ?? "ok"));
            PushCity(s, city, now);
        }

        /// <summary>
        /// Request 6: Int32 city id, Int64 barracks. Reply: Byte result (0 collected, 1 nothing trained) and, when
        /// collected, Int64 barracks. The soldiers join their card and the city's defending army; the cards, their troop
        /// groups and the city are pushed.
        /// </summary>
        public static void OnCollectTroops(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            Player p = s.player;
            long now = Players.Now();
            Building b;
            City city = CityOf(p, dataBaseId, out b);
            ArmyTrainState train = b == null ? null : b.armyTrain;
            byte result = (byte)(train != null && train.state == 2 ? 0 : 1);
            List<CardState> cards = new List<CardState>();
            if (result == 0)
            {
                Troops.Ensure(p);
                foreach (CardState card in p.cards)
                {
                    if (card.id == train.armyID)
                    {
                        card.count += train.trainCount;
                        cards.Add(card);
                    }
                }
                List<Army> armies;
                if (!city.armies.TryGetValue(train.armyID, out armies))
                {
                    armies = new List<Army>();
                    city.armies[train.armyID] = armies;
                }
                Army defending = armies.Find((a) => a.state == 0);
                if (defending == null)
                {
                    defending = new Army();
                    defending.id = train.armyID;
                    armies.Add(defending);
                }
                defending.count += train.trainCount;
            }
            Program.Log("collect troops " + dataBaseId + ": " + (result == 0 ? train.trainCount + " " + train.armyID : "nothing trained"));
            s.Reply(CS_COLLECT_TROOPS, (w) =>
            {
                w.WriteByte(result);
                if (result == 0)
                {
                    w.WriteInt64(dataBaseId);
                }
            });
            if (result == 0)
            {
                train.state = 0;
                train.armyID = "";
                train.trainCount = 0;
                Troops.PushCards(s, cards);
                foreach (CardState card in cards)
                {
                    TroopGroupState troop = Troops.FindTroop(p, card.troopId);
                    if (troop != null)
                    {
                        Troops.PushTroop(s, p, troop);
                    }
                }
                PushCity(s, city, now);
            }
        }

        /// <summary>
        /// Request 73: Int32 city id. Hires the second build queue ("QUEUE") for GameRules.specialBuildQueueTime seconds
        /// for GameRules.specialBuildQueueCost gold; hired again, its time is lengthened. No reply is read: the city is pushed.
        /// </summary>
        public static void OnHireQueue(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            Player p = s.player;
            long now = Players.Now();
            City city = FindCity(p, cityId);
            string refused = null;
            if (p.money < GameRules.specialBuildQueueCost)
            {
                refused = "too little gold";
            }
            else
            {
                p.money -= GameRules.specialBuildQueueCost;
                HireQueue(city, GameRules.specialBuildQueueTime, now);
            }
            Program.Log("hire build queue: " + (refused ?? "ok"));
            PushCity(s, city, now);
        }

        // The second build queue ("QUEUE") is hired for seconds more (from now if its hire had run out).
        static void HireQueue(City city, long seconds, long now)
        {
            BuildQueue hired = city.buildQueues.Find((q) => q.timerType == hiredQueueType);
            if (hired == null)
            {
                hired = new BuildQueue(hiredQueueType);
                city.buildQueues.Add(hired);
            }
            if (hired.start + hired.last <= now)
            {
                hired.start = now;
                hired.last = 0;
            }
            hired.last += seconds;
        }

        /// <summary>
        /// Request 13 with the builder item (SpeedUp.OnUseItem sends it here): Int64 count, Byte isUseGold (1: bought
        /// for GameRules.specialBuildQueueCost gold each, its Shop row's price). Each hires the second build queue for
        /// GameRules.specialBuildQueueTime seconds, as OnHireQueue does. Refused (Byte 1) when not held in that count or
        /// with too little gold. Else the city (and the stack) are pushed, then the reply: Byte 0, String16 item id.
        /// </summary>
        public static void OnUseQueueItem(Session s, string id, long count, byte isUseGold)
        {
            Player p = s.player;
            long now = Players.Now();
            ItemState item = Items.Find(p, id);
            long gold = isUseGold != 0 ? GameRules.specialBuildQueueCost * count : 0;
            if (count < 1 || (isUseGold == 0 && (item == null || count > item.count)) || p.money < gold)
            {
                Program.Log("use " + id + " x" + count + ": refused");
                s.Reply(Items.USE_ITEM, (w) => w.WriteByte(1));
                return;
            }
            p.money -= (int)gold;
            HireQueue(p.cities[0], GameRules.specialBuildQueueTime * count, now);
            PushCity(s, p.cities[0], now);
            if (isUseGold == 0)
            {
                Items.Take(s, item, count);
            }
            Program.Log("use " + id + " x" + count + (isUseGold != 0 ? " for " + gold + " gold" : "") + ": build queue hired");
            s.Reply(Items.USE_ITEM, (w) =>
            {
                w.WriteByte(0);
                w.WriteString16(id);
            });
        }

        public static WallState DamagedWall()
        {
            WallState wall = new WallState();
            wall.state = 1;
            wall.value = damagedWallDurability;
            wall.totalValue = wallDurability;
            return wall;
        }

        /// <summary>
        /// Mirrors Wall.ReadFromNet: Byte state, Int32 durability, Int32 at most.
        /// </summary>
        public static void WriteWall(ProtocolStream w, WallState wall)
        {
            w.WriteByte((byte)wall.state);
            w.WriteInt32(wall.value);
            w.WriteInt32(wall.totalValue);
        }

        /// <summary>
        /// Request 14: Int32 city id, Int64 wall, Int32 fix type, Byte type. Gives the wall wallRepairAmount durability
        /// back and starts its REPAIR timer (no repair until it ends). Reply: Byte result (0 repaired, 1 not a damaged
        /// wall, 2 the last repair is too recent). Then the city is pushed.
        /// </summary>
        public static void OnRepairWall(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            r.ReadInt32();
            r.ReadByte();
            long now = Players.Now();
            Building b;
            City city = CityOf(s.player, dataBaseId, out b);
            byte result = 0;
            if (b == null || b.wall == null || b.wall.value >= b.wall.totalValue)
            {
                result = 1;
            }
            else if (b.timers.Exists((t) => t.type == "REPAIR"))
            {
                result = 2;
            }
            if (result == 0)
            {
                b.wall.value = Math.Min(b.wall.totalValue, b.wall.value + wallRepairAmount);
                b.wall.state = b.wall.value < b.wall.totalValue ? 1 : 0;
                b.timers.Add(new TimerState("REPAIR", now, wallRepairSeconds));
                Schedule(s, wallRepairSeconds);
            }
            Program.Log("repair wall " + dataBaseId + ": " + result);
            s.Reply(CS_REPAIR_WALL, (w) => w.WriteByte(result));
            if (city != null)
            {
                PushCity(s, city, now);
            }
        }

        /// <summary>
        /// Request 22: Int32 city id. Puts out the city's fire for putOutFireGold gold. Reply: Byte result (0 put out,
        /// 1 no fire, 2 too little gold). Then the city is pushed.
        /// </summary>
        public static void OnPutOutFire(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            Player p = s.player;
            long now = Players.Now();
            City city = FindCity(p, cityId);
            byte result = 0;
            if (city.fireState == 0)
            {
                result = 1;
            }
            else if (p.money < putOutFireGold)
            {
                result = 2;
            }
            if (result == 0)
            {
                p.money -= putOutFireGold;
                city.fireState = 0;
            }
            Program.Log("put out fire: " + result);
            s.Reply(CS_PUT_OUT_FIRE, (w) => w.WriteByte(result));
            PushCity(s, city, now);
        }
    }
}
