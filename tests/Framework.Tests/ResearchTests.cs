using System;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// Research in the tech center: the tech tree (HUD btn_research), a tech's detail, research, cancel, the gold
    /// speed-up and a tech at its top level, against the server stand-in.
    /// </summary>
    public class ResearchTests : IDisposable
    {
        /// <summary>
        /// xUnit calls Dispose after every test, closing the connection so the next test's login
        /// starts anew.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
        }

        static void LoginNewAccount()
        {
            TestGame.RegisterAndLogIn("research");
        }

        /// <summary>
        /// The lookup runs under Players.sync, and the player returned is then read outside the
        /// lock.
        /// </summary>
        static GameServer.Player ServerPlayer()
        {
            lock (Players.sync)
            {
                return Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
            }
        }

        static long Resource(string key)
        {
            return ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic[key];
        }

        static int ResearchState()
        {
            // The global:: prefix is needed because the GameServer namespace also holds a Research
            // type. The tests treat state 1 as a research under way and 0 as none.
            return ((global::Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).state;
        }

        // the tech tree from the HUD, then the detail of one tech
        static void OpenTech(string techID)
        {
            // The tree is tapped open only when it is not already showing, so OpenTech can be
            // called again while the tree stays open.
            if (!AUIManager.IsDialogOpen("researchTechView"))
            {
                Program.Tap("btn_research");
                Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("researchTechView"), 5f));
            }
            // the tree's cells come at its Start, their texts a frame later
            Assert.True(TestGame.RunUntil(() => TestGame.Find("cell_btn") != null, 5f));
            Program.RunFrames(2);
            Program.Tap(techID + "/TechTreeVertex/cell_btn");
            // A tech below its top level opens researchTechLevelUp, and one at its top opens
            // researchMaxLevel, so the wait accepts either.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("researchTechLevelUp") || AUIManager.IsDialogOpen("researchMaxLevel"), 5f));
        }

        [Fact]
        public void AResearchStartsFromTheTechTreeAndTheGoldSpeedUpEndsIt()
        {
            LoginNewAccount();
            OpenTech("tech_food_1");
            Assert.Equal("0/2", TestGame.Find("tech_level").GetComponent<Text>().text);
            // with no buff, its own time and that time's gold
            Assert.Equal("00:01:00", TestGame.Find("time_study").GetComponent<Text>().text);
            // The gold figure is checked against the server's own TimeGold for the 60 seconds
            // shown.
            Assert.Equal(GameServer.Research.TimeGold(60).ToString(), TestGame.Find("price_study_imme").GetComponent<Text>().text);

            Program.Tap("btn_study");
            Assert.True(TestGame.RunUntil(() => ResearchState() == 1, 5f));
            // Food falls from 5000 to 4000, so starting tech_food_1 costs 1000 food.
            Assert.Equal(4000, Resource("food"));
            Assert.True(TestGame.Find("tech_food_1").transform.Find("TechTreeVertex/cell_studying").gameObject.activeSelf);

            OpenTech("tech_food_1");
            Program.Tap("btn_accelerate");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("researchAccelerate"), 5f));
            // The price is read before paying, so the money checks below can subtract it.
            int price = int.Parse(TestGame.Find("researchAccelerate(Clone)").transform.Find("price_accelerate").GetComponent<Text>().text);
            Assert.True(price > 0);
            Program.Tap("btn_goldaccelerate");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.techDic.ContainsKey("tech_food_1"), 5f));
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("researchAccelerate"), 5f));
            Assert.Equal(1, ANetModulesDataAtlas.techDic["tech_food_1"]);
            Assert.Equal(0, ResearchState());
            // Both sides must agree: with 500 at the start, a price of 30 leaves 470 on the client
            // and on the server.
            Assert.Equal(500 - price, ANetModulesDataAtlas.userInfo.money);
            Assert.Equal(500 - price, ServerPlayer().money);
            Assert.Equal("1/2", TestGame.Find("tech_food_1").transform.Find("TechTreeVertex/cell_level").GetComponent<Text>().text);
        }

        static BuildingInfo TechCenter()
        {
            return ZaldeVexTools.GetBuildingInfo("TechCenter");
        }

        [Fact]
        public void AResearchDuringTheTechCentersUpgradeLeavesTheUpgradeToItsFreeSpeedUp()
        {
            LoginNewAccount();
            ANetModulesDataAtlas.currentBuilding = TechCenter();
            // The upgrade of the tech center is started directly, and serverState 2 then marks it
            // as under way.
            ViewLevelUpLogic.SendLevelUpMessage(0);
            Assert.True(TestGame.RunUntil(() => TechCenter().serverState == 2, 5f));
            OpenTech("tech_food_1");
            Program.Tap("btn_study");
            Assert.True(TestGame.RunUntil(() => ResearchState() == 1, 5f));
            // The research and the upgrade now run side by side, each with its own timer on the
            // building.
            Assert.Contains(TechCenter().TimerArray, t => t.type == "LEVEL");

            // the upgrade's free speed-up while the research goes on
            Assert.True(TestGame.RunUntil(() => ButtonBuilding.clickTime <= 0, 2f));
            // A tap on the upgrading building takes the free speed-up. The research timer must
            // still be present after the level reaches 2.
            Program.Tap("slotLayer/" + TechCenter().dataBaseId);
            Assert.True(TestGame.RunUntil(() => TechCenter().level == 2, 5f));
            Assert.Contains(TechCenter().TimerArray, t => t.type == GameRules.researchQueueType);
        }

        [Fact]
        public void CancellingAResearchGivesItsCostBack()
        {
            LoginNewAccount();
            OpenTech("tech_food_1");
            Program.Tap("btn_study");
            Assert.True(TestGame.RunUntil(() => ResearchState() == 1, 5f));
            Assert.Equal(4000, Resource("food"));

            OpenTech("tech_food_1");
            Program.Tap("btn_cancel");

            Assert.True(TestGame.RunUntil(() => ResearchState() == 0, 5f));
            // The full 1000 food comes back, and neither the client nor the server keeps an entry
            // for the tech.
            Assert.Equal(5000, Resource("food"));
            Assert.False(ANetModulesDataAtlas.techDic.ContainsKey("tech_food_1"));
            Assert.False(ServerPlayer().techs.ContainsKey("tech_food_1"));
        }

        [Fact]
        public void ATechAtItsTopLevelOpensTheTopLevelView()
        {
            LoginNewAccount();
            OpenTech("tech_food_1");
            // Two immediate studies take tech_food_1 from 0 to its top level of 2, and each waits
            // for the client to see its result.
            Program.Tap("btn_study_imme");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.techDic.ContainsKey("tech_food_1"), 5f));
            OpenTech("tech_food_1");
            Program.Tap("btn_study_imme");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.techDic["tech_food_1"] == 2, 5f));

            OpenTech("tech_food_1");

            // The third OpenTech must now land on researchMaxLevel rather than on the level-up
            // view.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("researchMaxLevel"), 5f));
            Assert.Equal("2/2", TestGame.Find("researchMaxLevel(Clone)").transform.Find("tech_level").GetComponent<Text>().text);
            Assert.Equal(2, ServerPlayer().techs["tech_food_1"]);
        }

        [Fact]
        public void ATechWhoseNeededTechIsTooLowCannotBeResearched()
        {
            LoginNewAccount();
            OpenTech("tech_oil_1");

            // tech_oil_1 needs tech_food_1 at level 1: its buttons are grey, and the server refuses it too
            Assert.False(TestGame.Find("btn_study").GetComponent<Button>().enabled);
            // The request is sent directly, past the grey button, so the server's own check is
            // what gets tested.
            ViewResearchTechLevelUpLogic.Research(0);
            // A condition that is never true turns RunUntil into a plain one-second wait for any
            // reply.
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(0, ResearchState());
            Assert.Equal(5000, Resource("oil"));
        }

        [Fact]
        public void TooFewResourcesLeaveTheTechAndTheCityAsTheyWere()
        {
            LoginNewAccount();
            OpenTech("tech_food_1");
            // The study of tech_food_1 meets tech_oil_1's need, so here only the metal can stop
            // the research.
            Program.Tap("btn_study_imme");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.techDic.ContainsKey("tech_food_1"), 5f));

            // tech_oil_1 costs 3000 metal; the city has 2000
            OpenTech("tech_oil_1");
            // The button is enabled, which shows that the refusal comes from the resources and not
            // from the needed tech.
            Assert.True(TestGame.Find("btn_study").GetComponent<Button>().enabled);
            Program.Tap("btn_study");
            TestGame.RunUntil(() => false, 1f);

            Assert.Equal(0, ResearchState());
            // Metal stays at 2000 and no tech entry appears on either side.
            Assert.Equal(2000, Resource("metal"));
            Assert.False(ANetModulesDataAtlas.techDic.ContainsKey("tech_oil_1"));
            Assert.False(ServerPlayer().techs.ContainsKey("tech_oil_1"));
        }
    }
}
