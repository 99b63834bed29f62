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
        static int accounts;

        public void Dispose()
        {
            ANetManager.Close();
        }

        /// <summary>
        /// Registers a new account and logs in to the HUD; returns the server's player.
        /// </summary>
        static GameServer.Player LogIn()
        {
            TestGame.StartServer();
            ANetManager.Close();
            ANetModulesDataAtlas.userInfo.itemDic.Clear();
            // and what an earlier test's game learnt of its activities and online reward
            ANetModulesDataAtlas.activityInfo.activitySummaryInfoList.Clear();
            ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper.Clear();
            ANetModulesDataAtlas.dailyOnlineRewardInfo = new DailyOnlineRewardInfo();
            ANetModulesDataAtlas.signInRewardMapper.Clear();
            ASceneEventManager.Clear();
            ViewDailyOnlineLogic.onlineRewardPick = null;
            ViewDailyOnlineLogic.onlineRewardProgress = null;
            TestGame.Boot();
            Assert.True(TestGame.RunUntil(() => ViewServerLogic.ServerListInfo != null, 10f));
            accounts++;
            string account = "evt" + DateTime.Now.Ticks % 1000000 + "x" + accounts;
            Program.Tap("btn_register");
            Program.TypeText("input_account " + account);
            Program.TypeText("inout_passwrod secret1");
            Program.TypeText("input_sure secret1");
            Program.Tap("Btn_sure");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD") && ANetModulesDataAtlas.userInfo.itemDic.Count > 0, 20f));
            lock (Players.sync)
            {
                return Players.players.Find(p => p.account == account);
            }
        }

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
            Program.Tap("btn_setting");
            Assert.True(AUIManager.IsDialogOpen("gameSettingView"));
            Program.Tap("setting_code");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("codeInputView"), 5f));
        }

        [Fact]
        public void RedeemingACodeFromTheSettingsGivesItsItemsOnce()
        {
            GameServer.Player player = LogIn();
            long before = ClientCount("food_1000");
            OpenCodeInput();
            Program.TypeText("name_input WELCOME2026");
            Program.Tap("btn_use");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 2, 5f));
            lock (Players.sync)
            {
                Assert.Contains("WELCOME2026", player.redeemedCodes);
            }
            // the same code again gives nothing
            Program.Tap("btn_use");
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(before + 2, ClientCount("food_1000"));
        }

        [Fact]
        public void AnEmptyCodeCannotBeSentAndAnUnknownOneGivesNothing()
        {
            GameServer.Player player = LogIn();
            OpenCodeInput();
            Button use = TestGame.Find("btn_use").GetComponent<Button>();
            Assert.False(use.interactable);
            Program.TypeText("name_input NOSUCHCODE");
            Assert.True(use.interactable);
            Program.Tap("btn_use");
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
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
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 1
                && TestGame.Find("text_btnget_left") != null && TestGame.Find("text_btnget_left").GetComponent<Text>().text == "Claimed", 5f));
            Assert.False(TestGame.Find("btnget_left").GetComponent<Button>().interactable);
            Assert.True(TestGame.Find("btnget_right").GetComponent<Button>().interactable);
            lock (Players.sync)
            {
                Assert.Equal(2, player.vigorSupply[0]);
                Assert.Equal(1, player.vigorSupply[1]);
            }
        }

        [Fact]
        public void AClaimedSupplyOrTheUnpaidFirstChargeGivesNothing()
        {
            GameServer.Player player = LogIn();
            long after = ClientCount("food_1000") + 1;
            OpenVigorSupply();
            Program.Tap("btnget_left");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == after, 5f));
            // the same reward again, and the first charge's first tier, straight to the server: refused
            ViewActivityCenterLogic.GetActivityReward(Events.vigorSupplyId, 0);
            ViewActivityCenterLogic.GetActivityReward(Events.firstChargeId, 0);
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
            Assert.Equal("Food 1,000", TestGame.Find("reward_name").GetComponent<Text>().text);
            Program.Tap("btn_receive");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 1 && !AUIManager.IsDialogOpen("onlineReward")
                && ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId == "2", 5f));
            Assert.Equal(0, ANetModulesDataAtlas.dailyOnlineRewardInfo.isOver);
            Assert.True(TestGame.RunUntil(() => ViewDailyOnlineLogic.onlineRewardProgress != null, 5f));
            lock (Players.sync)
            {
                Assert.Equal("2", player.onlineRewardId);
            }
        }

        [Fact]
        public void TheNextOnlineRewardCannotBeClaimedBeforeItsCountdownEnds()
        {
            GameServer.Player player = LogIn();
            Assert.True(TestGame.RunUntil(() => ViewDailyOnlineLogic.onlineRewardPick != null, 5f));
            ViewDailyOnlineLogic.SendDailyOnlineRewardMessage();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId == "2", 5f));
            long oil = ClientCount("oil_1000");
            ViewDailyOnlineLogic.SendDailyOnlineRewardMessage();
            TestGame.RunUntil(() => false, 1f);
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
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.signInRewardMapper.ContainsKey(1), 5f));
            Program.Tap("btn_monthSign");
            Assert.True(AUIManager.IsDialogOpen("monthSign"));
            Program.Tap(day + "/btn_cell");
            Assert.True(AUIManager.IsDialogOpen("SignInItemDetail"));
        }

        static GameObject DetailOk()
        {
            return TestGame.Find("SignInItemDetail(Clone)").transform.Find("btn_ok").gameObject;
        }

        [Fact]
        public void SigningInForTheMonthGivesTheDaysItemAndMarksTheDay()
        {
            GameServer.Player player = LogIn();
            long before = ClientCount("food_1000");
            OpenSignInDay(0);
            Assert.Equal("Signed in this month: 0 days", TestGame.Find("sign_time").GetComponent<Text>().text);
            Program.Tap("SignInItemDetail(Clone)/btn_ok");
            Assert.True(TestGame.RunUntil(() => ClientCount("food_1000") == before + 1
                && TestGame.Find("sign_time").GetComponent<Text>().text == "Signed in this month: 1 days", 5f));
            Transform day0 = TestGame.Find("monthSign(Clone)").transform.Find("store_list/list/0/btn_cell");
            Assert.True(day0.Find("cell_signOK").gameObject.activeSelf);
            Assert.False(day0.Find("cell_select").gameObject.activeSelf);
            Assert.False(DetailOk().GetComponent<Button>().interactable);
            lock (Players.sync)
            {
                Assert.Equal(1, player.signCount);
            }
        }

        [Fact]
        public void OnlyTodaysDayCanBeSignedAndOnlyOnce()
        {
            GameServer.Player player = LogIn();
            // another day than today's: its detail cannot be claimed
            OpenSignInDay(1);
            Assert.False(DetailOk().GetComponent<Button>().interactable);
            // today's twice, straight to the server: the second is refused
            long oil = ClientCount("oil_1000");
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
            Assert.True(TestGame.RunUntil(() => TestGame.Find("eventBox(Clone)") != null, 5f));
            Assert.Equal("5K", TestGame.Find("food_num").GetComponent<Text>().text);
            Program.Tap("btn_box");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("eventBox(Clone)") == null
                && TestGame.Find("food_num").GetComponent<Text>().text == "5.5K", 5f));
            lock (Players.sync)
            {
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
            ASceneEventManager.SendGetEventsReward(ASceneEventManager.CASE_CONST, 0);
            ASceneEventManager.SendGetEventsReward(ASceneEventManager.BUBBLE_CONST, 1);
            TestGame.RunUntil(() => false, 1f);
            lock (Players.sync)
            {
                Assert.Equal(0, player.eventCases);
                Assert.Equal(5500, player.cities[0].resources["food"]);
            }
            Assert.Equal(0, ASceneEventManager.EventsMap[ASceneEventManager.CASE_CONST]);
        }
    }
}
