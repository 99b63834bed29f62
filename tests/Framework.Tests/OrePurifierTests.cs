/*
 * Each test builds the ore purifier for a new player with gold, opens its view, then checks the
 * building's gem component, the client's ore count and gold, and the shown panels after each tap.
 * Dispose puts back the static ore production time and closes the connection, so the next test
 * starts from its defaults with no open socket.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The ore purifier (ViewOrePurifierLogic): built, its ore made and collected (18), its slots unlocked (19) and
    /// emptied (20), its ore finished with gold (9), against the server stand-in.
    /// </summary>
    public class OrePurifierTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and calls Dispose after it, so the value
        /// captured here restores any change a test makes.
        /// </summary>
        readonly long oreSeconds = OrePurifier.oreSeconds;

        public void Dispose()
        {
            OrePurifier.oreSeconds = oreSeconds;
            ANetManager.Close();
        }

        static Gem Purifier()
        {
            // Throws if the building is not built or has no "gem" component.
            return (Gem)ZaldeVexTools.GetBuildingInfo("OrePurifier").componentDic["gem"];
        }

        static long Ores()
        {
            // SingleOrDefault gives 0 when there is no ore and throws if more than one item has
            // the ore's id.
            GameItem ore = ANetModulesDataAtlas.userInfo.itemDic.Values.SingleOrDefault((item) => item.id == OrePurifier.ore);
            return ore == null ? 0 : ore.count;
        }

        static bool Active(string name)
        {
            // A panel counts as shown when TestGame.Find returns it.
            return TestGame.Find(name) != null;
        }

        // a new player builds the purifier with gold on slot 3, then opens it from its function list
        static void BuildAndOpen()
        {
            TestGame.RegisterAndLogIn("ore");
            Assert.True(TestGame.RunUntil(() => CityMapManager.instance != null, 20f));
            Program.Tap("03_3");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("buildView"), 5f));
            Program.Tap("list/2/btn_buildCell");
            // The fast build spends gold, so the building reaches level 1 without waiting out a
            // build timer.
            Program.Tap("btn_buildFast");
            Assert.True(TestGame.RunUntil(() => ZaldeVexTools.GetBuildingInfo("OrePurifier") != null && ZaldeVexTools.GetBuildingInfo("OrePurifier").level == 1, 5f));
            Program.Tap("buildView(Clone)/btn_close");
            // The building tap below is made only once ButtonBuilding.clickTime has run down to
            // zero.
            Assert.True(TestGame.RunUntil(() => ButtonBuilding.clickTime <= 0, 2f));
            // The building's slot object is named by its dataBaseId.
            Program.Tap("slotLayer/" + ZaldeVexTools.GetBuildingInfo("OrePurifier").dataBaseId);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialog"), 5f));
            Program.Tap("btn_orePurifier");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("OrePurifierView"), 5f));
        }

        [Fact]
        public void TheBuiltPurifierMakesAnOreThatATapOfTheBuildingCollects()
        {
            // A 3-second production time lets an ore finish within the waits below.
            OrePurifier.oreSeconds = 3;
            BuildAndOpen();
            Assert.Equal("Purified ore", TestGame.Find("iconName").GetComponent<Text>().text);
            Assert.True(Active("panel_busy"));
            // The timer must fall below ten seconds, shown as "00:00:0".
            Assert.True(TestGame.RunUntil(() => TestGame.Find("btn_production_time").GetComponent<Text>().text.StartsWith("00:00:0"), 3f));
            // An entry in productedList marks a finished ore that has not been collected.
            Assert.True(TestGame.RunUntil(() => Purifier().productedList.Count > 0, 6f));

            Program.Tap("OrePurifierView(Clone)/btn_close");
            Assert.True(TestGame.RunUntil(() => ButtonBuilding.clickTime <= 0, 2f));
            Program.Tap("slotLayer/" + ZaldeVexTools.GetBuildingInfo("OrePurifier").dataBaseId);
            // Tapping the building with a finished ore collects it into the backpack.
            Assert.True(TestGame.RunUntil(() => Ores() == 1, 5f));
        }

        [Fact]
        public void ASlotIsUnlockedForItsGoldAndTheOreInItRemoved()
        {
            BuildAndOpen();
            int gold = ANetModulesDataAtlas.userInfo.money;
            Program.Tap("btn_unlock1");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("secondConfirmation"), 5f));
            Assert.Equal("50", TestGame.Find("prize_accelerate").GetComponent<Text>().text);
            Program.Tap("btn_accelerate");
            Assert.True(TestGame.RunUntil(() => Active("panel_wait1"), 5f));
            // Unlocking the first slot costs exactly the 50 gold shown.
            Assert.Equal(gold - 50, ANetModulesDataAtlas.userInfo.money);
            // Only the first slot is unlocked; the second stays locked.
            Assert.True(Active("panel_locked2"));

            Program.Tap("btn_delete1");
            Assert.True(TestGame.RunUntil(() => Active("panel_free1"), 5f));
            // Deleting the ore from the first slot frees it and empties productingList.
            Assert.Empty(Purifier().productingList);
        }

        [Fact]
        public void TheOreUnderWayIsFinishedWithGoldAndGoesToTheBackpack()
        {
            BuildAndOpen();
            int gold = ANetModulesDataAtlas.userInfo.money;
            Program.Tap("btn_production_accelerate");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("secondConfirmation"), 5f));
            Program.Tap("btn_accelerate");
            Assert.True(TestGame.RunUntil(() => Ores() == 1, 5f));
            // The gold spent must be more than zero and no more than the price of 60 seconds.
            Assert.True(gold - ANetModulesDataAtlas.userInfo.money <= CityRequests.TimeGold(60));
            Assert.True(ANetModulesDataAtlas.userInfo.money < gold);
            // the next ore is under way
            Assert.Equal(1, Purifier().state);
            Assert.Empty(Purifier().productedList);
        }

        [Fact]
        public void NoSlotIsUnlockedWithoutItsGold()
        {
            BuildAndOpen();
            lock (Players.sync)
            {
                // 40 gold is less than the 50 the unlock costs.
                Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).money = 40;
            }
            CityInfo before = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
            Program.Tap("btn_unlock1");
            Program.Tap("btn_accelerate");
            // A new city object means the server's reply has arrived.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId] != before, 5f));
            Assert.Equal(40, ANetModulesDataAtlas.userInfo.money);
            // The refused unlock leaves no open slots and the first slot still locked.
            Assert.Equal(0, Purifier().maxcount);
            Assert.True(Active("panel_locked1"));
        }
    }
}
