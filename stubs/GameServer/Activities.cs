// Server stand-in: the activity centre's other kinds (Events.activities lists them; 701 and 702 come here for them):
// the personal race (ScoreRush: points for the city's building levels, rewards at three goals), the seven-day rush
// (RushSevenDay: a gift a day and two city goals) and the lantern gathering (LanternGather: a lantern a day, lit for a
// random prize, answered also with 304, ViewActivityLampLogic.ActivityLanternRewardInfoHandler), the charge total
// (Cumulate: rewards at totals charged; nothing is ever paid here, so none is reached) and the coffee house
// (CoffeeHouseBuff: a cup bought with gold runs its buff an hour), the alliance race (ScoreRushUnion: its members'
// points), the alliance's cities (UnionOccupyCity: points for the NPC cities it holds, Kingdom.cs) and the cities of
// the map (OccupyAllCity: a reward for the members of each NPC city's alliance); the group buy (GroupBuy: paid gifts,
// never bought here).
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Activities
    {
        public const int scoreRushId = 3;
        public const int rushSevenDayId = 4;
        public const int lanternId = 5;
        public const int cumulateId = 6;
        public const int coffeeId = 7;
        public const int unionRaceId = 8;
        public const int unionCitiesId = 9;
        public const int occupyAllId = 10;
        public const int groupBuyId = 11;
        // the group buy's gifts (title, rewards): paid gifts, so none is ever bought here
        public static string[][] groupGifts = new string[][]
        {
            new string[] { "Builder's pack", "#food_1000#5,#metal_1000#5,#steel_1#10" },
        };
        // the NPC cities' rewards: shown (its holder's), and what each member of its alliance claims
        public const string cityShownReward = "#steel_1#10";
        public const string cityReward = "#food_1000#3";
        public const int CS_LANTERN_REWARD = 304;

        // the races: the personal race (points per building level), the alliance race (its members' points) and the
        // alliance's cities (points per NPC city held); each one's goals and their rewards ("#item#count")
        public const int pointsPerLevel = 10;
        public const int pointsPerCity = 100;
        public static Dictionary<int, int[]> raceGoals = new Dictionary<int, int[]>
        {
            { scoreRushId, new int[] { 20, 100, 150 } },
            { unionRaceId, new int[] { 50, 150, 400 } },
            { unionCitiesId, new int[] { 100 } },
        };
        public static Dictionary<int, string[]> raceRewards = new Dictionary<int, string[]>
        {
            { scoreRushId, new string[] { "#food_1000#1", "#oil_1000#2", "#metal_1000#2,#steel_1#5" } },
            { unionRaceId, new string[] { "#oil_1000#1", "#food_1000#2", "#steel_1#5" } },
            { unionCitiesId, new string[] { "#metal_1000#2" } },
        };

        // the seven-day rush: a gift for each day of the activity ("item:id:count"), and goals of the city
        // (the City Center's level, the buildings built): text, what it counts, how many, reward ("#item#count")
        public static string[] rushDayGifts = new string[]
        {
            "item:food_1000:1", "item:oil_1000:1", "item:metal_1000:1", "item:steel_1:2", "item:food_1000:2",
            "item:oil_1000:2", "item:steel_1:5",
        };
        public static string[][] rushGoals = new string[][]
        {
            new string[] { "City Center level 2", "CityCenter", "2", "#food_1000#2" },
            new string[] { "Own 3 buildings", "", "3", "#metal_1000#1" },
        };

        // what a lit lantern may give
        public static string[] lanternPrizes = new string[] { "food_1000", "oil_1000", "metal_1000", "steel_1" };
        static System.Random random = new System.Random();

        // the charge total's goals (gold charged) and rewards
        public static int[] chargeGoals = new int[] { 60, 300, 980 };
        public static string[] chargeRewards = new string[] { "#food_1000#5", "#steel_1#10", "#metal_1000#10" };

        // the coffee house: a cup's gold, how long its buff runs (kept per cup; no rule of this stand-in reads it yet);
        // the cups (item id, name)
        public const int coffeePrice = 20;
        public const int coffeeSeconds = 3600;
        public static string[][] coffees = new string[][]
        {
            new string[] { "coffee_food", "Espresso" },
            new string[] { "coffee_march", "Latte" },
            new string[] { "coffee_train", "Mocha" },
        };

        static long Day(long time)
        {
            return time / (24 * 3600);
        }

        // the race's points: pointsPerLevel for each level of each building of the player's cities
        public static long RaceScore(Player p)
        {
            long score = 0;
            foreach (City city in p.cities)
            {
                foreach (Building b in city.buildings)
                {
                    score += b.level * pointsPerLevel;
                }
            }
            return score;
        }

        // a race's points: the player's, or his alliance's (none without one)
        public static long Score(Player p, int id)
        {
            Union union = Alliance.Find(p.unionId);
            long score = 0;
            if (id == scoreRushId)
            {
                score = RaceScore(p);
            }
            else if (union != null && id == unionRaceId)
            {
                foreach (UnionMember m in union.members)
                {
                    score += RaceScore(Players.FindPlayer(m.playerId));
                }
            }
            else if (union != null && id == unionCitiesId)
            {
                score = pointsPerCity * World.objects.FindAll(o => o.type == Kingdom.TYPE_NPC_CITY && o.unionId == union.id).Count;
            }
            return score;
        }

        // the race goal's RewardState (claims are kept as race id * 10 + goal)
        static int RaceState(Player p, int id, int i)
        {
            return State(Score(p, id) >= raceGoals[id][i], p.raceClaimed.Contains(id * 10 + i));
        }

        // RewardState of a goal reached or not, claimed or not
        static int State(bool reached, bool claimed)
        {
            return claimed ? 2 : (reached ? 1 : 0);
        }

        static int RushDay(Player p, long now)
        {
            return (int)System.Math.Min(7, Day(now) - Day(p.activityStart) + 1);
        }

        static int RushGoalDone(Player p, string[] goal)
        {
            int done = 0;
            foreach (Building b in p.cities[0].buildings)
            {
                if (goal[1] == "")
                {
                    done++;
                }
                else if (b.buildingID == goal[1])
                {
                    done = b.level;
                }
            }
            return System.Math.Min(done, int.Parse(goal[2]));
        }

        // the lanterns left: one more on each new day the player comes during the activity
        static int Lanterns(Player p, long now)
        {
            if (p.lanternDay != Day(now))
            {
                p.lanternDay = Day(now);
                p.lanterns++;
            }
            return p.lanterns;
        }

        /// <summary>
        /// The rewards that can be claimed now (the list's red mark).
        /// </summary>
        public static int RewardCount(Player p, int id, long now)
        {
            int count = 0;
            if (raceGoals.ContainsKey(id))
            {
                for (int i = 0; i < raceGoals[id].Length; i++)
                {
                    count += RaceState(p, id, i) == 1 ? 1 : 0;
                }
            }
            else if (id == rushSevenDayId)
            {
                for (int i = 0; i < rushDayGifts.Length + rushGoals.Length; i++)
                {
                    count += RushState(p, i, now) == 1 ? 1 : 0;
                }
            }
            else if (id == lanternId)
            {
                count = Lanterns(p, now);
            }
            else if (id == occupyAllId)
            {
                foreach (WorldObject city in NpcCities())
                {
                    count += CityState(p, city) == 1 ? 1 : 0;
                }
            }
            return count;
        }

        // the seven-day rush's reward i: 0..6 the days' gifts, 7.. the goals
        static int RushState(Player p, int i, long now)
        {
            if (i < rushDayGifts.Length)
            {
                return State(i < RushDay(p, now), p.rushClaimed.Contains(i));
            }
            string[] goal = rushGoals[i - rushDayGifts.Length];
            return State(RushGoalDone(p, goal) >= int.Parse(goal[2]), p.rushClaimed.Contains(i));
        }

        /// <summary>
        /// An activity's content after its type and name, as its ActivityDetailInfo subclass reads it.
        /// </summary>
        public static void WriteDetail(ProtocolStream w, Player p, int id, string desc, long now)
        {
            if (id == scoreRushId || id == unionRaceId)
            {
                // ScoreRushInfo, ScoreRushUnionInfo: ACDesc, ACMyScore, three ACMyRewardRace, ACTitle, the ACScoreType,
                // the ACRankReward
                long score = Score(p, id);
                w.WriteString16(desc);
                w.WriteString16("Points");
                w.WriteString16("Place");
                w.WriteInt64(score);
                w.WriteInt32(id == scoreRushId ? RacePlace(p) : 0);
                foreach (int goal in raceGoals[id])
                {
                    w.WriteInt32(goal);
                }
                WriteGoals(w, p, id);
                w.WriteString16("Points");
                w.WriteString16("");
                w.WriteInt32(1);
                w.WriteString16("A building level");
                w.WriteString16(pointsPerLevel.ToString());
                // no place rewards: the race is not paid out by place here
                w.WriteInt32(0);
            }
            else if (id == unionCitiesId)
            {
                // UnionOccupyCityInfo: ACDesc, ACUnionScore (Int32 points, place, points), the goals, no score types,
                // no place rewards
                w.WriteString16(desc);
                w.WriteInt32((int)Score(p, id));
                w.WriteInt32(0);
                w.WriteInt32((int)Score(p, id));
                WriteGoals(w, p, id, true);
                w.WriteInt32(0);
                w.WriteInt32(0);
            }
            else if (id == occupyAllId)
            {
                // OccupyAllCity: ACDesc, then each NPC city (ACOccupyWorldCell): name, text, rewards shown and claimed,
                // Int32 state, its alliance, text
                List<WorldObject> cities = NpcCities();
                w.WriteString16(desc);
                w.WriteInt32(cities.Count);
                foreach (WorldObject city in cities)
                {
                    Union holder = Alliance.Find(city.unionId);
                    w.WriteString16(Kingdom.npcCityTitle);
                    w.WriteString16("Held by your alliance: a reward for each member");
                    w.WriteString16(cityShownReward);
                    w.WriteString16(cityReward);
                    w.WriteInt32(CityState(p, city));
                    w.WriteString16(holder != null ? holder.name : "");
                    w.WriteString16("");
                }
            }
            else if (id == groupBuyId)
            {
                // GroupBuy: desc, then each gift (ACGroupBuy): icon, title, texts, rewards, Int32 buyers, Int32 flag (0 not
                // bought: nothing is ever paid here), banner id, discount text
                w.WriteString16(desc);
                w.WriteInt32(groupGifts.Length);
                foreach (string[] gift in groupGifts)
                {
                    w.WriteString16("");
                    w.WriteString16(gift[0]);
                    w.WriteString16(desc);
                    w.WriteString16("");
                    w.WriteString16(gift[1]);
                    w.WriteInt32(0);
                    w.WriteInt32(0);
                    w.WriteString16("");
                    w.WriteString16("0 bought");
                }
            }
            else if (id == rushSevenDayId)
            {
                // RushSevenDayInfo: Int32 dayIndex, the days' gifts (Int32 state, String16 reward), the goals
                // (ACMyRewardRush: desc, Int32 state, Int32 all, Int32 done, reward), the day's timer
                w.WriteInt32(RushDay(p, now));
                w.WriteInt32(rushDayGifts.Length);
                for (int i = 0; i < rushDayGifts.Length; i++)
                {
                    w.WriteInt32(RushState(p, i, now));
                    w.WriteString16(rushDayGifts[i]);
                }
                w.WriteInt32(rushGoals.Length);
                for (int i = 0; i < rushGoals.Length; i++)
                {
                    w.WriteString16(rushGoals[i][0]);
                    w.WriteInt32(RushState(p, rushDayGifts.Length + i, now));
                    w.WriteInt32(int.Parse(rushGoals[i][2]));
                    w.WriteInt32(RushGoalDone(p, rushGoals[i]));
                    w.WriteString16(rushGoals[i][3]);
                }
                Login.WriteBuildingTimer(w, new TimerState("RUSH_SEVEN_DAY", Day(now) * 24 * 3600, 24 * 3600), now);
            }
            else if (id == cumulateId)
            {
                // TotalCharge: ACDesc, ACCumulate (icon, texts and the total), the goals as ACMyRewardRace
                w.WriteString16(desc);
                w.WriteString16("");
                w.WriteString16("Charged");
                w.WriteString16("0");
                w.WriteString16("");
                w.WriteString16("");
                w.WriteInt32(chargeGoals.Length);
                for (int i = 0; i < chargeGoals.Length; i++)
                {
                    w.WriteString16("Charge " + chargeGoals[i] + " gold");
                    w.WriteString16(chargeGoals[i].ToString());
                    w.WriteString16(chargeRewards[i]);
                    w.WriteInt32(0);
                }
            }
            else if (id == coffeeId)
            {
                // CoffeeHouseBuffInfo: explain, help, Int32 cups drunk, Int32 price, the cups: String16 item, String16
                // text, Byte state (1 running, then its timer)
                w.WriteString16(desc);
                w.WriteString16("A cup costs " + coffeePrice + " gold; its buff runs an hour.");
                w.WriteInt32(p.coffeesDrunk);
                w.WriteInt32(coffeePrice);
                w.WriteInt32(coffees.Length);
                for (int i = 0; i < coffees.Length; i++)
                {
                    long until;
                    bool running = p.coffeeUntil.TryGetValue(coffees[i][0], out until) && until > now;
                    w.WriteString16(coffees[i][0]);
                    w.WriteString16(coffees[i][1]);
                    w.WriteByte((byte)(running ? 1 : 0));
                    if (running)
                    {
                        Login.WriteBuildingTimer(w, new TimerState("", until - coffeeSeconds, coffeeSeconds), now);
                    }
                }
            }
            else if (id == lanternId)
            {
                // LanternGatherInfo: explain, help, Int32 lanterns
                w.WriteString16(desc);
                w.WriteString16("Come each day for a lantern; light it for a prize.");
                w.WriteInt32(Lanterns(p, now));
            }
        }

        static List<WorldObject> NpcCities()
        {
            return World.objects.FindAll(o => o.type == Kingdom.TYPE_NPC_CITY);
        }

        // an NPC city's reward: to be claimed by a member of the alliance that holds it
        static int CityState(Player p, WorldObject city)
        {
            return State(p.unionId != 0 && city.unionId == p.unionId, p.citiesClaimed.Contains(city.id));
        }

        // a race's goals as ACMyRewardRace (text, goal, reward, state), their count first or not
        static void WriteGoals(ProtocolStream w, Player p, int id, bool count = false)
        {
            if (count)
            {
                w.WriteInt32(raceGoals[id].Length);
            }
            for (int i = 0; i < raceGoals[id].Length; i++)
            {
                w.WriteString16("Reach " + raceGoals[id][i] + " points");
                w.WriteString16(raceGoals[id][i].ToString());
                w.WriteString16(raceRewards[id][i]);
                w.WriteInt32(RaceState(p, id, i));
            }
        }

        // the player's place in the race among the players of his server
        static int RacePlace(Player me)
        {
            long score = RaceScore(me);
            int place = 1;
            foreach (Player p in Players.players)
            {
                if (p != me && p.serverId == me.serverId && (RaceScore(p) > score || (RaceScore(p) == score && p.id < me.id)))
                {
                    place++;
                }
            }
            return place;
        }

        /// <summary>
        /// 702 for these kinds: gives reward index when it can be claimed (SC_ITEMS); true when claimed.
        /// A lantern lit also answers 304 with the prize's item id.
        /// </summary>
        public static bool Claim(Session s, Player p, int id, int index, long now)
        {
            List<string[]> got = new List<string[]>();
            if (raceGoals.ContainsKey(id) && index >= 0 && index < raceGoals[id].Length && RaceState(p, id, index) == 1)
            {
                p.raceClaimed.Add(id * 10 + index);
                Parse(raceRewards[id][index], '#', got);
            }
            else if (id == rushSevenDayId && index >= 0 && index < rushDayGifts.Length + rushGoals.Length
                && RushState(p, index, now) == 1)
            {
                p.rushClaimed.Add(index);
                if (index < rushDayGifts.Length)
                {
                    Parse(rushDayGifts[index], ':', got);
                }
                else
                {
                    Parse(rushGoals[index - rushDayGifts.Length][3], '#', got);
                }
            }
            else if (id == lanternId && index == 0 && Lanterns(p, now) > 0)
            {
                p.lanterns--;
                string prize = lanternPrizes[random.Next(lanternPrizes.Length)];
                got.Add(new string[] { prize, "1" });
                s.Reply(CS_LANTERN_REWARD, (w) => w.WriteString16(prize));
            }
            else if (id == occupyAllId && index >= 0 && index < NpcCities().Count && CityState(p, NpcCities()[index]) == 1)
            {
                p.citiesClaimed.Add(NpcCities()[index].id);
                Parse(cityReward, '#', got);
            }
            else if (id == coffeeId && index >= 0 && index < coffees.Length && p.money >= coffeePrice)
            {
                // a cup drunk: its gold spent, its buff an hour from now
                p.money -= coffeePrice;
                p.coffeesDrunk++;
                p.coffeeUntil[coffees[index][0]] = now + coffeeSeconds;
                CityRequests.PushCity(s, p.cities[0], now);
                return true;
            }
            if (got.Count == 0)
            {
                return false;
            }
            List<ItemState> items = new List<ItemState>();
            foreach (string[] g in got)
            {
                items.Add(Items.Give(p, g[0], long.Parse(g[1])));
            }
            Items.PushItems(s, items);
            return true;
        }

        // "#id#count,..." or "item:id:count,...": each item id and count
        static void Parse(string rewards, char sep, List<string[]> got)
        {
            foreach (string reward in rewards.Split(','))
            {
                string[] parts = reward.Split(sep);
                got.Add(new string[] { parts[1], parts[2] });
            }
        }
    }
}
