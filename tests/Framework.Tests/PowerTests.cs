using System;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The power console (ViewPowerConsoleLogic, request 167) opened from the reactor, against the server stand-in.
    /// </summary>
    public class PowerTests : IDisposable
    {
        /// <summary>
        /// xUnit calls Dispose after every test, so each test's connection is closed before the
        /// next test registers and logs in.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
        }

        static CityInfo City()
        {
            return ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        }

        static int FreePower()
        {
            // Returns allPower minus the city's freePower field. After LoginWithTechCenterAt10 the
            // tests expect 10 here, and still 10 after a refused load.
            return City().allPower - City().freePower;
        }

        // a new player whose tech center the server has raised to level 10 (it draws 90 of the city's 100 power)
        static BuildingInfo LoginWithTechCenterAt10()
        {
            TestGame.RegisterAndLogIn("power");
            Assert.True(TestGame.RunUntil(() => CityMapManager.instance != null, 20f));
            lock (Players.sync)
            {
                GameServer.Player me = Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
                me.cities[0].GetBuilding("TechCenter").level = 10;
                // PushCity sends the changed city to this player's online connection, and the wait
                // below sees it reach the client.
                GameServer.Research.PushCity(Chat.online.Find(o => o.player == me), me, me.cities[0], Players.Now());
            }
            Assert.True(TestGame.RunUntil(() => FreePower() == 10, 5f));
            return ZaldeVexTools.GetBuildingInfo("TechCenter");
        }

        static string Text(string name)
        {
            return TestGame.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void TheReactorsConsoleListsThePowerDrawAndTakesANewLoad()
        {
            BuildingInfo techCenter = LoginWithTechCenterAt10();
            // The reactor's slot is tapped only after ButtonBuilding.clickTime has run down to
            // zero or below.
            Assert.True(TestGame.RunUntil(() => ButtonBuilding.clickTime <= 0, 2f));
            Program.Tap("slotLayer/" + ZaldeVexTools.GetBuildingInfo("NuclearReactor").dataBaseId);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialog"), 5f));
            Program.Tap("btn_powerConsole");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("powerpercentage") != null, 5f));
            Assert.Equal("10", Text("powernum_free"));
            Assert.Equal("Tech Center", Text("activityname"));
            Assert.Equal("90", Text("icon21_num"));
            // With the tech center at its full load the slider stands at 3.
            Assert.Equal(3, TestGame.Find("powerpercentage").GetComponent<Slider>().value);

            // half the load: 45 of its 90 free
            Program.TypeText("0/Panel_2/powerpercentage 1");
            // Slider value 1 sets the load to 50. The 90 drawn falls to 45, so the free figure
            // goes from 10 to 55 and the tech center's line shows -45.
            Assert.True(TestGame.RunUntil(() => Text("powernum_free") == "55", 5f));
            Assert.Equal(50, ANetModulesDataAtlas.electricSysInfo.buildingPowerMapper[techCenter.dataBaseId].powerLoad);
            Assert.Contains("-45", Text("icon21_num"));
        }

        [Fact]
        public void NoLoadIsTakenOverTheFreePowerNorForABuildingThatDrawsNone()
        {
            BuildingInfo techCenter = LoginWithTechCenterAt10();
            BuildingPowerInfo info = ANetModulesDataAtlas.electricSysInfo.buildingPowerMapper[techCenter.dataBaseId];
            // 125 % would draw 22 more than the 10 free (the city comes back unchanged)
            CityInfo before = City();
            ViewPowerConsoleLogic.PowerSysRegulate(new ExtraBuildingPowerInfo(true, info), 125);
            // The wait is for a City() object other than the one held in before, so the reply is
            // seen even when none of its values changed.
            Assert.True(TestGame.RunUntil(() => City() != before, 5f));
            Assert.Equal(100, ANetModulesDataAtlas.electricSysInfo.buildingPowerMapper[techCenter.dataBaseId].powerLoad);
            Assert.Equal(10, FreePower());

            // the city center draws no power
            BuildingPowerInfo center = new BuildingPowerInfo("CityCenter");
            center.dataBaseId = ZaldeVexTools.GetBuildingInfo("CityCenter").dataBaseId;
            before = City();
            // The city center is not in buildingPowerMapper, so its BuildingPowerInfo is built by
            // hand with the server's dataBaseId.
            ViewPowerConsoleLogic.PowerSysRegulate(new ExtraBuildingPowerInfo(true, center), 50);
            Assert.True(TestGame.RunUntil(() => City() != before, 5f));
            lock (Players.sync)
            {
                // The check is made on the server's building under the lock, because the client
                // keeps no power entry for the city center.
                Assert.Equal(100, Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).cities[0].GetBuilding("CityCenter").powerLoad);
            }
        }
    }
}
