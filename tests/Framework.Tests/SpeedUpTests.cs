/*
 * Exercises prop and buff use through the UI: speeding up a command center upgrade or a food
 * research, and starting the city buff, then checks item stacks on client and server. Count finds
 * the server item's database id and reads the client's stack under that key, while ServerCount
 * reads the server's stack; both take Players.sync. StartCityCenterUpgrade registers, waits for
 * the city map and for 5 of prop 261, then starts the level-up and waits for serverState 1. Some
 * tests send use-item requests directly with ViewGeneraUseLogic.SendUseItemMessage and rely on
 * replies coming back in send order, so waiting on the last, accepted request's effect shows the
 * earlier refusals have been answered.
 */
using System;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// Speed-up props (the speed-up dialog, ViewAccelerateWithPropsLogic): on a building's upgrade from its function
    /// list, on a research from the research speed-up view; the city buffs (ViewCityBuff*) and their buff props;
    /// against the server stand-in.
    /// </summary>
    public class SpeedUpTests : IDisposable
    {
        public void Dispose()
        {
            ANetManager.Close();
        }

        static CityInfo City()
        {
            return ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        }

        static BuildingInfo CityCenter()
        {
            // Returns the first building of the current city whose buildingID is CityCenter, or
            // null if there is none.
            foreach (BuildingInfo info in City().buildingDataDic.Values)
            {
                if (info.buildingID == "CityCenter")
                {
                    return info;
                }
            }
            return null;
        }

        // the client's stack of the item that the server holds for this player (the client keeps earlier games' stacks too)
        static long Count(string itemId)
        {
            long dataBaseId;
            lock (Players.sync)
            {
                dataBaseId = Items.Find(Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId), itemId).dataBaseId;
            }
            GameItem item;
            // A missing client stack reads as 0, so waits on Count keep polling until the stack
            // arrives.
            return ANetModulesDataAtlas.userInfo.itemDic.TryGetValue(dataBaseId, out item) ? item.count : 0;
        }

        static long ServerCount(string itemId)
        {
            lock (Players.sync)
            {
                ItemState item = Items.Find(Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId), itemId);
                // A missing server stack counts as 0.
                return item == null ? 0 : item.count;
            }
        }

        // the command center's function list, then one of its buttons
        static void TapCityCenterModule(string button)
        {
            Program.Tap("slotLayer/" + CityCenter().dataBaseId);
            // Waits for both the dialog and the named button, so the tap finds its target.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialog") && TestGame.Find(button) != null, 5f));
            Program.Tap(button);
        }

        static void StartCityCenterUpgrade()
        {
            TestGame.RegisterAndLogIn("speedup");
            Assert.True(TestGame.RunUntil(() => CityMapManager.instance != null, 20f));
            // On failure the message carries the last count seen.
            Assert.True(TestGame.RunUntil(() => Count("261") == 5, 5f), "items " + Count("261"));
            TapCityCenterModule("btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Program.Tap("btn_training");
            Assert.True(TestGame.RunUntil(() => CityCenter().serverState == 1, 5f));
        }

        [Fact]
        public void TwoSpeedUpPropsEndAnUpgradeOfTenMinutes()
        {
            StartCityCenterUpgrade();
            TapCityCenterModule("btn_accProps");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("AcceWithPropsDialog") && TestGame.Find("btn_selected") != null, 5f));
            // The 0 prefix selects the first prop row.
            Program.Tap("0/btn_selected");
            Assert.Equal("5", TestGame.Find("num").GetComponent<Text>().text);
            Program.TypeText("training_num 2");
            // Typing 2 into training_num shows 00:10:00 of speed-up, matching the ten-minute
            // upgrade the two props end.
            Assert.Equal("00:10:00", TestGame.Find("accelerationTime").GetComponent<Text>().text);

            Program.Tap("btn_use");
            // The upgrade ends at level 2 with serverState back to 0, and 5 held minus 2 used
            // leaves 3 on both sides.
            Assert.True(TestGame.RunUntil(() => CityCenter().level == 2, 5f));
            Assert.Equal(0, CityCenter().serverState);
            Assert.Equal(3, Count("261"));
            Assert.Equal(3, ServerCount("261"));
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("AcceWithPropsDialog"), 5f));
        }

        [Fact]
        public void AResearchPropEndsAResearchFromTheResearchSpeedUpView()
        {
            TestGame.RegisterAndLogIn("speedup");
            Program.Tap("btn_research");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("cell_btn") != null, 5f));
            Program.RunFrames(2);
            Program.Tap("tech_food_1/TechTreeVertex/cell_btn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("researchTechLevelUp"), 5f));
            Program.Tap("btn_study");
            // A timer on the current building shows the research has started.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.currentBuilding.timersSize > 0, 5f));
            Program.Tap("tech_food_1/TechTreeVertex/cell_btn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("researchTechLevelUp"), 5f));
            Program.Tap("btn_accelerate");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("researchAccelerate"), 5f));

            Program.Tap("btn_toolsaccelerate");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("AcceWithPropsDialog") && TestGame.Find("btn_selected") != null, 5f));
            Program.Tap("0/btn_selected");
            // The quantity starts at 1.
            Assert.Equal("1", TestGame.Find("training_num").GetComponent<InputField>().text);
            Program.Tap("btn_use");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.techDic.ContainsKey("tech_food_1"), 5f));
            Assert.Equal(1, ANetModulesDataAtlas.techDic["tech_food_1"]);
            // One research prop is used, taking 267 from 3 to 2.
            Assert.True(TestGame.RunUntil(() => Count("267") == 2, 5f));
            Assert.Equal(2, ServerCount("267"));
        }

        [Fact]
        public void APropThatDoesNotFitTheTimerOrIsNotHeldIsRefused()
        {
            StartCityCenterUpgrade();
            long building = CityCenter().dataBaseId;
            // a research prop on an upgrade, and more build props than are held: both refused, nothing spent
            ViewGeneraUseLogic.SendUseItemMessage("267", 1, 0, building);
            ViewGeneraUseLogic.SendUseItemMessage("261", 6, 0, building);
            // then one that fits: it is answered after them
            ViewGeneraUseLogic.SendUseItemMessage("261", 1, 0, building);
            // Only the one-prop request is spent: 261 goes 5 to 4 while 267 stays at 3.
            Assert.True(TestGame.RunUntil(() => Count("261") == 4, 5f));
            Assert.Equal(3, Count("267"));
            Assert.Equal(3, ServerCount("267"));
            // One prop does not end the upgrade, so the level stays 1; the timer's serverState
            // reads 2.
            Assert.Equal(1, CityCenter().level);
            Assert.Equal(2, CityCenter().serverState);
        }

        // a buff time just started: 10 minutes or a few seconds less
        static bool AboutTenMinutes(string text)
        {
            // Accepts any time from 00:10:00 down to 00:09:50.
            return text.EndsWith("00:10:00") || text.Contains("00:09:5");
        }

        // the city buffs from the command center's function list, then the props of the first buff
        static void OpenBuffProps()
        {
            TapCityCenterModule("btn_cityBuff");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("CityBuffView") && TestGame.Find("buff_btn") != null, 5f));
            // The first buff listed is the harvest buff.
            Assert.Equal("Bumper harvest", TestGame.Find("buff_name").GetComponent<Text>().text);
            Program.Tap("0/buff_btn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("CityBuffPropView") && TestGame.Find("buffProp_num") != null, 5f));
        }

        [Fact]
        public void ABuffPropPutsTheCityBuffIntoEffectAndTheBuffListShowsItsTime()
        {
            TestGame.RegisterAndLogIn("speedup");
            Assert.True(TestGame.RunUntil(() => CityMapManager.instance != null, 20f));
            lock (Players.sync)
            {
                // Gives the server player heroSkill_city_2 at level 1 directly, so the buff prop
                // is accepted.
                Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).roleSkills["heroSkill_city_2"] = 1;
            }
            OpenBuffProps();
            // One buff prop is held.
            Assert.Equal("1", TestGame.Find("buffProp_num").GetComponent<Text>().text);

            Program.Tap("btn_use");
            // the buff list shows the buff's time (the push of the hero's skills sets its timer)
            Assert.True(TestGame.RunUntil(() => ServerCount("buff_harvest") == 0 && TestGame.Find("panel_slider") != null
                && AboutTenMinutes(TestGame.Find("panel_slider").transform.Find("buff_time").GetComponent<Text>().text), 5f));
            // The buff view's time panel shows the same time.
            Assert.True(AboutTenMinutes(TestGame.Find("panel_time").transform.Find("buff_time").GetComponent<Text>().text));
        }

        [Fact]
        public void ABuffPropOfASkillTheHeroHasNotLearnedIsRefused()
        {
            TestGame.RegisterAndLogIn("speedup");
            Assert.True(TestGame.RunUntil(() => CityMapManager.instance != null, 20f));
            OpenBuffProps();
            // Food is read before the taps to measure the 1000 the food prop adds.
            long food = City().resouceDic["food"];
            Program.Tap("btn_use");
            // a food prop, answered after the refused use
            ViewGeneraUseLogic.SendUseItemMessage("food_1000", 1, 0, -1);
            // The food rise shows the requests have been answered; the buff prop stays at 1 on
            // server and client, and no skill timer was set.
            Assert.True(TestGame.RunUntil(() => City().resouceDic["food"] == food + 1000, 5f));
            Assert.Equal(1, ServerCount("buff_harvest"));
            Assert.Equal("1", TestGame.Find("buffProp_num").GetComponent<Text>().text);
            lock (Players.sync)
            {
                Assert.False(Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).roleSkillTimers.ContainsKey("heroSkill_city_2"));
            }
        }
    }
}
