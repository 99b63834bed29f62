// Part of the game's server stand-in: research in the tech center: research a tech (request 8, now or at once for gold),
// cancel it (33), speed it up with gold (9: CityRequests.OnAccelerate hands a tech center's research here), and the pushes that carry the result: the tech levels (10008, read by
// ResearchNet.ReadTechs) and the city (10009, read by ResearchNet.ReadCity). The tech table mirrors the client's
// Tech/Techupgrade rows of the tech center's tree.
using System;
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// One level of a tech as the server knows it: its cost (resource, amount), its time and what it needs first
    /// (another tech at a level, or "" for nothing).
    /// </summary>
    public class TechLevelRule
    {
        public string techID;
        public int level;
        public string[] costKeys;
        public long[] costValues;
        public long seconds;
        public string needTech;
        public int needLevel;

        public TechLevelRule(string techID, int level, string[] costKeys, long[] costValues, long seconds, string needTech, int needLevel)
        {
            this.techID = techID;
            this.level = level;
            this.costKeys = costKeys;
            this.costValues = costValues;
            this.seconds = seconds;
            this.needTech = needTech;
            this.needLevel = needLevel;
        }
    }

    public static class Research
    {
        public const int CS_RESEARCH = 8;
        public const int CS_SPEED_UP = 9;
        public const int CS_CANCEL_RESEARCH = 33;
        public const int SC_TECHS = 10008;
        public const int SC_CITY = 10009;

        // Results of 8 and 33 (the client acts on 0 only)
        public const byte RESULT_OK = 0;
        public const byte RESULT_FAILED = 1;
        public const byte RESULT_NO_RESOURCES = 2;
        public const byte RESULT_NO_GOLD = 3;
        public const byte RESULT_LOCKED = 4;
        public const byte RESULT_BUSY = 5;

        public static List<TechLevelRule> levels = new List<TechLevelRule>
        {
            new TechLevelRule("tech_food_1", 1, new string[] { "food" }, new long[] { 1000 }, 60, "", 0),
            new TechLevelRule("tech_food_1", 2, new string[] { "food", "oil" }, new long[] { 2000, 1000 }, 120, "", 0),
            new TechLevelRule("tech_oil_1", 1, new string[] { "oil", "metal" }, new long[] { 1000, 3000 }, 60, "tech_food_1", 1),
        };

        // The timers that end the researches: (city uid) -> timer
        static Dictionary<long, System.Threading.Timer> endTimers = new Dictionary<long, System.Threading.Timer>();

        static TechLevelRule FindLevel(string techID, int level)
        {
            foreach (TechLevelRule rule in levels)
            {
                if (rule.techID == techID && rule.level == level)
                {
                    return rule;
                }
            }
            return null;
        }

        public static int Level(Player p, string techID)
        {
            int level;
            return p.techs.TryGetValue(techID, out level) ? level : 0;
        }

        static City FindCity(Player p, int cityId)
        {
            foreach (City city in p.cities)
            {
                if (city.id == cityId)
                {
                    return city;
                }
            }
            return null;
        }

        static Building FindBuilding(City city, long dataBaseId)
        {
            foreach (Building building in city.buildings)
            {
                if (building.dataBaseId == dataBaseId)
                {
                    return building;
                }
            }
            return null;
        }

        /// <summary>
        /// The gold price of seconds, as the client's ZaldeVexTools.TimeChgMoney (GameConfig TIME_RANGE/MIN/RATE).
        /// </summary>
        public static int TimeGold(long seconds)
        {
            if (seconds <= 0)
            {
                return 0;
            }
            int tier = GameRules.timeRange.Length - 1;
            for (int i = 0; i < GameRules.timeRange.Length; i++)
            {
                if (seconds <= float.Parse(GameRules.timeRange[i]))
                {
                    tier = i;
                    break;
                }
            }
            double lower = tier == 0 ? 0 : float.Parse(GameRules.timeRange[tier - 1]);
            double cost = float.Parse(GameRules.timeMin[tier]) + (seconds - lower) * float.Parse(GameRules.timeRate[tier]);
            return cost <= 0 ? 0 : (int)Math.Ceiling(cost);
        }

        /// <summary>
        /// Request 8: Int32 city id, Int64 tech center dataBaseId, String16 tech id, Int32 state (0 research, 1 at once
        /// for the gold of its time). Spends the cost and starts the research (or raises the tech at once).
        /// Reply: Byte result (0 ok, 1 no such building or tech level, 2 too few resources, 3 too little gold,
        /// 4 the tech it needs is too low, 5 already researching); on success the pushes of the city and the techs come first.
        /// </summary>
        public static void OnResearch(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            string techID = r.ReadString16();
            int state = r.ReadInt32();
            Player p = s.player;
            long now = Players.Now();
            City city = FindCity(p, cityId);
            Building building = city != null ? FindBuilding(city, dataBaseId) : null;
            TechLevelRule rule = FindLevel(techID, Level(p, techID) + 1);
            byte result = RESULT_OK;
            int gold = rule != null ? TimeGold(rule.seconds) : 0;
            if (building == null || building.research == null || rule == null)
            {
                result = RESULT_FAILED;
            }
            else if (building.research.state == 1)
            {
                result = RESULT_BUSY;
            }
            else if (rule.needTech != "" && Level(p, rule.needTech) < rule.needLevel)
            {
                result = RESULT_LOCKED;
            }
            else if (state == 1 && p.money < gold)
            {
                result = RESULT_NO_GOLD;
            }
            else
            {
                for (int i = 0; i < rule.costKeys.Length; i++)
                {
                    long owned;
                    if (!city.resources.TryGetValue(rule.costKeys[i], out owned) || owned < rule.costValues[i])
                    {
                        result = RESULT_NO_RESOURCES;
                    }
                }
            }
            if (result == RESULT_OK)
            {
                for (int i = 0; i < rule.costKeys.Length; i++)
                {
                    city.resources[rule.costKeys[i]] -= rule.costValues[i];
                }
                if (state == 1)
                {
                    p.money -= gold;
                    p.techs[techID] = rule.level;
                }
                else
                {
                    building.research.state = 1;
                    building.research.techID = techID;
                    building.timers.Add(new TimerState(GameRules.researchQueueType, now, rule.seconds));
                    BuildQueue queue = city.researchQueues[0];
                    queue.start = now;
                    queue.last = rule.seconds;
                    queue.buildingDataBaseID = building.dataBaseId;
                    StartEndTimer(s, p, city, building, rule.seconds);
                }
                PushCity(s, p, city, now);
                PushTechs(s, p);
            }
            Program.Log("research " + p.id + " " + techID + " state " + state + ": " + result);
            s.Reply(CS_RESEARCH, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Request 33: Int32 city id, Int64 tech center dataBaseId. Stops the research and gives its cost back.
        /// Reply: Byte result (0 ok, 1 nothing to cancel); on success the push of the city comes first.
        /// </summary>
        public static void OnCancel(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            Player p = s.player;
            City city = FindCity(p, cityId);
            Building building = city != null ? FindBuilding(city, dataBaseId) : null;
            byte result = RESULT_FAILED;
            if (building != null && building.research != null && building.research.state == 1)
            {
                TechLevelRule rule = FindLevel(building.research.techID, Level(p, building.research.techID) + 1);
                for (int i = 0; i < rule.costKeys.Length; i++)
                {
                    city.resources[rule.costKeys[i]] += rule.costValues[i];
                }
                StopResearch(city, building);
                result = RESULT_OK;
                PushCity(s, p, city, Players.Now());
            }
            Program.Log("cancel research " + p.id + ": " + result);
            s.Reply(CS_CANCEL_RESEARCH, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Request 9: Int32 city id, Int64 building dataBaseId, Int32 kind (1 gold). Ends the tech center's research
        /// now for the gold of the time left. Reply: Byte result (0 ok, 1 nothing to speed up, 3 too little gold);
        /// on success the pushes of the city and the techs come first.
        /// (CityRequests.OnAccelerate, the handler of 9, calls this for a tech center that is researching.)
        /// </summary>
        public static void OnSpeedUp(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            int kind = r.ReadInt32();
            Player p = s.player;
            long now = Players.Now();
            City city = FindCity(p, cityId);
            Building building = city != null ? FindBuilding(city, dataBaseId) : null;
            byte result = RESULT_FAILED;
            if (kind == 1 && building != null && building.research != null && building.research.state == 1)
            {
                TimerState timer = building.timers.Find((t) => t.type == GameRules.researchQueueType);
                int gold = TimeGold(timer.start + timer.last - now);
                if (p.money < gold)
                {
                    result = RESULT_NO_GOLD;
                }
                else
                {
                    p.money -= gold;
                    FinishResearch(p, city, building);
                    result = RESULT_OK;
                    PushCity(s, p, city, now);
                    PushTechs(s, p);
                }
            }
            Program.Log("speed up " + p.id + " building " + dataBaseId + " kind " + kind + ": " + result);
            s.Reply(CS_SPEED_UP, (w) => w.WriteByte(result));
        }

        static void StopResearch(City city, Building building)
        {
            building.research.state = 0;
            building.research.techID = "";
            building.timers.RemoveAll((t) => t.type == GameRules.researchQueueType);
            BuildQueue queue = city.researchQueues[0];
            queue.start = 0;
            queue.last = 0;
            queue.buildingDataBaseID = 0;
            System.Threading.Timer endTimer;
            if (endTimers.TryGetValue(city.uid, out endTimer))
            {
                endTimer.Dispose();
                endTimers.Remove(city.uid);
            }
        }

        static void FinishResearch(Player p, City city, Building building)
        {
            string techID = building.research.techID;
            p.techs[techID] = Level(p, techID) + 1;
            StopResearch(city, building);
        }

        /// <summary>
        /// Ends the research when its time is up, and tells the client.
        /// </summary>
        static void StartEndTimer(Session s, Player p, City city, Building building, long seconds)
        {
            System.Threading.Timer endTimer = null;
            endTimer = new System.Threading.Timer((o) =>
            {
                lock (Players.sync)
                {
                    System.Threading.Timer current;
                    if (!endTimers.TryGetValue(city.uid, out current) || current != endTimer || building.research.state != 1)
                    {
                        return;
                    }
                    FinishResearch(p, city, building);
                    Program.Log("research done " + p.id);
                    PushCity(s, p, city, Players.Now());
                    PushTechs(s, p);
                }
            }, null, seconds * 1000, Timeout.Infinite);
            endTimers[city.uid] = endTimer;
        }

        /// <summary>
        /// Push 10008, as TransTechDic: Int32 count, each tech (String16 id, Int32 level).
        /// </summary>
        public static void PushTechs(Session s, Player p)
        {
            s.Push(SC_TECHS, (w) =>
            {
                w.WriteInt32(p.techs.Count);
                foreach (KeyValuePair<string, int> pair in p.techs)
                {
                    w.WriteString16(pair.Key);
                    w.WriteInt32(pair.Value);
                }
            });
        }

        /// <summary>
        /// Push 10009: the city (as in the login: Login.WriteCity) then Int32 the player's gold.
        /// </summary>
        public static void PushCity(Session s, Player p, City city, long now)
        {
            s.Push(SC_CITY, (w) =>
            {
                Login.WriteCity(w, city, now);
                w.WriteInt32(p.money);
            });
        }
    }
}
