// Part of the game's server stand-in: the speed-up props. Request 13 (use an item, answered by
// ViewGeneraUseLogic.ItemUseHandler) with a speed-up prop and a building as its target: the building's running timer
// (build, upgrade, removal, research or healing) loses the prop's seconds x count; work whose time is up ends at once.
// A buff prop (the client's Citybuff rows: its buff is the hero's city skill of that id) puts the buff into effect as
// the skill's use from the HUD does (Heroes.OnSkillUse). A nuclear fuel goes to Nuclear.OnUseFuel, the builder item to
// CityRequests.OnUseQueueItem, any other item to Items.OnUse.
// Also request 321 (a commander's details, answered by UnionInfo.GetOtherPlayerDetail): the statistics of the
// commander's effect list and the medals of his honour wall (the achievements with a stage claimed).
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    public static class SpeedUp
    {
        /// <summary>
        /// A speed-up prop as its Item row says: the seconds one takes off (effectAfterUse) and the timers it fits (useLimitation).
        /// </summary>
        public class PropRule
        {
            public long seconds;
            public string[] timerTypes;

            public PropRule(long seconds, params string[] timerTypes)
            {
                this.seconds = seconds;
                this.timerTypes = timerTypes;
            }
        }

        public static Dictionary<string, PropRule> props = new Dictionary<string, PropRule>
        {
            { "261", new PropRule(300, "CREATE", "LEVEL", "REMOVE") },
            { "267", new PropRule(600, GameRules.researchQueueType) },
            { "263", new PropRule(300, Hospital.CURE) },
        };

        // The buff props: item id -> the buff (a city skill of the hero) and the seconds it lasts.
        public static Dictionary<string, string[]> buffProps = new Dictionary<string, string[]>
        {
            { "buff_harvest", new string[] { "heroSkill_city_2", "600" } },
        };

        // A new player's speed-up and buff props: id, count.
        public static string[][] startProps = new string[][]
        {
            new string[] { "261", "5" },
            new string[] { "267", "3" },
            new string[] { "buff_harvest", "1" },
            new string[] { "263", "3" },
        };

        public const int CS_OTHER_PLAYER_DETAIL = 321;

        /// <summary>
        /// Request 321: Int64 player id. Reply, as UnionPlayerInfo.ReadFromNet: Byte 1 (no such player) or Byte 0 then String16
        /// name, Byte icon type, Byte icon id (type 0) or String16 icon name, Byte level, Int64 exp, Int64 alliance id,
        /// String16 alliance name, String16 rank, Int32 count + String16 equipped items, Int32 power, Int32 kills,
        /// String16 medals "got/all", Int32 medals got, Int32 count + statistics (String16 id, name, title, Byte 0 whole
        /// number / 1 rate, String16 value), Int32 count + String16 medal ids (Honorwall rows), String16 flag.
        /// </summary>
        public static void OnPlayerDetail(Session s, ProtocolStream r)
        {
            Player p = Players.FindPlayer(r.ReadInt64());
            if (p == null)
            {
                s.Reply(CS_OTHER_PLAYER_DETAIL, (w) => w.WriteByte(1));
                return;
            }
            Union union = Alliance.Find(p.unionId);
            UnionMember member = union == null ? null : union.Member(p.id);
            List<string> equipped = new List<string>();
            foreach (ItemState item in p.items)
            {
                if (item.itemType == 1 && item.equipState == 1)
                {
                    equipped.Add(item.id);
                }
            }
            int buildings = 0;
            foreach (City city in p.cities)
            {
                buildings += city.buildings.Count;
            }
            int techLevels = 0;
            foreach (int level in p.techs.Values)
            {
                techLevels += level;
            }
            // the medals: the achievements (Tasks.honors) of which a stage was claimed
            List<string> medals = new List<string>();
            foreach (string[] honor in Tasks.honors)
            {
                int claimed;
                if (p.honorsClaimed.TryGetValue(honor[0], out claimed) && claimed > 0)
                {
                    medals.Add(honor[0]);
                }
            }
            string[][] details = new string[][]
            {
                new string[] { "1", "stat_power", "stat_battle", p.fightingForce.ToString() },
                new string[] { "2", "stat_buildings", "stat_develop", buildings.ToString() },
                new string[] { "3", "stat_tech_levels", "stat_develop", techLevels.ToString() },
            };
            s.Reply(CS_OTHER_PLAYER_DETAIL, (w) =>
            {
                w.WriteByte(0);
                w.WriteString16(p.name);
                Players.WriteHead(w, p);
                w.WriteByte((byte)p.level);
                w.WriteInt64(p.exp);
                w.WriteInt64(union == null ? 0 : union.id);
                w.WriteString16(union == null ? "" : union.name);
                w.WriteString16(member == null ? "" : member.rank.ToString());
                w.WriteInt32(equipped.Count);
                foreach (string id in equipped)
                {
                    w.WriteString16(id);
                }
                w.WriteInt32((int)p.fightingForce);
                w.WriteInt32(0);
                w.WriteString16(medals.Count + "/" + Tasks.honors.Length);
                w.WriteInt32(medals.Count);
                w.WriteInt32(details.Length);
                foreach (string[] detail in details)
                {
                    w.WriteString16(detail[0]);
                    w.WriteString16(detail[1]);
                    w.WriteString16(detail[2]);
                    w.WriteByte(0);
                    w.WriteString16(detail[3]);
                }
                w.WriteInt32(medals.Count);
                foreach (string id in medals)
                {
                    w.WriteString16(id);
                }
                w.WriteString16(union == null ? "" : union.flagIcon);
            });
        }

        public static void GiveStartItems(Player p)
        {
            foreach (string[] start in startProps)
            {
                Items.Give(p, start[0], long.Parse(start[1]));
            }
        }

        /// <summary>
        /// Request 13: String16 item id, Int64 count, Byte isUseGold, Int64 target (the building). A speed-up prop is used
        /// here (a buff prop in UseBuffProp); any other item is left to Items.OnUse. Refused (Byte 1) when the prop is not
        /// held in that count, is to be bought with gold, or the building has no running timer that the prop fits. Else the
        /// city is pushed (and the techs after a research), then the stack, then the reply: Byte 0, String16 item id.
        /// </summary>
        public static void OnUseItem(Session s, ProtocolStream r)
        {
            long start = r.Position;
            string id = r.ReadString16();
            long count = r.ReadInt64();
            byte isUseGold = r.ReadByte();
            long target = r.ReadInt64();
            string[] buff;
            if (buffProps.TryGetValue(id, out buff))
            {
                UseBuffProp(s, id, count, isUseGold, buff);
                return;
            }
            if (id == Ruins.RESET_ITEM)
            {
                Ruins.OnResetItem(s, count, target);
                return;
            }
            if (id == CityRequests.hireQueueItem)
            {
                CityRequests.OnUseQueueItem(s, id, count, isUseGold);
                return;
            }
            if (Nuclear.fuels.ContainsKey(id))
            {
                Nuclear.OnUseFuel(s, id, count, isUseGold, target);
                return;
            }
            PropRule rule;
            if (!props.TryGetValue(id, out rule))
            {
                r.Position = start;
                Items.OnUse(s, r);
                return;
            }
            Player p = s.player;
            long now = Players.Now();
            ItemState item = Items.Find(p, id);
            City city = null;
            Building building = null;
            TimerState timer = null;
            foreach (City c in p.cities)
            {
                foreach (Building b in c.buildings)
                {
                    if (b.dataBaseId == target)
                    {
                        city = c;
                        building = b;
                        timer = FittingTimer(b, rule);
                    }
                }
            }
            if (isUseGold != 0 || item == null || count < 1 || count > item.count || timer == null)
            {
                Program.Log("speed up " + target + " with " + id + " x" + count + ": refused");
                s.Reply(Items.USE_ITEM, (w) => w.WriteByte(1));
                return;
            }
            long seconds = rule.seconds * count;
            timer.start -= seconds;
            foreach (BuildQueue queue in city.buildQueues)
            {
                if (queue.buildingDataBaseID == target)
                {
                    queue.start -= seconds;
                }
            }
            foreach (BuildQueue queue in city.researchQueues)
            {
                if (queue.buildingDataBaseID == target)
                {
                    queue.start -= seconds;
                }
            }
            long left = timer.start + timer.last - now;
            if (timer.type == GameRules.researchQueueType)
            {
                if (left <= 0)
                {
                    FinishResearch(p, city, building);
                }
                else
                {
                    ScheduleResearch(s, city, building, timer, left);
                }
            }
            else
            {
                CityRequests.Update(p, now);
                if (left > CityRequests.freeSeconds)
                {
                    ScheduleBuild(s, city, left - CityRequests.freeSeconds);
                }
                if (left > 0)
                {
                    ScheduleBuild(s, city, left);
                }
            }
            Take(p, item, count);
            CityRequests.PushCity(s, city, now);
            if (timer.type == GameRules.researchQueueType)
            {
                Research.PushTechs(s, p);
            }
            Items.PushItems(s, new List<ItemState> { item });
            Program.Log("speed up " + target + " with " + id + " x" + count + ": " + (left > 0 ? left + " s left" : "done"));
            s.Reply(Items.USE_ITEM, (w) =>
            {
                w.WriteByte(0);
                w.WriteString16(id);
            });
        }

        /// <summary>
        /// A buff prop: refused (Byte 1) when not held, to be bought with gold, its skill not learned or its buff still in
        /// effect. Else the skill's timer starts, and the pushes of the hero's skills and of the stack come before the reply.
        /// </summary>
        static void UseBuffProp(Session s, string id, long count, byte isUseGold, string[] buff)
        {
            Player p = s.player;
            long now = Players.Now();
            ItemState item = Items.Find(p, id);
            TimerState running;
            bool inEffect = p.roleSkillTimers.TryGetValue(buff[0], out running) && running.start + running.last > now;
            int level;
            if (isUseGold != 0 || item == null || count != 1 || count > item.count || !p.roleSkills.TryGetValue(buff[0], out level) || level <= 0 || inEffect)
            {
                Program.Log("buff " + buff[0] + " with " + id + ": refused");
                s.Reply(Items.USE_ITEM, (w) => w.WriteByte(1));
                return;
            }
            p.roleSkillTimers[buff[0]] = new TimerState(buff[0], now, long.Parse(buff[1]));
            Take(p, item, count);
            Heroes.PushRoleSkills(s, p);
            Items.PushItems(s, new List<ItemState> { item });
            Program.Log("buff " + buff[0] + " with " + id + ": " + buff[1] + " s");
            s.Reply(Items.USE_ITEM, (w) =>
            {
                w.WriteByte(0);
                w.WriteString16(id);
            });
        }

        // count of the stack is used up (the stack goes at 0; the push of the stack says so)
        public static void Take(Player p, ItemState item, long count)
        {
            item.count -= count;
            if (item.count <= 0)
            {
                item.count = 0;
                p.items.Remove(item);
            }
        }

        static TimerState FittingTimer(Building b, PropRule rule)
        {
            foreach (TimerState timer in b.timers)
            {
                if (System.Array.IndexOf(rule.timerTypes, timer.type) >= 0)
                {
                    return timer;
                }
            }
            return null;
        }

        // The tech goes up a level, the tech center and the research queue are free (as Research's own end of a research,
        // whose timer then finds nothing to end).
        static void FinishResearch(Player p, City city, Building b)
        {
            string techID = b.research.techID;
            p.techs[techID] = Research.Level(p, techID) + 1;
            b.research.state = 0;
            b.research.techID = "";
            b.timers.RemoveAll((t) => t.type == GameRules.researchQueueType);
            BuildQueue queue = city.researchQueues[0];
            queue.start = 0;
            queue.last = 0;
            queue.buildingDataBaseID = 0;
        }

        // Ends the shortened research at its new end, if it is still that research.
        static void ScheduleResearch(Session s, City city, Building b, TimerState timer, long left)
        {
            Later(left, () =>
            {
                if (b.timers.Contains(timer) && timer.start + timer.last <= Players.Now())
                {
                    FinishResearch(s.player, city, b);
                    CityRequests.PushCity(s, city, Players.Now());
                    Research.PushTechs(s, s.player);
                }
            });
        }

        // Looks at the city's work again after seconds, and pushes the city if it changed.
        static void ScheduleBuild(Session s, City city, long seconds)
        {
            Later(seconds, () =>
            {
                long now = Players.Now();
                if (CityRequests.Update(s.player, now))
                {
                    CityRequests.PushCity(s, city, now);
                }
            });
        }

        public static void Later(long seconds, System.Action action)
        {
            Timer timer = null;
            timer = new Timer((state) =>
            {
                lock (Players.sync)
                {
                    action();
                }
                timer.Dispose();
            }, null, seconds * 1000 + 200, Timeout.Infinite);
        }
    }
}
