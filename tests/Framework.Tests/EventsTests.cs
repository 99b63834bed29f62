/*
 * Drives the game's client against its server through xUnit facts. Each fact logs in a fresh
 * account, works the screens by tapping named objects or calls the client's request methods
 * directly, then checks both the client's data and the server's Player. Every fact logs in first,
 * directly or through OpenLuckyChest, and LogIn resets the client's static data so that later
 * waits only see this login's answers. Server state is read and changed only under Players.sync,
 * the lock the HTTP handlers also take, because the server answers on other threads. Refusals are
 * checked by sending a forbidden request, running the game for a second with a wait that never
 * succeeds, then asserting nothing changed.
 */
using System;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// Events, tasks and rewards: the screens open the way the game's code opens them (a settings row, a HUD button ...);
    /// the server stand-in answers and keeps the player's state.
    /// </summary>
    public class EventsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each fact and disposes it afterwards, so each test's
        /// connection is closed before the next test logs in.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
        }

        /// <summary>
        /// Registers a new account and logs in to the HUD; returns the server's player.
        /// </summary>
        static GameServer.Player LogIn()
        {
            // The server is started first; the Close that follows drops any connection the client
            // still holds before the new login.
            TestGame.StartServer();
            ANetManager.Close();
            // Emptied so the wait at the end of LogIn only succeeds once this login's items have
            // arrived; items left by an earlier test would satisfy it at once.
            ANetModulesDataAtlas.userInfo.itemDic.Clear();
            // and what an earlier test's game learnt of its activities and online reward
            ANetModulesDataAtlas.activityInfo.activitySummaryInfoList.Clear();
            ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper.Clear();
            // A fresh object rather than a reset field: the online reward tests wait for
            // onlineRewardId to become "2", which a value left by an earlier claim would already
            // meet.
            ANetModulesDataAtlas.dailyOnlineRewardInfo = new DailyOnlineRewardInfo();
            ANetModulesDataAtlas.signInRewardMapper.Clear();
            ASceneEventManager.Clear();
            ANetModulesDataAtlas.missionList.ClearAllData();
            ANetModulesDataAtlas.userInfo.honorProcessDic.Clear();
            ANetModulesDataAtlas.vipInfo.ClearData();
            // Set to null so that the waits for a non-null pick or progress only see what this
            // login's pushes create.
            ViewDailyOnlineLogic.onlineRewardPick = null;
            ViewDailyOnlineLogic.onlineRewardProgress = null;
            // The returned account name is how the server's player is found below.
            string account = TestGame.RegisterAndLogIn("evt");
            // Login counts as done once the client holds any item; 20 seconds leaves room for the
            // whole registration and login exchange.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.itemDic.Count > 0, 20f));
            // Players.players is shared with the server's threads, so the search holds the lock
            // the handlers take.
            lock (Players.sync)
            {
                return Players.players.Find(p => p.account == account);
            }
        }

        // the text of the active object of that name (null when there is none)
        static string TextOf(string name)
        {
            // Null only when no active object has the name; a found object is expected to carry a
            // Text.
            GameObject go = TestGame.Find(name);
            return go == null ? null : go.GetComponent<Text>().text;
        }

        /// <summary>
        /// Adds up the counts of every client item with that id, so several entries of the same
        /// item are summed; an id the client does not hold gives 0.
        /// </summary>
        static long ClientCount(string id)
        {
            long count = 0;
            foreach (GameItem item in ANetModulesDataAtlas.userInfo.itemDic.Values)
            {
                if (item.id == id)
                {
                    count += item.count;
                }
            }
            return count;
        }

        static void OpenCodeInput()
        {
            // The settings dialog is asserted straight after the tap, but the code dialog only
            // after a wait of up to 5 seconds.
            Program.Tap("btn_setting");
            Assert.True(AUIManager.IsDialogOpen("gameSettingView"));
            Program.Tap("setting_code");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("codeInputView"), 5f));
        }

        [Fact]
        public void RedeemingACodeFromTheSettingsGivesItsItemsOnce()
        {
            GameServer.Player player = LogIn();
            // Counts are measured against the value before the redemption, so items granted at
            // login do not matter; the code is expected to add two food_1000.
            long before = ClientCount("food_1000");
            OpenCodeInput();
            // The argument names the input field and then the text typed into it.
            Program.TypeText("name_input WELCOME2026");
            Program.Tap("btn_use");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 2, 5f));
            Assert.True(TestGame.RunUntil(() => TextOf("tips_text") == "Code redeemed: its gift is in your backpack.", 5f));
            lock (Players.sync)
            {
                // The server keeps the redeemed code, which is what makes the second attempt below
                // fail.
                Assert.Contains("WELCOME2026", player.redeemedCodes);
            }
            // the same code again gives nothing
            Program.Tap("btn_use");
            Assert.True(TestGame.RunUntil(() => TextOf("tips_text") == "This code has already been used.", 5f));
            Assert.Equal(before + 2, ClientCount("food_1000"));
        }

        [Fact]
        public void AnEmptyCodeCannotBeSentAndAnUnknownOneGivesNothing()
        {
            GameServer.Player player = LogIn();
            OpenCodeInput();
            Button use = TestGame.Find("btn_use").GetComponent<Button>();
            // With the field empty the use button is not interactable, so an empty code cannot be
            // sent; typing anything enables it.
            Assert.False(use.interactable);
            Program.TypeText("name_input NOSUCHCODE");
            Assert.True(use.interactable);
            Program.Tap("btn_use");
            Assert.True(TestGame.RunUntil(() => TextOf("tips_text") == "This code is not valid.", 5f));
            lock (Players.sync)
            {
                // An unknown code leaves the server's list of redeemed codes empty.
                Assert.Empty(player.redeemedCodes);
            }
        }
    
        /// <summary>
        /// HUD activity button, the stamina supply's cell: its screen opens with the server's detail (701).
        /// </summary>
        static void OpenVigorSupply()
        {
            Program.Tap("btn_activity");
            Assert.True(AUIManager.IsDialogOpen("activityCenterView"));
            // The summaries arrive from the server after the dialog opens, so they are awaited
            // before cell 0, the stamina supply, is tapped.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.activityInfo.activitySummaryInfoList.Count > 0, 5f));
            Program.Tap("0/btn_activity_detail_info");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("activityAddStrengthView"), 5f));
        }

        [Fact]
        public void ClaimingTheStaminaSupplyFromTheActivityCentreGivesItsItemOnce()
        {
            GameServer.Player player = LogIn();
            long before = ClientCount("food_1000");
            OpenVigorSupply();
            Assert.Equal("Stamina supply", TestGame.Find("title").GetComponent<Text>().text);
            Program.Tap("btnget_left");
            // The wait ends only when both the item and the Claimed label are in.
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 1
                && TestGame.Find("text_btnget_left") != null && TextOf("text_btnget_left") == "Claimed", 5f));
            // After the claim the left button is disabled while the right one still takes taps.
            Assert.False(TestGame.Find("btnget_left").GetComponent<Button>().interactable);
            Assert.True(TestGame.Find("btnget_right").GetComponent<Button>().interactable);
            lock (Players.sync)
            {
                // The server records 2 for the claimed first reward and keeps 1 for the second,
                // which the screen still offers.
                Assert.Equal(2, player.vigorSupply[0]);
                Assert.Equal(1, player.vigorSupply[1]);
            }
        }

        [Fact]
        public void AClaimedSupplyOrTheUnpaidFirstChargeGivesNothing()
        {
            GameServer.Player player = LogIn();
            // The expected count once the left reward is claimed: one more than at login.
            long after = ClientCount("food_1000") + 1;
            OpenVigorSupply();
            Program.Tap("btnget_left");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == after, 5f));
            // the same reward again, and the first charge's first tier, straight to the server: refused
            ViewActivityCenterLogic.GetActivityReward(Events.vigorSupplyId, 0);
            ViewActivityCenterLogic.GetActivityReward(Events.firstChargeId, 0);
            // The predicate never succeeds, so this just runs the game for a second, letting any
            // answer to the refused requests arrive before the counts are checked.
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(after, ClientCount("food_1000"));
            lock (Players.sync)
            {
                Assert.Equal(2, player.vigorSupply[0]);
            }
            // the first charge's detail (701) fills what ViewFirstChargeLogic reads
            ViewActivityCenterLogic.activityType = "FirstCharge";
            ViewActivityCenterLogic.GetActivityDetailInfo(Events.firstChargeId);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper.ContainsKey("FirstCharge"), 5f));
            FirstCharge firstCharge = (FirstCharge)ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper["FirstCharge"];
            // rewardIndex 0 with four rewards: the refused claim above left the first charge
            // untouched.
            Assert.Equal(0, firstCharge.rewardIndex);
            Assert.Equal(4, firstCharge.rewards.Count);
        }

        [Fact]
        public void ClaimingTheOnlineRewardFromTheCityStartsTheNextCountdown()
        {
            GameServer.Player player = LogIn();
            long before = ClientCount("food_1000");
            // the server's push puts the reward's bubble over the city's online reward point
            Assert.True(TestGame.RunUntil(() => ViewDailyOnlineLogic.onlineRewardPick != null, 5f));
            Program.Tap("TargetPick(Clone)");
            Assert.True(AUIManager.IsDialogOpen("onlineReward"));
            // Food 1,000 names the first online reward. Claiming it must add one food_1000, close
            // the dialog and move the client on to reward "2".
            Assert.Equal("Food 1,000", TestGame.Find("reward_name").GetComponent<Text>().text);
            Program.Tap("btn_receive");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 1 && !AUIManager.IsDialogOpen("onlineReward")
                && ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId == "2", 5f));
            // isOver stays 0 and a progress object appears, which is how the test sees the next
            // countdown start.
            Assert.Equal(0, ANetModulesDataAtlas.dailyOnlineRewardInfo.isOver);
            Assert.True(TestGame.RunUntil(() => ViewDailyOnlineLogic.onlineRewardProgress != null, 5f));
            lock (Players.sync)
            {
                // The server moves to the same reward id as the client.
                Assert.Equal("2", player.onlineRewardId);
            }
        }

        [Fact]
        public void TheNextOnlineRewardCannotBeClaimedBeforeItsCountdownEnds()
        {
            GameServer.Player player = LogIn();
            Assert.True(TestGame.RunUntil(() => ViewDailyOnlineLogic.onlineRewardPick != null, 5f));
            // The first reward is claimed straight through the client's method, then the same call
            // is repeated before the next countdown can end.
            ViewDailyOnlineLogic.SendDailyOnlineRewardMessage();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId == "2", 5f));
            long oil = ClientCount("oil_1000");
            ViewDailyOnlineLogic.SendDailyOnlineRewardMessage();
            TestGame.RunUntil(() => false, 1f);
            // No oil_1000 may arrive and the server stays at reward "2": the early claim was
            // refused.
            Assert.Equal(oil, ClientCount("oil_1000"));
            lock (Players.sync)
            {
                Assert.Equal("2", player.onlineRewardId);
            }
        }
    
        /// <summary>
        /// HUD month sign-in button (after the server's sign-in push), then a day's cell: its detail screen.
        /// </summary>
        static void OpenSignInDay(int day)
        {
            // The wait for entry 1 makes sure the server's sign-in push has arrived before the HUD
            // button is tapped.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.signInRewardMapper.ContainsKey(1), 5f));
            Program.Tap("btn_monthSign");
            Assert.True(AUIManager.IsDialogOpen("monthSign"));
            // Cells are found by their place in the list followed by the button's name.
            Program.Tap(day + "/btn_cell");
            Assert.True(AUIManager.IsDialogOpen("SignInItemDetail"));
        }

        static GameObject DetailOk()
        {
            // Looked up under the detail dialog's clone, so a btn_ok elsewhere in the scene is not
            // taken.
            return TestGame.Find("SignInItemDetail(Clone)").transform.Find("btn_ok").gameObject;
        }

        [Fact]
        public void SigningInForTheMonthGivesTheDaysItemAndMarksTheDay()
        {
            GameServer.Player player = LogIn();
            long before = ClientCount("food_1000");
            // Day 0's cell is today's here. Signing moves the count from 0 to 1 days and adds one
            // food_1000.
            OpenSignInDay(0);
            Assert.Equal("Signed in this month: 0 days", TestGame.Find("sign_time").GetComponent<Text>().text);
            Program.Tap("SignInItemDetail(Clone)/btn_ok");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 1
                && TextOf("sign_time") == "Signed in this month: 1 days", 5f));
            // After signing, day 0's cell shows its signed mark and loses its selection, and the
            // detail's ok button is disabled.
            Transform day0 = TestGame.Find("monthSign(Clone)").transform.Find("store_list/list/0/btn_cell");
            Assert.True(day0.Find("cell_signOK").gameObject.activeSelf);
            Assert.False(day0.Find("cell_select").gameObject.activeSelf);
            Assert.False(DetailOk().GetComponent<Button>().interactable);
            lock (Players.sync)
            {
                // The server counts one sign-in.
                Assert.Equal(1, player.signCount);
            }
        }

        [Fact]
        public void OnlyTodaysDayCanBeSignedAndOnlyOnce()
        {
            GameServer.Player player = LogIn();
            // another day than today's: its detail cannot be claimed
            OpenSignInDay(1);
            // Day 1's cell is not today's, so its detail cannot be confirmed.
            Assert.False(DetailOk().GetComponent<Button>().interactable);
            // today's twice, straight to the server: the second is refused
            long oil = ClientCount("oil_1000");
            // Entry 1 of the mapper is the one that changes, so GetSignInReward(1) addresses
            // today's sign-in. The second call must leave checkCount at 1 and bring no oil_1000.
            ViewSignInLogic.GetSignInReward(1);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.signInRewardMapper[1].checkCount == 1, 5f));
            ViewSignInLogic.GetSignInReward(1);
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(1, ANetModulesDataAtlas.signInRewardMapper[1].checkCount);
            Assert.Equal(1, ANetModulesDataAtlas.signInRewardMapper[1].isChecked);
            Assert.Equal(oil, ClientCount("oil_1000"));
            lock (Players.sync)
            {
                Assert.Equal(1, player.signCount);
            }
        }
    
        [Fact]
        public void ClaimingTheCityTreasureCaseFillsTheCityAndRemovesTheCase()
        {
            GameServer.Player player = LogIn();
            // The case's bubble appears after login. City food starts at 5000, shown as 5K; the
            // case adds 500, giving 5.5K on screen and 5500 on the server.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("eventBox(Clone)") != null, 5f));
            Assert.Equal("5K", TestGame.Find("food_num").GetComponent<Text>().text);
            Program.Tap("btn_box");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("eventBox(Clone)") == null
                && TextOf("food_num") == "5.5K", 5f));
            lock (Players.sync)
            {
                // The server's case count drops to 0 once the case is claimed.
                Assert.Equal(0, player.eventCases);
                Assert.Equal(5500, player.cities[0].resources["food"]);
            }
        }

        [Fact]
        public void ASecondCaseClaimOrAnUnknownEventGivesNothing()
        {
            GameServer.Player player = LogIn();
            Assert.True(TestGame.RunUntil(() => TestGame.Find("eventBox(Clone)") != null, 5f));
            Program.Tap("btn_box");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("eventBox(Clone)") == null, 5f));
            // A second claim of the case, then a claim of bubble index 1, which this test treats
            // as unknown, are sent directly. Food stays 5500 and the case count stays 0.
            ASceneEventManager.SendGetEventsReward(ASceneEventManager.CASE_CONST, 0);
            ASceneEventManager.SendGetEventsReward(ASceneEventManager.BUBBLE_CONST, 1);
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                Assert.Equal(0, player.eventCases);
                Assert.Equal(5500, player.cities[0].resources["food"]);
            }
            // The client's own count of cases must also stay 0.
            Assert.Equal(0, ASceneEventManager.EventsMap[ASceneEventManager.CASE_CONST]);
        }

        /// <summary>
        /// HUD main task bar: the task screen, its city tasks.
        /// </summary>
        static void OpenCityTasks()
        {
            // The city tasks are awaited before the task screen is opened from the HUD task bar.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.missionList.baseMissionMapper.Count > 0, 5f));
            Program.Tap("task_group");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("task"), 5f));
            Program.Tap("btn_cityTask");
        }

        static string TaskCellText(string path)
        {
            // Cells are addressed by their place under task_scroll/list inside the task dialog's
            // clone.
            return TestGame.Find("task(Clone)").transform.Find("task_scroll/list/" + path).GetComponent<Text>().text;
        }

        [Fact]
        public void ClaimingADoneCityTaskFillsTheCityAndOpensTheNextTask()
        {
            GameServer.Player player = LogIn();
            OpenCityTasks();
            Assert.Equal("Upgrade the headquarters to level 2", TestGame.Find("task_group").transform.Find("task_text").GetComponent<Text>().text);
            // One city task is ready to claim before the tap and none after it.
            Assert.Equal("1", TestGame.Find("num_cityTask").GetComponent<Text>().text);
            Assert.Equal("Headquarters level 1", TaskCellText("1/task_text"));
            // Task 1, headquarters level 1, is already done. Claiming it adds 1000 food, from 5000
            // to 6000 (6K), and the server sends task_base_2.
            Program.Tap("1/Panel_Btn_get/btn_get");
            Assert.True(TestGame.RunUntil(() => TextOf("food_num") == "6K"
                && ANetModulesDataAtlas.missionList.baseMissionMapper.ContainsKey("task_base_2"), 5f));
            Assert.Equal("0", TestGame.Find("num_cityTask").GetComponent<Text>().text);
            // The next task's progress reads 1/2.
            Assert.Equal("1/2", TaskCellText("2/task_num"));
            lock (Players.sync)
            {
                Assert.Equal(6000, player.cities[0].resources["food"]);
                // The claimed task leaves the server's task list.
                Assert.DoesNotContain("task_base_1", player.tasks);
            }
        }

        [Fact]
        public void AnUnfinishedOrClaimedTaskGivesNothing()
        {
            GameServer.Player player = LogIn();
            OpenCityTasks();
            // the main task is not done (headquarters level 1 of 2): refused
            ViewTaskLogic.GetTaskRewardNormal("task_main_1", "Main");
            Program.Tap("1/Panel_Btn_get/btn_get");
            // The button's claim of task_base_1 is confirmed by the arrival of task_base_2; then
            // both tasks are sent again directly.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.missionList.baseMissionMapper.ContainsKey("task_base_2"), 5f));
            // the claimed task again, and the next one before it is done: refused
            ViewTaskLogic.GetTaskRewardNormal("task_base_1", "Base");
            ViewTaskLogic.GetTaskRewardNormal("task_base_2", "Base");
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                // Food stays at the 6000 from the single allowed claim and metal at 2000. The main
                // task is still held, and the client counts no main task done.
                Assert.Equal(6000, player.cities[0].resources["food"]);
                Assert.Equal(2000, player.cities[0].resources["metal"]);
                Assert.Contains("task_main_1", player.tasks);
            }
            Assert.Equal(0, ANetModulesDataAtlas.missionList.mainMissionCompletedCount);
        }

        [Fact]
        public void SigningInEarnsDailyPointsThatOpenTheFirstChest()
        {
            GameServer.Player player = LogIn();
            // Both daily chests are known to the client before the sign-in that earns the points.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.Count == 2, 5f));
            ViewSignInLogic.GetSignInReward(1);
            // Signing in earns the 30 daily points; the task screen is only opened once they show.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.missionList.gainTotalPoints == 30, 5f));
            OpenCityTasks();
            Program.Tap("btn_dailyTask");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("taskDailyView"), 5f));
            Assert.Equal("Points today: 30", TestGame.Find("my_point").GetComponent<Text>().text);
            // The refresh countdown's time varies, so only its hh:mm:ss shape is checked.
            Assert.Matches(@"^Refreshes in \d\d:\d\d:\d\d$", TestGame.Find("cd_time").GetComponent<Text>().text);
            Program.Tap("btn_box1");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("prizeInfo"), 5f));
            // Chest 1's prize shows x1000; opening it takes the city's food from 5000 to 6000.
            Assert.Equal("x1000", TestGame.Find("prize_item_num").GetComponent<Text>().text);
            Program.Tap("btn_get");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("prizeInfo") && TestGame.Find("image_boxopen1") != null
                && TextOf("food_num") == "6K", 5f));
            lock (Players.sync)
            {
                // The server keeps opened chests by their id as a string.
                Assert.Contains("1", player.dailyChestsOpened);
            }
        }

        [Fact]
        public void AChestWithTooFewPointsOrOpenedAlreadyGivesNothing()
        {
            GameServer.Player player = LogIn();
            ViewSignInLogic.GetSignInReward(1);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.missionList.gainTotalPoints == 30, 5f));
            long metal = ClientCount("metal_1000");
            // chest 2 needs 60 points
            ViewTaskDailyLogic.selectedTreasureBox = "2";
            ViewTaskDailyLogic.GetDailyTaskReward();
            ViewTaskDailyLogic.selectedTreasureBox = "1";
            ViewTaskDailyLogic.GetDailyTaskReward();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["1"] == 2, 5f));
            // selectedTreasureBox is still "1", so this repeats chest 1. It is refused, so no
            // metal_1000 arrives and food stays at the 6000 from the one opening.
            ViewTaskDailyLogic.GetDailyTaskReward();
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(metal, ClientCount("metal_1000"));
            // Chest 2 stays at 0.
            Assert.Equal(0, ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["2"]);
            lock (Players.sync)
            {
                Assert.Equal(6000, player.cities[0].resources["food"]);
            }
        }

        [Fact]
        public void ClaimingAnAchievementStageGivesItsGoldAndShowsTheNextStage()
        {
            GameServer.Player player = LogIn();
            OpenCityTasks();
            Program.Tap("btn_achievement");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("achievement_view"), 5f));
            Assert.Equal("Builder I", TestGame.Find("achieve_name").GetComponent<Text>().text);
            Program.Tap("btn_receive");
            Assert.True(TestGame.RunUntil(() => TextOf("achieve_name") == "Builder II"
                && TextOf("gold_num_HUD") == "510", 5f));
            Assert.Null(TestGame.Find("btn_receive"));
            lock (Players.sync)
            {
                Assert.Equal(510, player.money);
                Assert.Equal(1, player.honorsClaimed["honor_build"]);
            }
        }

        [Fact]
        public void AnAchievementStageNotReachedOrClaimedGivesNothing()
        {
            GameServer.Player player = LogIn();
            // The achievement screen is opened through the client's request method, with no HUD
            // tap.
            ViewAchievementLogic.SendHonorWallMessage();
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("achievement_view"), 5f));
            // stage 2 needs the headquarters at level 2
            ViewAchievementLogic.SendGetHonorRewardMessage("honor_build", 2);
            ViewAchievementLogic.SendGetHonorRewardMessage("honor_build", 1);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.honorProcessDic["honor_build"].receivedIndex == 1, 5f));
            ViewAchievementLogic.SendGetHonorRewardMessage("honor_build", 1);
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                Assert.Equal(510, player.money);
            }
        }

        [Fact]
        public void BuyingStaminaFromTheHudSpendsGoldAndAddsStamina()
        {
            GameServer.Player player = LogIn();
            // The day's purchase limit of 5 and VIP level 1 are awaited so the buy dialog opens
            // with them known.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.stamina.maxTimes == 5 && ANetModulesDataAtlas.vipInfo.level == 1, 5f));
            Program.Tap("btn_buyPower");
            Assert.True(AUIManager.IsDialogOpen("buyPower"));
            // One purchase costs 50 gold, taking gold from 500 to 450 and stamina from 100 to 150,
            // with one purchase counted in bugTimes.
            Assert.Equal("50", TestGame.Find("prize_num").GetComponent<Text>().text);
            Program.Tap("btn_buy");
            Assert.True(TestGame.RunUntil(() => TextOf("gold_num_HUD") == "450"
                && ANetModulesDataAtlas.stamina.bugTimes == 1, 5f));
            Assert.Equal(150, ANetModulesDataAtlas.stamina.currentStamina);
            Assert.Equal("VIP 1: purchases today 5/4", TestGame.Find("vip_info").GetComponent<Text>().text);
            lock (Players.sync)
            {
                Assert.Equal(450, player.money);
                Assert.Equal(150, player.stamina);
            }
        }

        [Fact]
        public void StaminaCannotBeBoughtWithTooLittleGoldOrPastTheDaysPurchases()
        {
            GameServer.Player player = LogIn();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.stamina.maxTimes == 5, 5f));
            // Six purchases against a limit of five. Five go through: 500 − 5 × 50 = 250 gold and
            // 100 + 5 × 50 = 350 stamina.
            for (int i = 1; i <= 6; i++)
            {
                ViewBuyPowerLogic.SendBuyStaminaMessage();
            }
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.stamina.bugTimes == 5, 5f));
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                Assert.Equal(250, player.money);
                Assert.Equal(350, player.stamina);
                // Gold is set below the 50-gold price and the day's count reset to 0, so only the
                // gold can refuse the next purchase.
                player.money = 40;
                player.staminaBuys = 0;
            }
            ViewBuyPowerLogic.SendBuyStaminaMessage();
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                // Neither gold nor stamina moves.
                Assert.Equal(40, player.money);
                Assert.Equal(350, player.stamina);
            }
        }

        [Fact]
        public void TheCommandersRankingShowsThePlayersPlaceOnTheServer()
        {
            GameServer.Player player = LogIn();
            // place starts at 1 and counts each player of the same server ranked ahead: more
            // fighting force, or equal force and a smaller id. The player itself never counts,
            // since its id is not smaller than its own.
            int place = 1;
            lock (Players.sync)
            {
                // the strongest of the (shared) server: in the list the server sends
                player.fightingForce = 1000000000;
                foreach (GameServer.Player p in Players.players)
                {
                    if (p.serverId == player.serverId && (p.fightingForce > player.fightingForce
                        || (p.fightingForce == player.fightingForce && p.id < player.id)))
                    {
                        place++;
                    }
                }
            }
            Program.Tap("btn_rank");
            Assert.True(AUIManager.IsDialogOpen("heroInfo_rank"));
            Assert.Equal("Commander  Power", TestGame.Find("name_rank").GetComponent<Text>().text);
            // Cell 0 of the hero ranking list opens the commanders' power ranking, where the
            // computed place must show.
            Program.Tap("hero_list/list/0/btn_rankCell");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("rankList"), 5f));
            Assert.Equal("Commanders by power", TestGame.Find("text_fight").GetComponent<Text>().text);
            Assert.Equal(place.ToString(), TestGame.Find("num_myRanking").GetComponent<Text>().text);
            // The player's own uid and name must be among the listed members.
            Assert.Contains(ViewHeroInfoRanwLogic.rankInfo.members, m => m.uid == player.id && m.name == player.name);
        }

        [Fact]
        public void AnUnknownRankingOpensNothingAndNoAllianceIsNotRanked()
        {
            LogIn();
            // With ranking 1 selected, the unknown ranking number 99 opens no list.
            ViewHeroInfoRanwLogic.currentRank = ADataAtlasManager.GetDataWithTypeById<Rankinglist>("1");
            ViewHeroInfoRanwLogic.SendRankGetMessage(99);
            TestGame.RunUntil(() => false, 1f);
            Assert.False(AUIManager.IsDialogOpen("rankList"));
            ViewHeroInfoRanwLogic.currentRank = ADataAtlasManager.GetDataWithTypeById<Rankinglist>("2");
            // Ranking 2 does open. This new player belongs to no alliance, so its place reads Not
            // ranked.
            ViewHeroInfoRanwLogic.SendRankGetMessage(2);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("rankList"), 5f));
            Assert.Equal("Not ranked", TestGame.Find("num_myRanking").GetComponent<Text>().text);
        }

        [Fact]
        public void SpinningTheLuckyTurntableGivesThePrizeItLandsOn()
        {
            GameServer.Player player = LogIn();
            // The login grants one spin. The first tips text shows, and the second stays hidden
            // until the spin is used.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.luckytableInfo.turnNums == 1, 5f));
            Program.Tap("btn_lucky");
            Assert.True(AUIManager.IsDialogOpen("luckyTurntableView"));
            Assert.True(TestGame.Find("text_tips") != null && TestGame.Find("text_tips2") == null);
            Program.Tap("btn_start");
            // A spin ends in one of three ways: the reward dialog, the lucky chest, or the start
            // button taking taps again. 10 seconds leaves room for the wheel to turn.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.luckytableInfo.turnNums == 0
                && (AUIManager.IsDialogOpen("luckyReward") || AUIManager.IsDialogOpen("luckyChestView")
                || TestGame.Find("btn_start").GetComponent<Button>().interactable), 10f));
            string[] prize;
            lock (Players.sync)
            {
                // The server keeps the prize as kind, id and amount separated by commas.
                prize = player.lastTurntablePrize.Split(',');
                if (prize[1] == Events.luckyTicket)
                {
                    // the ticket opens the lucky chest instead
                    Assert.Equal(1, player.chestState);
                    return;
                }
                // A resource prize goes into the city, so the resource must equal its starting
                // amount plus the prize.
                if (prize[0] != "item")
                {
                    Assert.Equal(GameRules.startResources[prize[1]] + long.Parse(prize[2]), player.cities[0].resources[prize[1]]);
                }
            }
            if (prize[0] == "item")
            {
                // An item prize reaches the client's items. At least the amount is required, since
                // the client may already hold some.
                Assert.True(TestGame.RunUntil(() => ClientCount(prize[1]) >= long.Parse(prize[2]), 5f));
            }
            if (AUIManager.IsDialogOpen("luckyReward"))
            {
                Program.Tap("btn_receive");
                Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("luckyReward"), 5f));
            }
            // Once the spin is used, the second tips text appears.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("text_tips2") != null, 5f));
        }

        [Fact]
        public void TheTurntableSpinsOnceADay()
        {
            GameServer.Player player = LogIn();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.luckytableInfo.turnNums == 1, 5f));
            Program.Tap("btn_lucky");
            // The spin is sent directly after the screen opens. The second send, with no spin
            // left, must leave the count at 1 and the prize unchanged.
            ViewLuckyTurnTabelLogic.SendTurnStartMessage();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.luckytableInfo.turnNums == 0, 5f));
            string first;
            lock (Players.sync)
            {
                first = player.lastTurntablePrize;
            }
            ViewLuckyTurnTabelLogic.SendTurnStartMessage();
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                Assert.Equal(1, player.turntableSpins);
                // Assert.Same checks for the very same string object, so a newly drawn prize would
                // fail even if its text were equal.
                Assert.Same(first, player.lastTurntablePrize);
            }
        }

        /// <summary>
        /// The turntable's spin lands on the lucky chest's ticket (the server's spin count set so that its draw does),
        /// the chest opens, its boxes are shuffled.
        /// </summary>
        static GameServer.Player OpenLuckyChest()
        {
            GameServer.Player player = LogIn();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.luckytableInfo.turnNums == 1, 5f));
            lock (Players.sync)
            {
                // The ticket's place among the turntable prizes, whose entry reads item, ticket,
                // 1.
                int ticket = Array.IndexOf(Events.turntablePrizes, "item," + Events.luckyTicket + ",1");
                // Steps turntableSpinsEver until a Random seeded with the player's id plus that
                // count draws the ticket's place. This is the draw the summary above relies on to
                // make the spin land on the ticket.
                while (new System.Random((int)player.id + player.turntableSpinsEver).Next(Events.turntablePrizes.Length) != ticket)
                {
                    player.turntableSpinsEver++;
                }
            }
            Program.Tap("btn_lucky");
            Program.Tap("btn_start");
            // Landing on the ticket replaces the turntable screen with the chest's.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("luckyChestView") && !AUIManager.IsDialogOpen("luckyTurntableView"), 10f));
            Program.Tap("shuffleBtn");
            // the boxes take taps once the shuffle's animation is over
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.luckytableInfo.turntableState == 2
                && TestGame.Find("btn_box1").GetComponent<Button>().enabled, 5f));
            return player;
        }

        [Fact]
        public void OpeningALuckyChestBoxGivesItsItemAndItShowsInTheRecord()
        {
            GameServer.Player player = OpenLuckyChest();
            // Once shuffled, the shuffle button is gone and the give-up button shows.
            Assert.True(TestGame.Find("shuffleBtn") == null && TestGame.Find("giveUpBtn") != null);
            string[] item;
            lock (Players.sync)
            {
                // chestOrder maps box places to chestItems entries; box 5 is place 4. Each entry
                // reads count|item id.
                item = Events.chestItems[player.chestOrder[4]].Split('|');
            }
            long before = ClientCount(item[1]);
            Program.Tap("btn_box5");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count == 1
                && TestGame.Find("itemBg5") != null, 5f));
            lock (Players.sync)
            {
                // The server's list of opened boxes holds place 4 alone.
                Assert.Equal(new System.Collections.Generic.List<int> { 4 }, player.chestOpened);
            }
            // The chestMultiple entry is left out of the item check.
            if (item[1] != Events.chestMultiple)
            {
                Assert.True(TestGame.RunUntil(() => ClientCount(item[1]) == before + long.Parse(item[0]), 5f));
            }
            // After the first box, the next one costs a gem.
            Assert.Equal("The next box costs 1 gems", TestGame.Find("text_tips2").GetComponent<Text>().text);
            Program.Tap("btn_record");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("luckyChestRecordView"), 5f));
            // the record marks the first box of that item
            int first = Array.FindIndex(Events.chestItems, c => c.Split('|')[1] == item[1]);
            Assert.NotNull(TestGame.Find("tag_geted" + (first + 1)));
            Assert.Equal("Box 1", TestGame.Find("text_drawTime" + (first + 1)).GetComponent<Text>().text);
        }

        [Fact]
        public void ASecondBoxNeedsGemsAndGivingUpGoesBackToTheTurntable()
        {
            GameServer.Player player = OpenLuckyChest();
            Program.Tap("btn_box1");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count == 1, 5f));
            // A second box is tapped without paying gems, and the server's list keeps only the
            // first box.
            Program.Tap("btn_box2");
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                Assert.Single(player.chestOpened);
            }
            // Giving up goes back to the turntable and resets the server's chestState to 0.
            Program.Tap("giveUpBtn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("luckyTurntableView") && !AUIManager.IsDialogOpen("luckyChestView"), 5f));
            lock (Players.sync)
            {
                Assert.Equal(0, player.chestState);
            }
        }

        [Fact]
        public void TheVipScreenShowsTheLevelThePointsToTheNextAndEachLevelsGains()
        {
            LogIn();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.vipInfo.level == 1, 5f));
            Program.Tap("btn_vip");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("vipView"), 5f));
            // A new account shows VIP 1 with (500) on the right. VIP is not active, so there is no
            // panel_activated.
            Assert.Equal("1", TestGame.Find("text_vipnum").GetComponent<Text>().text);
            Assert.Equal("(500)", TestGame.Find("right_vipexpnum").GetComponent<Text>().text);
            Assert.Null(TestGame.Find("panel_activated"));
            // the first level card: VIP 1 against VIP 2 (a gain VIP 1 has not: 0 on the left)
            Transform grid = TestGame.Find("vipView(Clone)").transform.Find("achieve_list/Grid/0/achieve_list/grid");
            Assert.Equal("March speed", grid.Find("0/Property_info_right").GetComponent<Text>().text);
            Assert.Equal("0", grid.Find("0/Panel_left/Property_add_left").GetComponent<Text>().text);
            Assert.Equal("5%", grid.Find("0/Property_add_right").GetComponent<Text>().text);
            Assert.Equal("10%", grid.Find("1/Property_add_right").GetComponent<Text>().text);
        }

        [Fact]
        public void UsingAVipTimePropFromTheVipScreenActivatesVip()
        {
            GameServer.Player player = LogIn();
            OpenCodeInput();
            // The code VIPTRIAL gives one vip_day_1 prop. The prop is then used through the VIP
            // screen's activate button and the general use window.
            Program.TypeText("name_input VIPTRIAL");
            Program.Tap("btn_use");
            Assert.True(TestGame.RunUntil(() => ClientCount("vip_day_1") == 1, 5f));
            Program.Tap("btn_vip");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("vipView"), 5f));
            Program.Tap("activatebtn_main");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("usePropsView"), 5f));
            Assert.Equal("VIP 1 day", TestGame.Find("prop_name").GetComponent<Text>().text);
            Program.Tap("0/panel_use/btn_use");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("generaUseWindow"), 5f));
            Program.Tap("generaUseWindow(Clone)/panel_use/btn_use");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.vipInfo.state == 1 && TestGame.Find("panel_activated") != null, 5f));
            // Using the prop removes it from the client's items.
            Assert.Equal(0, ClientCount("vip_day_1"));
            lock (Players.sync)
            {
                // A one-day prop leaves more than 23 hours of VIP; the margin allows for the time
                // the test takes.
                Assert.True(player.vipUntil - Players.Now() > 23 * 3600);
            }
        }

        [Fact]
        public void WithoutAVipPropVipStaysOff()
        {
            GameServer.Player player = LogIn();
            // The prop is used without being held. The client stays inactive and the server's
            // vipUntil stays 0.
            ViewGeneraUseLogic.SendUseItemMessage("vip_day_1", 1);
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(0, ANetModulesDataAtlas.vipInfo.state);
            lock (Players.sync)
            {
                Assert.Equal(0, player.vipUntil);
            }
        }

        /// <summary>
        /// HUD activity button, the activity's cell (by its place in the list): its screen opens with the server's detail.
        /// </summary>
        static void OpenActivity(int cell, string dialog)
        {
            Program.Tap("btn_activity");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.activityInfo.activitySummaryInfoList.Count > 0, 5f));
            // Cells are picked by their place, so the tests depend on the server's order of
            // activities: 0 the stamina supply, 2 the personal race, 3 the seven days, 4 the
            // lanterns, 5 the charge total, 6 the coffee.
            Program.Tap(cell + "/btn_activity_detail_info");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen(dialog), 5f));
        }

        [Fact]
        public void ClaimingAPersonalRaceGoalGivesItsItemOnce()
        {
            GameServer.Player player = LogIn();
            long before = ClientCount("food_1000");
            long oil = ClientCount("oil_1000");
            OpenActivity(2, "activityPersonalRace");
            // the city's buildings give the points (10 a level): the first goal (20) is reached, the second (100) not
            Assert.True(TestGame.RunUntil(() => TextOf("num_mypoint") == Activities.RaceScore(player).ToString(), 5f));
            Assert.NotNull(TestGame.Find("panel_noreach"));
            Program.Tap("panel_btnget/btnget");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 1 && TestGame.Find("panel_received") != null, 5f));
            // Once claimed, the goal's claim button is gone and its received panel shows.
            Assert.Null(TestGame.Find("panel_btnget"));
            // again, and the goal not reached, straight to the server: refused
            ViewActivityCenterLogic.GetActivityReward(Activities.scoreRushId, 0);
            ViewActivityCenterLogic.GetActivityReward(Activities.scoreRushId, 1);
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(before + 1, ClientCount("food_1000"));
            Assert.Equal(oil, ClientCount("oil_1000"));
        }

        [Fact]
        public void TheSevenDayRushGivesTodaysGiftButNotTomorrows()
        {
            GameServer.Player player = LogIn();
            long before = ClientCount("food_1000");
            long oil = ClientCount("oil_1000");
            OpenActivity(3, "activity7DaysRush");
            // Day one's gift is ready to claim, while day two only shows its label.
            Assert.NotNull(TestGame.Find("panl_ready1"));
            Assert.NotNull(TestGame.Find("text_day2"));
            Program.Tap("btn_giftbag1");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("activityRushPrize"), 5f));
            Program.Tap("activityRushPrize(Clone)/btn_get");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 1 && TestGame.Find("iconselect1") != null, 5f));
            // the second day's gift is not due yet
            ViewActivityCenterLogic.GetActivityReward(Activities.rushSevenDayId, 1);
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(oil, ClientCount("oil_1000"));
            lock (Players.sync)
            {
                // rushClaimed, copied into an array, must hold day 0 alone.
                Assert.Equal(new int[] { 0 }, new System.Collections.Generic.List<int>(player.rushClaimed).ToArray());
            }
        }

        [Fact]
        public void LightingTodaysLanternGivesAPrizeAndThereIsNoSecond()
        {
            GameServer.Player player = LogIn();
            // prizes starts at minus the number of prize items held and adds them back after the
            // lantern, so it ends as the number of prize items gained: exactly 1.
            long prizes = 0;
            foreach (string id in Activities.lanternPrizes)
            {
                prizes -= ClientCount(id);
            }
            OpenActivity(4, "activityLamp");
            Assert.Equal("1", TextOf("lamp_num"));
            Program.Tap("btn_lamp");
            Assert.True(TestGame.RunUntil(() => TextOf("lamp_num") == "0" && TestGame.Find("boxBtn") != null, 5f));
            foreach (string id in Activities.lanternPrizes)
            {
                prizes += ClientCount(id);
            }
            Assert.Equal(1, prizes);
            // the box taken, no lantern is left: the screen says so, and the server refuses one sent anyway
            Program.Tap("boxBtn");
            Program.Tap("btn_lamp");
            Assert.True(TestGame.RunUntil(() => TextOf("tips_text") == "No lantern left: come back tomorrow", 5f));
            ViewActivityCenterLogic.GetActivityReward(Activities.lanternId, 0);
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                Assert.Equal(0, player.lanterns);
            }
        }

        [Fact]
        public void TheChargeTotalAndTheGroupBuyGiveNothingUnpaid()
        {
            GameServer.Player player = LogIn();
            long before = ClientCount("food_1000");
            OpenActivity(5, "activityPersonalRace");
            // Cell 5 opens the same dialog as the personal race. Its points read 0 and no claim
            // button shows.
            Assert.True(TestGame.RunUntil(() => TextOf("num_mypoint") == "0" && TestGame.Find("panel_noreach") != null, 5f));
            Assert.Null(TestGame.Find("panel_btnget"));
            // nor is the group buy's gift bought: neither can be claimed
            ViewActivityCenterLogic.GetActivityReward(Activities.cumulateId, 0);
            ViewActivityCenterLogic.GetActivityReward(Activities.groupBuyId, 0);
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(before, ClientCount("food_1000"));
        }

        [Fact]
        public void ACupOfCoffeeCostsGoldAndRunsItsBuffButNotWithTooLittleGold()
        {
            GameServer.Player player = LogIn();
            int gold;
            lock (Players.sync)
            {
                // The gold before drinking, read from the server.
                gold = player.money;
            }
            OpenActivity(6, "activityCoffee");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("CoffeeGo2") != null, 5f));
            Program.Tap("btn_DrinkCoffee");
            // the middle cup is the one before the button, its hour running (it may have ticked once by now)
            string left = null;
            // The wait stores the middle cup's time in left. Either 01:00:00 or any 00:59:5x
            // passes, allowing up to ten seconds of ticking.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.money == gold - Activities.coffeePrice
                && TestGame.Find("CoffeeGo1") != null
                && ((left = TestGame.Find("CoffeeGo1").transform.FindChild("panel/coffee_state").GetComponent<Text>().text) == "01:00:00" || left.StartsWith("00:59:5")), 5f));
            lock (Players.sync)
            {
                // The cup that was drunk is now running on the server.
                Assert.True(player.coffeeUntil.ContainsKey(Activities.coffees[1][0]));
                // Gold is set one short of the price. The requested cup, coffees[0], must not
                // start, and the gold must stay where it is.
                player.money = Activities.coffeePrice - 1;
            }
            ViewActivityCenterLogic.GetActivityReward(Activities.coffeeId, 0);
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                Assert.False(player.coffeeUntil.ContainsKey(Activities.coffees[0][0]));
                Assert.Equal(Activities.coffeePrice - 1, player.money);
            }
        }

        [Fact]
        public void AnAllianceThatTakesTheNpcCityMakesItsLeaderKingWhoNamesItsOfficials()
        {
            GameServer.Player player = LogIn();
            // an alliance founded from the HUD
            Program.Tap("btn_uni");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceJoinView"), 5f));
            Program.Tap("allianceJoinView(Clone)/btn_close");
            Program.Tap("panel_found/btn_found");
            // The clock in milliseconds makes the alliance's name and declaration text differ from
            // run to run; the declaration is K plus two letters taken from n.
            long n = DateTime.Now.Ticks / 10000;
            Program.TypeText("name_input King" + n % 100000);
            Program.TypeText("declaration_input K" + (char)('A' + n % 26) + (char)('A' + n / 26 % 26));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("yes") != null && TestGame.Find("yes (1)") != null, 5f));
            Program.Tap("btn_declaration");
            // A non-zero unionId means the alliance exists; its id is kept for the checks below.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId != 0, 5f));
            long union = ANetModulesDataAtlas.userInfo.unionId;
            // the first troop marches to the NPC city (16, as the tile's "occupy" sends it) and takes it for the alliance;
            // the city stands four tiles off it (the server's later players live far away: a long march)
            int home = player.cities[0].position;
            lock (Players.sync)
            {
                // The city is moved four tiles from the NPC city for the march and put back once
                // the city is taken.
                player.cities[0].position = GameServer.Kingdom.npcCityPosition + 4;
            }
            // The march request is written field by field as the client's socket message: message
            // 16, troop "1", from the city's position to the NPC city's.
            ANetManager.SocketGameSend(delegate(NetStream writer)
            {
                writer.WriteInt32(16);
                writer.WriteString16("1");
                writer.WriteInt32(player.cities[0].position);
                writer.WriteInt32(GameServer.Kingdom.npcCityPosition);
                writer.WriteByte(2);
                writer.WriteString16("");
                writer.WriteString16("");
            });
            // World.objects is the server's world, so the check takes the lock; 30 seconds allows
            // for the march and the capture.
            Assert.True(TestGame.RunUntil(() =>
            {
                lock (Players.sync)
                {
                    return World.objects.Exists(o => o.type == GameServer.Kingdom.TYPE_NPC_CITY && o.unionId == union);
                }
            }, 30f));
            lock (Players.sync)
            {
                player.cities[0].position = home;
            }
            // on the world map: the city's tile, its "Kingdom" module
            Program.Tap("btn_world");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
            Program.Tap("btn_search_coord");
            // The search goes to tile 93, 99, which the test expects to hold the alliance's city.
            Program.TypeText("InputField_Xnum 93");
            Program.TypeText("InputField_Ynum 99");
            Program.Tap("btn_go");
            // The tile is tapped only after the camera stops moving.
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            Program.WorldGesture("taptile", "93 99");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.currentWorldObject is WorldUnionCity
                && ((WorldUnionCity)ANetModulesDataAtlas.currentWorldObject).unionId == union, 5f));
            UIViewDataBind.DoModule("CityPost");
            // The city's king shown is this player, the leader of the alliance that took it.
            Assert.True(TestGame.RunUntil(() => TextOf("name_king") == player.name, 5f));
            // the king names a member of his alliance, but not an outsider, to a post
            GameServer.Player member;
            GameServer.Player outsider;
            lock (Players.sync)
            {
                // Two players are made on the same server. The member joins the alliance with rank
                // 5 and its unionId set; the outsider does not.
                GameServer.Account account = new GameServer.Account();
                account.uname = "member" + n;
                member = Players.NewPlayer(account, player.serverId, Players.Now());
                account = new GameServer.Account();
                account.uname = "outsider" + n;
                outsider = Players.NewPlayer(account, player.serverId, Players.Now());
                UnionMember m = new UnionMember();
                m.playerId = member.id;
                m.rank = 5;
                GameServer.Alliance.Find(union).members.Add(m);
                member.unionId = union;
            }
            // The outsider is named twice, with 2 and then 1 as the second argument, and the
            // member once with 1. Only the member's post may appear among the officials.
            global::Kingdom.Request(union, 2, outsider.id, "post_judge");
            global::Kingdom.Request(union, 1, outsider.id, "post_judge");
            global::Kingdom.Request(union, 1, member.id, "post_general");
            Assert.True(TestGame.RunUntil(() => ViewKingdomLogic.kingdom.officials.Exists(k => k.playerID == member.id && k.fixedID == "post_general"), 5f));
            Assert.False(ViewKingdomLogic.kingdom.officials.Exists(k => k.playerID == outsider.id));
            // the alliance's activities: its cities (one held: 100 points) and its race (its members' building levels)
            long metal = ClientCount("metal_1000");
            long oil = ClientCount("oil_1000");
            // Between the two rewards, two metal_1000 and one oil_1000 must arrive.
            ViewActivityCenterLogic.GetActivityReward(Activities.unionCitiesId, 0);
            ViewActivityCenterLogic.GetActivityReward(Activities.unionRaceId, 0);
            Assert.True(TestGame.RunUntil(() => ClientCount("metal_1000") == metal + 2 && ClientCount("oil_1000") == oil + 1, 5f));
            // and the city's reward for its alliance's members, once
            long food = ClientCount("food_1000");
            // Claimed twice. Three food_1000 must arrive, and the extra second of running shows
            // the second claim added none.
            ViewActivityCenterLogic.GetActivityReward(Activities.occupyAllId, 0);
            ViewActivityCenterLogic.GetActivityReward(Activities.occupyAllId, 0);
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == food + 3, 5f));
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(food + 3, ClientCount("food_1000"));
        }
    }
}
