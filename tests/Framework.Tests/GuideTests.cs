using System;
using System.Collections.Generic;
using Framework;
using GameServer;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The new player's guide: after the login a dialogue, then the City Center, each with its arrow and mask, waiting for
    /// the tap it asks for; each finished step is told to the server, and a later login goes on from the first step not finished.
    /// </summary>
    public class GuideTests : IDisposable
    {
        public GuideTests()
        {
            // The guide is on for these tests only. Dispose turns it off again before it closes
            // the connection.
            TestGame.StartServer();
            TestGame.NewbieGuide(true);
        }

        public void Dispose()
        {
            TestGame.NewbieGuide(false);
            ANetManager.Close();
        }

        /// <summary>
        /// These are the finished steps that the server keeps for the logged-in player. They come
        /// from the server's own list, not the client's.
        /// </summary>
        static List<string> ServerGuides()
        {
            return Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).guides;
        }

        static string CityCenter()
        {
            return "slotLayer/" + ZaldeVexTools.GetBuildingInfo("CityCenter").dataBaseId;
        }

        static bool ArrowShown()
        {
            return TestGame.Find("guideMask") != null && TestGame.Find("arrow(Clone)") != null;
        }

        /// <summary>
        /// The game boots anew and logs in to the same account, so the guide can only go by what
        /// the server kept.
        /// </summary>
        static void LogInAgain(string account)
        {
            TestGame.Boot();
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("login"), 10f));
            Program.TypeText("input_account " + account);
            Program.TypeText("inout_passwrod secret1");
            Program.Tap("btn_login");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 20f));
        }

        [Fact]
        public void ANewPlayerIsLedStepByStepAndAFinishedGuideIsNotShownAfterTheNextLogin()
        {
            string account = TestGame.RegisterAndLogIn("guide");
            // the guide waits for the screens to settle: the registration's tip closed, only the HUD open
            Program.Tap("btn_ok");

            // the dialogue: its choice button under the arrow and mask
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("guide_dialog") && ArrowShown(), 10f));
            // a tap elsewhere works and does not move the guide on
            Program.Tap("btn_setting");
            Assert.True(AUIManager.IsDialogOpen("gameSettingView"));
            // A few frames give a wrongly sent step time to reach the server before the check that
            // none did.
            Program.RunFrames(3);
            Assert.Empty(ServerGuides());
            Program.Tap("guide_choice");
            Assert.True(TestGame.RunUntil(() => ServerGuides().Contains("1101"), 5f));
            Assert.False(AUIManager.IsDialogOpen("guide_dialog"));

            // the City Center: the camera goes to it, the arrow and mask wait for its tap
            Assert.True(TestGame.RunUntil(ArrowShown, 5f));
            Program.Tap(CityCenter());
            Assert.True(TestGame.RunUntil(() => ServerGuides().Contains("1102"), 5f));
            Assert.False(TaskGuide.Instance.IsGuideRunning());

            LogInAgain(account);
            // This runs the full 4 seconds, giving the guide time to start if it were going to.
            TestGame.RunUntil(() => false, 4f);
            Assert.False(AUIManager.IsDialogOpen("guide_dialog"));
            Assert.False(TaskGuide.Instance.IsGuideRunning());
            // The client gets its list of finished steps back from the server at login, in the
            // order they were done.
            Assert.Equal(new List<string> { "1101", "1102" }, TaskGuide.Instance.happendList);
        }

        [Fact]
        public void ALoginAfterTheFirstStepGoesOnFromTheSecond()
        {
            string account = TestGame.RegisterAndLogIn("guide");
            // the guide waits for the screens to settle: the registration's tip closed, only the HUD open
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("guide_choice") != null, 10f));
            Program.Tap("guide_choice");
            Assert.True(TestGame.RunUntil(() => ServerGuides().Contains("1101"), 5f));

            LogInAgain(account);
            Assert.True(TestGame.RunUntil(ArrowShown, 10f));
            Assert.False(AUIManager.IsDialogOpen("guide_dialog"));
            Program.Tap(CityCenter());
            Assert.True(TestGame.RunUntil(() => ServerGuides().Contains("1102"), 5f));
            // The count is 2 with both ids in it, so the first step was not recorded a second
            // time.
            Assert.Equal(2, ServerGuides().Count);
        }

        [Fact]
        public void AfterTheNewPlayersGuideAWanderingGuideLeadsToADoneTasksReward()
        {
            string account = TestGame.RegisterAndLogIn("wander");
            // The server's player is changed under its lock. Both guide steps are marked done and
            // the main task is finished, so the next login starts the wandering guide.
            lock (Players.sync)
            {
                Player player = Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
                player.guides.AddRange(new string[] { "1101", "1102" });
                // the main task (the City Center at level 2) is done
                player.cities[0].GetBuilding("CityCenter").level = 2;
            }

            LogInAgain(account);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("guide_dialog"), 5f));
            Assert.Equal(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("guide_2001").content, TestGame.Find("guide_text_talk").GetComponent<UnityEngine.UI.Text>().text);
            Program.Tap("guide_dialog(Clone)/btn_close");
            Assert.True(TestGame.RunUntil(ArrowShown, 5f));
            Program.Tap("hud_task_btn");
            Assert.True(AUIManager.IsDialogOpen("task"));
            // The arrow goes once the task screen it pointed to is open.
            Assert.True(TestGame.RunUntil(() => !ArrowShown(), 5f));
        }
    }
}
