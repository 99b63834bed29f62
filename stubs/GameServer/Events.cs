// Server stand-in: events and rewards — redeeming a code (C2S_MESSAGE.REDEEM_CODE); the activity centre: the list
// of activities (push SC_ACTIVITY_LIST after the login, read by ViewActivityCenterLogic.ActivityListHandler), an
// activity's detail (701) and claiming its reward (702): the stamina supply (VigorSupply) and the first charge;
// the daily online reward (push SC_DAILY_ONLINE_REWARD, read by DailyOnlineRewardNet; claimed with 66); the month
// sign-in (push SC_SIGN_IN_INFO, read by ViewSignInLogic.SignInInfoHandler; signing in with 703); the city's random
// events (push SC_SCENE_EVENTS, read by SceneEventNet; a treasure case claimed with 189).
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
        };

        /// <summary>
        /// Reads what ViewCodeInputLogic.SendCode writes: Byte type (1 code input, 2 official account), String16 code.
        /// The client has no reply handler for 308: a good code's items come as SC_ITEMS; anything else is only logged.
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
                return;
            }
            if (p.redeemedCodes.Contains(code))
            {
                Program.Log("redeem code: '" + code + "' already redeemed by " + p.name);
                return;
            }
            p.redeemedCodes.Add(code);
            List<ItemState> got = new List<ItemState>();
            foreach (string[] pair in reward)
            {
                got.Add(Items.Give(p, pair[0], long.Parse(pair[1])));
            }
            Items.PushItems(s, got);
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
                    w.WriteInt32(RewardCount(p, id));
                }
            });
        }

        static int RewardCount(Player p, int id)
        {
            int count = 0;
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
    }
}
