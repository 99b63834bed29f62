// Server stand-in: events and rewards — redeeming a code (C2S_MESSAGE.REDEEM_CODE); the activity centre: the list
// of activities (push SC_ACTIVITY_LIST after the login, read by ViewActivityCenterLogic.ActivityListHandler), an
// activity's detail (701) and claiming its reward (702): the stamina supply (VigorSupply) and the first charge;
// the daily online reward (push SC_DAILY_ONLINE_REWARD, read by DailyOnlineRewardNet; claimed with 66); the month
// sign-in (push SC_SIGN_IN_INFO, read by ViewSignInLogic.SignInInfoHandler; signing in with 703); the city's random
// events (push SC_SCENE_EVENTS, read by SceneEventNet; a treasure case claimed with 189); buying stamina with gold
// (307, ViewBuyPowerLogic; the purchases pushed as SC_STAMINA_BUY_INFO); the rankings (59, ViewHeroInfoRanwLogic); the
// lucky turntable (its state pushed as SC_LUCK_TABLE, read by LuckTable.LuckTableHandler; a spin with 96) and the lucky
// chest its ticket opens (shuffled with 114, a box opened with 115, given up with 116); the VIP state (push SC_VIP_INFO,
// read by VipInfo.VipInfoHandler). The activity centre's other kinds: Activities.cs.
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Events
    {
        public const int CS_REDEEM_CODE = 308;
        public const int CS_ACTIVITY_DETAIL_INFO = 701;
        public const int CS_ACTIVITY_REWARD = 702;
        public const int SC_ACTIVITY_LIST = 10201;
        public const int CS_DAILY_ONLINE_REWARD = 66;
        public const int SC_DAILY_ONLINE_REWARD = 10202;
        public const int CS_SIGN_IN_REWARD = 703;
        public const int SC_SIGN_IN_INFO = 10203;
        public const int monthSignType = 1;
        public const int CS_SCENE_EVENT_REWARD = 189;
        public const int SC_SCENE_EVENTS = 10204;
        public const string caseEvent = "event.case";
        public const int CS_BUY_STAMINA = 307;
        public const int CS_RANK_GET = 59;
        public const int CS_TURN_START = 96;
        public const int SC_VIP_INFO = 10210;
        // the client's Item.itemType of a VIP time prop (vip_day_1: Items.OnUse activates VIP for its days)
        public const int vipDayItemType = 11;
        public const int SC_LUCK_TABLE = 10209;
        // The lucky turntable (the client's Turntable row): its id and twelve prizes ("item,id,count" to the backpack,
        // "resource,resource,amount" to the first city); spins a day.
        public const string turntableId = "turntable_1";
        public static string[] turntablePrizes = new string[]
        {
            "item,food_1000,1", "item,oil_1000,1", "item,metal_1000,1", "item,steel_1,2", "food,food,500", "oil,oil,500",
            "metal,metal,500", "item,food_1000,2", "item,oil_1000,2", "item,lucky_ticket,1", "item,steel_1,5", "metal,metal,1000",
        };
        // the prize that opens the lucky chest instead of going to the backpack
        public const string luckyTicket = "lucky_ticket";
        public const int CS_CHEST_SHUFFLE = 114;
        public const int CS_CHEST_TURN_CARD = 115;
        public const int CS_CHEST_GIVE_UP = 116;
        // The lucky chest's nine boxes: "count|item id"; an item of type 99 (multiple_2) doubles the next box opened.
        public static string[] chestItems = new string[]
        {
            "1|food_1000", "1|oil_1000", "1|metal_1000", "2|steel_1", "1|multiple_2", "2|food_1000", "2|oil_1000",
            "5|steel_1", "1|add_physicalStrength_50",
        };
        public const string chestMultiple = "multiple_2";
        public const int turntableSpinsADay = 1;
        static System.Random random = new System.Random();
        // the rankings (the client's Rankinglist rows): 1 the commanders by power, 2 the alliances by donation
        public const int rankCommanderPower = 1;
        public const int rankAlliancePower = 2;
        public const int SC_STAMINA_BUY_INFO = 10208;
        // a purchase: its gold (the client's Item add_physicalStrength_50 goldPrice), the stamina it gives, purchases a day
        public const int staminaGold = 50;
        public const int staminaBought = 50;
        public const int staminaBuysADay = 5;
        // what a treasure case in the city gives: resource, amount
        public const string caseResource = "food";
        public const long caseAmount = 500;

        // The month sign-in's days (the client's Checkreward rows): row id, item id, count
        public static string[][] monthSignDays = new string[][]
        {
            new string[] { "month_1", "food_1000", "1" },
            new string[] { "month_2", "oil_1000", "1" },
            new string[] { "month_3", "metal_1000", "1" },
            new string[] { "month_4", "food_1000", "2" },
            new string[] { "month_5", "oil_1000", "2" },
            new string[] { "month_6", "metal_1000", "2" },
            new string[] { "month_7", "food_1000", "3" },
        };

        // The online rewards (the client's Onlinereward rows): id -> seconds online before it can be claimed, item id,
        // count, next id ("0": none left).
        public static Dictionary<string, string[]> onlineRewards = new Dictionary<string, string[]>
        {
            { "1", new string[] { "0", "food_1000", "1", "2" } },
            { "2", new string[] { "300", "oil_1000", "2", "0" } },
        };

        // The activities: id, type (ActivityInfo's type names), name, icon, description; they run for a week.
        public const int vigorSupplyId = 1;
        public const int firstChargeId = 2;
        public static string[][] activities = new string[][]
        {
            new string[] { "1", "VigorSupply", "Stamina supply", "activity_vigor", "Claim a supply at noon and in the evening" },
            new string[] { "2", "FirstCharge", "First charge", "activity_firstCharge", "Rewards for the first charge" },
            new string[] { "3", "ScoreRush", "Personal race", "activity_scoreRush", "Points for each building level; rewards at each goal" },
            new string[] { "4", "RushSevenDay", "Seven-day rush", "activity_rushSevenDay", "A gift each day, and rewards for growing the city" },
            new string[] { "5", "LanternGather", "Lanterns", "activity_lantern", "A lantern each day you come; light it for a prize" },
            new string[] { "6", "Cumulate", "Charge total", "activity_cumulate", "Rewards for the gold charged during the activity" },
            new string[] { "7", "CoffeeHouseBuff", "Coffee house", "activity_coffee", "Buy a cup of coffee for an hour's buff" },
            new string[] { "8", "ScoreRushUnion", "Alliance race", "activity_scoreRushUnion", "Your alliance's points: its members' building levels" },
            new string[] { "9", "UnionOccupyCity", "Alliance cities", "activity_unionOccupyCity", "Points for each NPC city your alliance holds" },
            new string[] { "10", "OccupyAllCity", "Cities of the map", "activity_occupyAllCity", "A reward for the members of each city's alliance" },
            new string[] { "11", "GroupBuy", "Group buy", "activity_groupBuy", "Gifts that grow cheaper as more players buy them" },
        };
        public const long activitySeconds = 7 * 24 * 3600;
        // The stamina supply's two rewards: time text, item id, count
        public static string[][] vigorRewards = new string[][]
        {
            new string[] { "12:00-14:00", "food_1000", "1" },
            new string[] { "18:00-20:00", "oil_1000", "1" },
        };
        // The first charge's four reward tiers: the charge amounts, the reward ("#item#count")
        public static int[][] firstChargeAmounts = new int[][] { new int[] { 6 }, new int[] { 30 }, new int[] { 68 }, new int[] { 128 } };
        public static string[] firstChargeRewards = new string[] { "#food_1000#2", "#oil_1000#2", "#metal_1000#2", "#steel_1#5" };

        // The codes that can be redeemed: code -> items it gives (item id, count). Each player can redeem a code once.
        public static Dictionary<string, string[][]> codes = new Dictionary<string, string[][]>
        {
            { "WELCOME2026", new string[][] { new string[] { "food_1000", "2" } } },
            { "METALGIFT", new string[][] { new string[] { "metal_1000", "1" } } },
            { "VIPTRIAL", new string[][] { new string[] { "vip_day_1", "1" } } },
            { "CHRONOSPHERE", new string[][] { new string[] { CityMove.MOVE_ITEM, "1" } } },
            { "BUILDER", new string[][] { new string[] { CityRequests.hireQueueItem, "1" } } },
        };

        /// <summary>
        /// Reads what ViewCodeInputLogic.SendCode writes: Byte type (1 code input, 2 official account), String16 code.
        /// A good code's items come as SC_ITEMS. Reply (RedeemCodeNet): Byte 0 redeemed, 1 unknown, 2 already redeemed.
        /// </summary>
        public static void OnRedeemCode(Session s, ProtocolStream r)
        {
            byte type = r.ReadByte();
            string code = r.ReadString16().Trim();
            Player p = s.player;
            string[][] reward;
            if (code.Length == 0 || !codes.TryGetValue(code, out reward))
            {
                Program.Log("redeem code: unknown code '" + code + "' (type " + type + ")");
                s.Reply(CS_REDEEM_CODE, (w) => w.WriteByte(1));
                return;
            }
            if (p.redeemedCodes.Contains(code))
            {
                Program.Log("redeem code: '" + code + "' already redeemed by " + p.name);
                s.Reply(CS_REDEEM_CODE, (w) => w.WriteByte(2));
                return;
            }
            p.redeemedCodes.Add(code);
            List<ItemState> got = new List<ItemState>();
            foreach (string[] pair in reward)
            {
                got.Add(Items.Give(p, pair[0], long.Parse(pair[1])));
            }
            Items.PushItems(s, got);
            s.Reply(CS_REDEEM_CODE, (w) => w.WriteByte(0));
        }
    
        /// <summary>
        /// After the login: the activity list (ViewActivityCenterLogic.ActivityListHandler: Int32 count, then each
        /// ActivitySummaryInfo: Int32 id, String16 type, name, iconId, Int32 state, String16 desc, process, timer, Int32 rewardCount).
        /// </summary>
        public static void AfterLogin(Session s, Player p)
        {
            long now = Players.Now();
            if (p.activityStart == 0)
            {
                p.activityStart = now;
            }
            PushActivities(s, p, now);
            if (p.onlineRewardStart == 0)
            {
                p.onlineRewardStart = now;
            }
            PushOnlineReward(s, p, now);
            PushSignIn(s, p, now);
            PushSceneEvents(s, p);
            Tasks.PushTasks(s, p);
            Tasks.PushDaily(s, p);
            PushStaminaBuys(s, p, now);
            PushLuckTable(s, p, now);
            PushVip(s, p);
            lock (Players.sync)
            {
                Kingdom.EnsureCities();
            }
        }

        /// <summary>
        /// VipInfo.ReadFromNet: Byte level, Int32 VIP points, Byte 1 while VIP is active (then its timer "VIP") or 0.
        /// </summary>
        public static void PushVip(Session s, Player p)
        {
            long now = Players.Now();
            s.Push(SC_VIP_INFO, (w) =>
            {
                w.WriteByte((byte)p.vipLevel);
                w.WriteInt32(p.vipExp);
                w.WriteByte((byte)(p.vipUntil > now ? 1 : 0));
                if (p.vipUntil > now)
                {
                    Login.WriteBuildingTimer(w, new TimerState("VIP", p.vipStart, p.vipUntil - p.vipStart), now);
                }
            });
        }

        /// <summary>
        /// A VIP time prop used (Items.OnUse): VIP runs days more (from now if it had run out); the VIP state is pushed.
        /// </summary>
        public static void ActivateVip(Session s, Player p, long days)
        {
            long now = Players.Now();
            if (p.vipUntil <= now)
            {
                p.vipStart = now;
                p.vipUntil = now;
            }
            p.vipUntil += days * 24 * 3600;
            PushVip(s, p);
        }

        // the turntable's spins left today
        static int SpinsLeft(Player p, long now)
        {
            if (p.turntableDay != Day(now))
            {
                p.turntableDay = Day(now);
                p.turntableSpins = 0;
            }
            return turntableSpinsADay - p.turntableSpins;
        }

        /// <summary>
        /// LuckTable.ReadFromNet: Int32 turntableNum, String16 turntableId, Int32 spins left, Int32 state (0 the
        /// turntable, 1 the chest, 2 the chest shuffled), Int32 count and each chest item ("count|item id", none on the
        /// turntable), Int32 count and each box opened: Int32 position, String16 its item.
        /// </summary>
        public static void PushLuckTable(Session s, Player p, long now)
        {
            int left = SpinsLeft(p, now);
            s.Push(SC_LUCK_TABLE, (w) =>
            {
                w.WriteInt32(1);
                w.WriteString16(turntableId);
                w.WriteInt32(left);
                w.WriteInt32(p.chestState);
                w.WriteInt32(p.chestState == 0 ? 0 : chestItems.Length);
                if (p.chestState != 0)
                {
                    foreach (string item in chestItems)
                    {
                        w.WriteString16(item);
                    }
                }
                w.WriteInt32(p.chestOpened.Count);
                foreach (int pos in p.chestOpened)
                {
                    w.WriteInt32(pos);
                    w.WriteString16(chestItems[p.chestOrder[pos]]);
                }
            });
        }

        /// <summary>
        /// 96 (ViewLuckyTurnTabelLogic.SendTurnStartMessage): String16 turntableId. The prize drawn (one of
        /// turntablePrizes) is given (SC_ITEMS or the city pushed) and the turntable pushed, then the answer Byte 0 and
        /// String16 the prize; or the answer Byte 1 (unknown turntable or no spins left today).
        /// </summary>
        public static void OnTurnStart(Session s, ProtocolStream r)
        {
            string id = r.ReadString16();
            Player p = s.player;
            long now = Players.Now();
            if (id != turntableId || p.chestState != 0 || SpinsLeft(p, now) <= 0)
            {
                Program.Log("turntable " + id + ": no spin");
                s.Reply(CS_TURN_START, (w) => w.WriteByte(1));
                return;
            }
            // the draw: random, seeded by the player and his spins so far
            string prize = turntablePrizes[new System.Random((int)p.id + p.turntableSpinsEver).Next(turntablePrizes.Length)];
            p.turntableSpins++;
            p.turntableSpinsEver++;
            p.lastTurntablePrize = prize;
            string[] parts = prize.Split(',');
            if (parts[1] == luckyTicket)
            {
                p.chestState = 1;
                p.chestOpened.Clear();
            }
            else if (parts[0] == "item")
            {
                Items.PushItems(s, new List<ItemState> { Items.Give(p, parts[1], long.Parse(parts[2])) });
            }
            else
            {
                City city = p.cities[0];
                city.resources[parts[1]] = city.resources[parts[1]] + long.Parse(parts[2]);
                CityRequests.PushCity(s, city, now);
            }
            PushLuckTable(s, p, now);
            s.Reply(CS_TURN_START, (w) =>
            {
                w.WriteByte(0);
                w.WriteString16(prize);
            });
        }

        // today's stamina purchases (started again on a new day)
        static int StaminaBuys(Player p, long now)
        {
            if (p.staminaBuyDay != Day(now))
            {
                p.staminaBuyDay = Day(now);
                p.staminaBuys = 0;
            }
            return p.staminaBuys;
        }

        /// <summary>
        /// ViewBuyPowerLogic.StaminaBuyInfoHandler: Int32 bought today, Int32 a day, then the stamina (Login.WriteStamina).
        /// </summary>
        public static void PushStaminaBuys(Session s, Player p, long now)
        {
            int buys = StaminaBuys(p, now);
            s.Push(SC_STAMINA_BUY_INFO, (w) =>
            {
                w.WriteInt32(buys);
                w.WriteInt32(staminaBuysADay);
                Login.WriteStamina(w, p, now);
            });
        }

        /// <summary>
        /// 307 (ViewBuyPowerLogic.SendBuyStaminaMessage): no fields. Answer Byte 0 (bought: gold spent, stamina added,
        /// the city with the gold and the purchases pushed), 1 (too little gold) or 2 (no purchases left today).
        /// </summary>
        public static void OnBuyStamina(Session s, ProtocolStream r)
        {
            Player p = s.player;
            long now = Players.Now();
            byte result = 0;
            if (StaminaBuys(p, now) >= staminaBuysADay)
            {
                result = 2;
            }
            else if (p.money < staminaGold)
            {
                result = 1;
            }
            if (result != 0)
            {
                Program.Log("buy stamina: refused (" + result + ")");
                s.Reply(CS_BUY_STAMINA, (w) => w.WriteByte(result));
                return;
            }
            Players.RecoverStamina(p, now);
            p.money -= staminaGold;
            p.stamina += staminaBought;
            p.staminaBuys++;
            s.Reply(CS_BUY_STAMINA, (w) => w.WriteByte(0));
            CityRequests.PushCity(s, p.cities[0], now);
            PushStaminaBuys(s, p, now);
        }

        /// <summary>
        /// SceneEventNet.SceneEventsHandler: Int32 count, then each: String16 event type, Int32 how many are out.
        /// </summary>
        public static void PushSceneEvents(Session s, Player p)
        {
            s.Push(SC_SCENE_EVENTS, (w) =>
            {
                w.WriteInt32(1);
                w.WriteString16(caseEvent);
                w.WriteInt32(p.eventCases);
            });
        }

        /// <summary>
        /// 189 (ASceneEventManager.SendGetEventsReward): String16 type, Int32 param. Answer (OnGetEventsRewardReceived):
        /// Byte result (0 claimed, 1 none of that event out), String16 type, Int32 param. A case fills the first city
        /// with its resource (the city is pushed), then the events are pushed again.
        /// </summary>
        public static void OnSceneEventReward(Session s, ProtocolStream r)
        {
            string type = r.ReadString16();
            int param = r.ReadInt32();
            Player p = s.player;
            byte result = 1;
            if (type == caseEvent && p.eventCases > 0)
            {
                p.eventCases--;
                City city = p.cities[0];
                city.resources[caseResource] = city.resources[caseResource] + caseAmount;
                result = 0;
            }
            else
            {
                Program.Log("scene event " + type + " " + param + ": nothing to claim");
            }
            s.Reply(CS_SCENE_EVENT_REWARD, (w) =>
            {
                w.WriteByte(result);
                w.WriteString16(type);
                w.WriteInt32(param);
            });
            if (result == 0)
            {
                CityRequests.PushCity(s, p.cities[0], Players.Now());
                PushSceneEvents(s, p);
            }
        }

        // the day number (UTC) of a time
        static long Day(long time)
        {
            return time / (24 * 3600);
        }

        /// <summary>
        /// The sign-in state (ViewSignInLogic.SignInInfoHandler): Int32 1 kind; Int32 signType, Int32 checkCount,
        /// Int32 isChecked (signed today), Int32 days, then each day: Int32 index, String16 Checkreward id.
        /// </summary>
        public static void PushSignIn(Session s, Player p, long now)
        {
            s.Push(SC_SIGN_IN_INFO, (w) =>
            {
                w.WriteInt32(1);
                w.WriteInt32(monthSignType);
                w.WriteInt32(p.signCount);
                w.WriteInt32(p.signCount > 0 && p.lastSignDay == Day(now) ? 1 : 0);
                w.WriteInt32(monthSignDays.Length);
                for (int i = 0; i < monthSignDays.Length; i++)
                {
                    w.WriteInt32(i);
                    w.WriteString16(monthSignDays[i][0]);
                }
            });
        }

        /// <summary>
        /// 703 (ViewSignInLogic.GetSignInReward): Int32 signType. Signs in once a day: gives the next day's item (SC_ITEMS).
        /// Answer (ViewSignInLogic.SignInRewardHandler): Int32 signType, Int32 checkCount, Int32 isChecked — the state
        /// after the request, unchanged when it was refused (signed today already, all days signed, unknown kind).
        /// </summary>
        public static void OnSignIn(Session s, ProtocolStream r)
        {
            int signType = r.ReadInt32();
            Player p = s.player;
            long today = Day(Players.Now());
            bool signedToday = p.signCount > 0 && p.lastSignDay == today;
            ItemState item = null;
            if (signType == monthSignType && !signedToday && p.signCount < monthSignDays.Length)
            {
                string[] day = monthSignDays[p.signCount];
                item = Items.Give(p, day[1], long.Parse(day[2]));
                p.signCount++;
                p.lastSignDay = today;
                signedToday = true;
            }
            else
            {
                Program.Log("sign in " + signType + ": refused (count " + p.signCount + ")");
            }
            s.Reply(CS_SIGN_IN_REWARD, (w) =>
            {
                w.WriteInt32(signType);
                w.WriteInt32(p.signCount);
                w.WriteInt32(signedToday ? 1 : 0);
            });
            if (item != null)
            {
                Items.PushItems(s, new List<ItemState> { item });
                Tasks.DailyDone(s, p, "daily_sign");
            }
        }

        /// <summary>
        /// Mirrors DailyOnlineRewardInfo.ReadFromNet: String16 onlineRewardId, the timer "DAILY_REWARD" (BuildingTimer),
        /// Byte isOver (1: the countdown is over, the reward can be claimed).
        /// </summary>
        public static void PushOnlineReward(Session s, Player p, long now)
        {
            string[] row;
            long seconds = onlineRewards.TryGetValue(p.onlineRewardId, out row) ? long.Parse(row[0]) : 0;
            byte isOver = (byte)(now - p.onlineRewardStart >= seconds ? 1 : 0);
            s.Push(SC_DAILY_ONLINE_REWARD, (w) =>
            {
                w.WriteString16(p.onlineRewardId);
                Login.WriteBuildingTimer(w, new TimerState("DAILY_REWARD", p.onlineRewardStart, seconds), now);
                w.WriteByte(isOver);
            });
        }

        /// <summary>
        /// 66 (ViewDailyOnlineLogic.SendDailyOnlineRewardMessage): no fields. Answer Byte 0 (claimed) or 1 (none left,
        /// or its countdown is not over). A claim gives the reward's item (SC_ITEMS) and starts the next one's countdown.
        /// </summary>
        public static void OnDailyOnlineReward(Session s, ProtocolStream r)
        {
            Player p = s.player;
            long now = Players.Now();
            string[] row;
            if (!onlineRewards.TryGetValue(p.onlineRewardId, out row) || now - p.onlineRewardStart < long.Parse(row[0]))
            {
                Program.Log("online reward " + p.onlineRewardId + ": nothing to claim yet");
                s.Reply(CS_DAILY_ONLINE_REWARD, (w) => w.WriteByte(1));
                return;
            }
            ItemState item = Items.Give(p, row[1], long.Parse(row[2]));
            p.onlineRewardId = row[3];
            p.onlineRewardStart = now;
            s.Reply(CS_DAILY_ONLINE_REWARD, (w) => w.WriteByte(0));
            Items.PushItems(s, new List<ItemState> { item });
            PushOnlineReward(s, p, now);
        }

        public static void PushActivities(Session s, Player p, long now)
        {
            s.Push(SC_ACTIVITY_LIST, (w) =>
            {
                w.WriteInt32(activities.Length);
                foreach (string[] a in activities)
                {
                    int id = int.Parse(a[0]);
                    w.WriteInt32(id);
                    w.WriteString16(a[1]);
                    w.WriteString16(a[2]);
                    w.WriteString16(a[3]);
                    w.WriteInt32(1);
                    w.WriteString16(a[4]);
                    w.WriteString16("");
                    Login.WriteBuildingTimer(w, new TimerState("ACTIVITY_" + id, p.activityStart, p.activityStart + activitySeconds - now), now);
                    w.WriteInt32(RewardCount(p, id, now));
                }
            });
        }

        static int RewardCount(Player p, int id, long now)
        {
            int count = Activities.RewardCount(p, id, now);
            if (id == vigorSupplyId)
            {
                foreach (int state in p.vigorSupply)
                {
                    if (state == 1)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 701: Int32 activityId, String16 type. Answer (ViewActivityCenterLogic.ActivityDetailInfoHandler): String16 type,
        /// String16 name, then the type's content as its ActivityDetailInfo.ReadFromNet reads it.
        /// </summary>
        public static void OnActivityDetail(Session s, ProtocolStream r)
        {
            int activityId = r.ReadInt32();
            r.ReadString16();
            Player p = s.player;
            string[] a = Find(activityId);
            if (a == null)
            {
                Program.Log("activity detail: no activity " + activityId);
                return;
            }
            s.Reply(CS_ACTIVITY_DETAIL_INFO, (w) =>
            {
                w.WriteString16(a[1]);
                w.WriteString16(a[2]);
                if (activityId == vigorSupplyId)
                {
                    // VigorSupplyInfo: desc, then for each of the two: String16 time, String16 item, Int32 count, Int32 RewardState
                    w.WriteString16(a[4]);
                    for (int i = 0; i < 2; i++)
                    {
                        w.WriteString16(vigorRewards[i][0]);
                        w.WriteString16(vigorRewards[i][1]);
                        w.WriteInt32(int.Parse(vigorRewards[i][2]));
                        w.WriteInt32(p.vigorSupply[i]);
                    }
                }
                else if (activityId == firstChargeId)
                {
                    // FirstCharge: desc, Int32 rewardIndex (tiers reached by charging; nothing is ever paid here),
                    // then four tiers: Int32 n, n x Int32 amount, String16 reward
                    w.WriteString16(a[4]);
                    w.WriteInt32(p.firstChargeRewardIndex);
                    for (int i = 0; i < 4; i++)
                    {
                        w.WriteInt32(firstChargeAmounts[i].Length);
                        foreach (int amount in firstChargeAmounts[i])
                        {
                            w.WriteInt32(amount);
                        }
                        w.WriteString16(firstChargeRewards[i]);
                    }
                }
                else
                {
                    Activities.WriteDetail(w, p, activityId, a[4], Players.Now());
                }
            });
        }

        /// <summary>
        /// 702: Int32 activityId, Int32 index. Answer (ViewActivityCenterLogic.ActivityRewardHandler): Byte 0 claimed, 1 not.
        /// A claimed stamina supply gives its item (SC_ITEMS) and is received; the first charge has nothing to claim unpaid.
        /// </summary>
        public static void OnActivityReward(Session s, ProtocolStream r)
        {
            int activityId = r.ReadInt32();
            int index = r.ReadInt32();
            Player p = s.player;
            byte result = 1;
            if (activityId == vigorSupplyId && index >= 0 && index < 2 && p.vigorSupply[index] == 1)
            {
                p.vigorSupply[index] = 2;
                ItemState item = Items.Give(p, vigorRewards[index][1], long.Parse(vigorRewards[index][2]));
                Items.PushItems(s, new List<ItemState> { item });
                result = 0;
            }
            else if (Activities.Claim(s, p, activityId, index, Players.Now()))
            {
                result = 0;
            }
            else
            {
                Program.Log("activity reward: activity " + activityId + " index " + index + " cannot be claimed");
            }
            s.Reply(CS_ACTIVITY_REWARD, (w) => w.WriteByte(result));
            if (result == 0)
            {
                PushActivities(s, p, Players.Now());
            }
        }

        static string[] Find(int id)
        {
            foreach (string[] a in activities)
            {
                if (int.Parse(a[0]) == id)
                {
                    return a;
                }
            }
            return null;
        }

        /// <summary>
        /// 59 (ViewHeroInfoRanwLogic.SendRankGetMessage): Int32 rankId, Int32 how many. Answer Byte 0, then the ranking of
        /// the players (or alliances) of the player's server: Int32 the player's place (0 none), Int32 count, then each
        /// as Rank.ReadFromNet (UnionRank.ReadFromNet) reads it; or Byte 1 for an unknown ranking.
        /// </summary>
        public static void OnRankGet(Session s, ProtocolStream r)
        {
            int rankId = r.ReadInt32();
            int num = r.ReadInt32();
            Player me = s.player;
            if (rankId == rankCommanderPower)
            {
                List<Player> list = new List<Player>();
                foreach (Player p in Players.players)
                {
                    if (p.serverId == me.serverId)
                    {
                        list.Add(p);
                    }
                }
                list.Sort((a, b) => a.fightingForce != b.fightingForce ? b.fightingForce.CompareTo(a.fightingForce) : a.id.CompareTo(b.id));
                int count = System.Math.Min(num, list.Count);
                s.Reply(CS_RANK_GET, (w) =>
                {
                    w.WriteByte(0);
                    w.WriteInt32(list.IndexOf(me) + 1);
                    w.WriteInt32(count);
                    for (int i = 0; i < count; i++)
                    {
                        Player p = list[i];
                        Union union = Alliance.Find(p.unionId);
                        w.WriteInt64(p.id);
                        w.WriteString16(p.name);
                        w.WriteByte(p.iconType);
                        w.WriteByte(p.iconId);
                        w.WriteString16(p.iconName);
                        w.WriteInt32(union != null ? 1 : 0);
                        if (union != null)
                        {
                            w.WriteString16(union.name);
                            w.WriteString16(union.shortName);
                        }
                        w.WriteInt32((int)p.fightingForce);
                    }
                });
            }
            else if (rankId == rankAlliancePower)
            {
                List<Union> list = new List<Union>(Alliance.unions);
                list.Sort((a, b) => a.donation != b.donation ? b.donation.CompareTo(a.donation) : a.id.CompareTo(b.id));
                int count = System.Math.Min(num, list.Count);
                Union mine = Alliance.Find(me.unionId);
                s.Reply(CS_RANK_GET, (w) =>
                {
                    w.WriteByte(0);
                    w.WriteInt32(mine == null ? 0 : list.IndexOf(mine) + 1);
                    w.WriteInt32(count);
                    for (int i = 0; i < count; i++)
                    {
                        Union union = list[i];
                        Player master = null;
                        foreach (UnionMember m in union.members)
                        {
                            if (m.rank == 1)
                            {
                                master = Players.FindPlayer(m.playerId);
                            }
                        }
                        w.WriteInt64(union.id);
                        w.WriteString16(union.name);
                        w.WriteString16(union.shortName);
                        w.WriteString16(union.flagIcon);
                        w.WriteString16(master == null ? "" : master.name);
                        w.WriteInt64(union.donation);
                    }
                });
            }
            else
            {
                Program.Log("rank " + rankId + ": no such ranking");
                s.Reply(CS_RANK_GET, (w) => w.WriteByte(1));
            }
        }

        /// <summary>
        /// 114 (ViewLuckyChestLogic.SendShuffleMessage): no fields. The chest's boxes are shuffled (state 2) and the
        /// turntable pushed, then the answer Byte 0; or Byte 1 (no chest, or shuffled already).
        /// </summary>
        public static void OnChestShuffle(Session s, ProtocolStream r)
        {
            Player p = s.player;
            if (p.chestState != 1)
            {
                Program.Log("lucky chest: nothing to shuffle");
                s.Reply(CS_CHEST_SHUFFLE, (w) => w.WriteByte(1));
                return;
            }
            p.chestState = 2;
            p.chestOrder = new List<int>();
            for (int i = 0; i < chestItems.Length; i++)
            {
                p.chestOrder.Insert(random.Next(p.chestOrder.Count + 1), i);
            }
            PushLuckTable(s, p, Players.Now());
            s.Reply(CS_CHEST_SHUFFLE, (w) => w.WriteByte(0));
        }

        /// <summary>
        /// 115 (ViewLuckyChestLogic.SendTurnCardMessage): Int32 position (0..8). The first box is free, the n-th costs
        /// 2^(n-2) gems. Its item is given (times the multiplier opened just before it; SC_ITEMS), the turntable pushed,
        /// then the answer Byte 0; or Byte 1 (not shuffled, a wrong or opened position, too few gems).
        /// </summary>
        public static void OnChestTurnCard(Session s, ProtocolStream r)
        {
            int pos = r.ReadInt32();
            Player p = s.player;
            int cost = p.chestOpened.Count == 0 ? 0 : 1 << (p.chestOpened.Count - 1);
            if (p.chestState != 2 || pos < 0 || pos >= chestItems.Length || p.chestOpened.Contains(pos) || p.gem < cost)
            {
                Program.Log("lucky chest: box " + pos + " cannot be opened");
                s.Reply(CS_CHEST_TURN_CARD, (w) => w.WriteByte(1));
                return;
            }
            int times = 1;
            if (p.chestOpened.Count > 0)
            {
                string last = chestItems[p.chestOrder[p.chestOpened[p.chestOpened.Count - 1]]];
                if (last.Split('|')[1] == chestMultiple)
                {
                    times = 2;
                }
            }
            p.gem -= cost;
            p.chestOpened.Add(pos);
            string[] item = chestItems[p.chestOrder[pos]].Split('|');
            if (item[1] != chestMultiple)
            {
                Items.PushItems(s, new List<ItemState> { Items.Give(p, item[1], long.Parse(item[0]) * times) });
            }
            PushLuckTable(s, p, Players.Now());
            s.Reply(CS_CHEST_TURN_CARD, (w) => w.WriteByte(0));
        }

        /// <summary>
        /// 116 (ViewLuckyChestLogic.SendGiveUpMessage): no fields. The chest is closed (back to the turntable), the
        /// turntable pushed, then the answer Byte 0; or Byte 1 (no chest).
        /// </summary>
        public static void OnChestGiveUp(Session s, ProtocolStream r)
        {
            Player p = s.player;
            if (p.chestState == 0)
            {
                s.Reply(CS_CHEST_GIVE_UP, (w) => w.WriteByte(1));
                return;
            }
            p.chestState = 0;
            p.chestOpened.Clear();
            PushLuckTable(s, p, Players.Now());
            s.Reply(CS_CHEST_GIVE_UP, (w) => w.WriteByte(0));
        }
    }
}
