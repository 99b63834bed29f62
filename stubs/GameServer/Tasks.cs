// Server stand-in: the tasks — the player's main task and city (Base) tasks (push SC_MISSION_LIST after the login and
// a claim, read by MissionList.MissionListHandler) and claiming a done task's reward (62, ViewTaskLogic); the daily
// tasks, their points and chests (push SC_DAILY_MISSION_LIST, read by MissionList.DailyMissionListHandler; a chest
// opened with 121, ViewTaskDailyLogic); the achievements (the honor wall 305, a stage's reward 306, ViewAchievementLogic;
// their progress pushed as SC_HONOR_PROCESS_LIST, read by HonorProcess.HonorProcessListHandler).
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Tasks
    {
        public const int CS_TASK_REWARD = 62;
        public const int SC_MISSION_LIST = 10205;
        public const int CS_DAILY_TASK_REWARD = 121;
        public const int SC_DAILY_MISSION_LIST = 10206;
        public const int CS_HONOR_WALL = 305;
        public const int CS_HONOR_REWARD = 306;
        public const int SC_HONOR_PROCESS_LIST = 10207;

        // The achievements (the client's Honorwall rows): id, building, then its five stages: the level that building
        // must reach and the gold the stage gives.
        public static string[][] honors = new string[][]
        {
            new string[] { "honor_build", "CityCenter", "1", "10", "2", "20", "3", "30", "4", "40", "5", "50" },
        };

        // The daily tasks (the client's Task2 rows of mainID "active"): id, times a day, points each time. Done by
        // signing in for the month and by claiming a task's reward; counted again each day (UTC).
        public static string[][] dailyTasks = new string[][]
        {
            new string[] { "daily_sign", "1", "30" },
            new string[] { "daily_task", "2", "15" },
        };
        // The daily chests (the client's Activereward rows): id, points needed, rewards ("resource:id:count" to the first
        // city, "item:id:count" to the backpack).
        public static string[][] dailyChests = new string[][]
        {
            new string[] { "1", "30", "resource:food:1000" },
            new string[] { "2", "60", "item:metal_1000:1" },
        };

        // The tasks (the client's Task2 rows): id, branch, child branch, building, the level it must reach, the
        // resource it gives, how much, the task that opens after it ("" none). A task is done when the player's
        // first city has that building at that level.
        public static string[][] tasks = new string[][]
        {
            new string[] { "task_main_1", "Main", "1", "CityCenter", "2", "food", "1000", "" },
            new string[] { "task_base_1", "Base", "1", "CityCenter", "1", "food", "1000", "task_base_2" },
            new string[] { "task_base_2", "Base", "1", "CityCenter", "2", "metal", "500", "" },
        };
        static string[] branches = new string[] { "Main", "Base" };

        static string[] Find(string id)
        {
            foreach (string[] t in tasks)
            {
                if (t[0] == id)
                {
                    return t;
                }
            }
            return null;
        }

        static List<string> Current(Player p)
        {
            if (p.tasks == null)
            {
                p.tasks = new List<string> { "task_main_1", "task_base_1" };
            }
            return p.tasks;
        }

        // how far the task is: the level of its building in the first city
        static int Schedule(Player p, string[] t)
        {
            Building b = p.cities[0].GetBuilding(t[3]);
            return b == null ? 0 : b.level;
        }

        static bool Done(Player p, string[] t)
        {
            return Schedule(p, t) >= int.Parse(t[4]);
        }

        /// <summary>
        /// Int32 branches; each: String16 branch, Int32 count, then each MissionInfo: String16 id, Int32 childBranchId,
        /// Int32 schedule, Byte awardState (1: done, its reward can be claimed).
        /// </summary>
        public static void PushTasks(Session s, Player p)
        {
            List<string> current = Current(p);
            s.Push(SC_MISSION_LIST, (w) =>
            {
                w.WriteInt32(branches.Length);
                foreach (string branch in branches)
                {
                    List<string[]> list = new List<string[]>();
                    foreach (string id in current)
                    {
                        string[] t = Find(id);
                        if (t[1] == branch)
                        {
                            list.Add(t);
                        }
                    }
                    w.WriteString16(branch);
                    w.WriteInt32(list.Count);
                    foreach (string[] t in list)
                    {
                        w.WriteString16(t[0]);
                        w.WriteInt32(int.Parse(t[2]));
                        w.WriteInt32(Schedule(p, t));
                        w.WriteByte((byte)(Done(p, t) ? 1 : 0));
                    }
                }
            });
        }

        /// <summary>
        /// 62 (ViewTaskLogic.GetTaskRewardNormal / GetTaskRewardMain): String16 taskId, String16 branch. Answer Byte 0
        /// (claimed) or 1 (not a task the player has, or not done). A claim gives its resource to the first city (the city
        /// is pushed), replaces the task by the one it opens, and pushes the tasks.
        /// </summary>
        public static void OnTaskReward(Session s, ProtocolStream r)
        {
            string id = r.ReadString16();
            string branch = r.ReadString16();
            Player p = s.player;
            List<string> current = Current(p);
            string[] t = Find(id);
            if (t == null || !current.Contains(id) || t[1] != branch || !Done(p, t))
            {
                Program.Log("task reward " + id + " (" + branch + "): nothing to claim");
                s.Reply(CS_TASK_REWARD, (w) => w.WriteByte(1));
                return;
            }
            City city = p.cities[0];
            city.resources[t[5]] = city.resources[t[5]] + long.Parse(t[6]);
            current.Remove(id);
            if (t[7] != "")
            {
                current.Add(t[7]);
            }
            s.Reply(CS_TASK_REWARD, (w) => w.WriteByte(0));
            CityRequests.PushCity(s, city, Players.Now());
            PushTasks(s, p);
            DailyDone(s, p, "daily_task");
        }

        // today's daily progress (task id -> times done) and chests opened, started again on a new day
        static Dictionary<string, int> Daily(Player p)
        {
            long today = Players.Now() / (24 * 3600);
            if (p.dailyDay != today)
            {
                p.dailyDay = today;
                p.dailyProgress.Clear();
                p.dailyChestsOpened.Clear();
            }
            return p.dailyProgress;
        }

        static int Points(Player p)
        {
            Dictionary<string, int> progress = Daily(p);
            int points = 0;
            foreach (string[] t in dailyTasks)
            {
                int done;
                progress.TryGetValue(t[0], out done);
                points += System.Math.Min(done, int.Parse(t[1])) * int.Parse(t[2]);
            }
            return points;
        }

        // a chest's state: 0 not enough points, 1 can be opened, 2 opened
        static int ChestState(Player p, string[] chest)
        {
            if (p.dailyChestsOpened.Contains(chest[0]))
            {
                return 2;
            }
            return Points(p) >= int.Parse(chest[1]) ? 1 : 0;
        }

        /// <summary>
        /// A daily task done once more (signing in, claiming a task): the daily state is pushed.
        /// </summary>
        public static void DailyDone(Session s, Player p, string id)
        {
            Dictionary<string, int> progress = Daily(p);
            int done;
            progress.TryGetValue(id, out done);
            progress[id] = done + 1;
            PushDaily(s, p);
        }

        /// <summary>
        /// Int32 points; Int32 count, then each MissionInfo (String16 id, Int32 0, Int32 times done, Byte 1 when all
        /// done); Int32 chests, then each: String16 id, Int32 state.
        /// </summary>
        public static void PushDaily(Session s, Player p)
        {
            Dictionary<string, int> progress = Daily(p);
            int points = Points(p);
            s.Push(SC_DAILY_MISSION_LIST, (w) =>
            {
                w.WriteInt32(points);
                w.WriteInt32(dailyTasks.Length);
                foreach (string[] t in dailyTasks)
                {
                    int done;
                    progress.TryGetValue(t[0], out done);
                    done = System.Math.Min(done, int.Parse(t[1]));
                    w.WriteString16(t[0]);
                    w.WriteInt32(0);
                    w.WriteInt32(done);
                    w.WriteByte((byte)(done == int.Parse(t[1]) ? 1 : 0));
                }
                w.WriteInt32(dailyChests.Length);
                foreach (string[] chest in dailyChests)
                {
                    w.WriteString16(chest[0]);
                    w.WriteInt32(ChestState(p, chest));
                }
            });
        }

        /// <summary>
        /// 121 (ViewTaskDailyLogic.GetDailyTaskReward): String16 chest id. Answer Byte 0 (opened) or 1 (unknown, not
        /// enough points, or opened today already). Opening gives its rewards (the city or SC_ITEMS pushed) and pushes
        /// the daily state.
        /// </summary>
        public static void OnDailyTaskReward(Session s, ProtocolStream r)
        {
            string id = r.ReadString16();
            Player p = s.player;
            string[] chest = null;
            foreach (string[] c in dailyChests)
            {
                if (c[0] == id)
                {
                    chest = c;
                }
            }
            if (chest == null || ChestState(p, chest) != 1)
            {
                Program.Log("daily chest " + id + ": cannot be opened");
                s.Reply(CS_DAILY_TASK_REWARD, (w) => w.WriteByte(1));
                return;
            }
            p.dailyChestsOpened.Add(id);
            s.Reply(CS_DAILY_TASK_REWARD, (w) => w.WriteByte(0));
            City city = p.cities[0];
            List<ItemState> items = new List<ItemState>();
            foreach (string reward in chest[2].Split(','))
            {
                string[] parts = reward.Split(':');
                if (parts[0] == "resource")
                {
                    city.resources[parts[1]] = city.resources[parts[1]] + long.Parse(parts[2]);
                }
                else
                {
                    items.Add(Items.Give(p, parts[1], long.Parse(parts[2])));
                }
            }
            CityRequests.PushCity(s, city, Players.Now());
            if (items.Count > 0)
            {
                Items.PushItems(s, items);
            }
            PushDaily(s, p);
        }

        // how many stages of an achievement the player has reached
        static int HonorComplete(Player p, string[] honor)
        {
            Building b = p.cities[0].GetBuilding(honor[1]);
            int level = b == null ? 0 : b.level;
            int complete = 0;
            for (int i = 0; i < 5 && level >= int.Parse(honor[2 + i * 2]); i++)
            {
                complete++;
            }
            return complete;
        }

        /// <summary>
        /// Int32 count, then each HonorProcess: String16 id, Int32 stages reached, Int32 stages claimed, Int32 progress
        /// (the building's level).
        /// </summary>
        static void PushHonors(Session s, Player p)
        {
            s.Push(SC_HONOR_PROCESS_LIST, (w) =>
            {
                w.WriteInt32(honors.Length);
                foreach (string[] honor in honors)
                {
                    int claimed;
                    p.honorsClaimed.TryGetValue(honor[0], out claimed);
                    Building b = p.cities[0].GetBuilding(honor[1]);
                    w.WriteString16(honor[0]);
                    w.WriteInt32(HonorComplete(p, honor));
                    w.WriteInt32(claimed);
                    w.WriteInt32(b == null ? 0 : b.level);
                }
            });
        }

        /// <summary>
        /// 305 (ViewAchievementLogic.SendHonorWallMessage): no fields. The progress is pushed, then the answer Byte 0
        /// (the client opens the achievements).
        /// </summary>
        public static void OnHonorWall(Session s, ProtocolStream r)
        {
            PushHonors(s, s.player);
            s.Reply(CS_HONOR_WALL, (w) => w.WriteByte(0));
        }

        /// <summary>
        /// 306 (ViewAchievementLogic.SendGetHonorRewardMessage): String16 honorID, Int32 stage (1..5, the next one to
        /// claim). Gives its gold (the city and gold pushed), pushes the progress, answers Byte 0; or answers 1 (unknown,
        /// not the next stage, or not reached).
        /// </summary>
        public static void OnHonorReward(Session s, ProtocolStream r)
        {
            string id = r.ReadString16();
            int stage = r.ReadInt32();
            Player p = s.player;
            string[] honor = null;
            foreach (string[] h in honors)
            {
                if (h[0] == id)
                {
                    honor = h;
                }
            }
            int claimed = 0;
            if (honor != null)
            {
                p.honorsClaimed.TryGetValue(id, out claimed);
            }
            if (honor == null || stage != claimed + 1 || stage > HonorComplete(p, honor))
            {
                Program.Log("honor reward " + id + " stage " + stage + ": cannot be claimed");
                s.Reply(CS_HONOR_REWARD, (w) => w.WriteByte(1));
                return;
            }
            p.honorsClaimed[id] = stage;
            p.money += int.Parse(honor[3 + (stage - 1) * 2]);
            CityRequests.PushCity(s, p.cities[0], Players.Now());
            PushHonors(s, p);
            s.Reply(CS_HONOR_REWARD, (w) => w.WriteByte(0));
        }
    }
}
