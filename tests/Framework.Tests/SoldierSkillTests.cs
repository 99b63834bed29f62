/*
 * Drives the client through taps and frame runs to exercise the barracks' soldier skill tree, then
 * checks both the client's received data and the server's player state, which is read only inside
 * lock(Players.sync). LogIn clears the client's unlock map, registers a fresh account, waits for
 * tree 1 to arrive and returns the matching server player. OpenTree then reaches the tree,
 * OpenSoldier opens one soldier's learn dialog and Unlock taps its lock button. Each test calls
 * them in that order: LogIn, OpenTree, then the per-soldier helpers.
 */
using System;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The soldier skill tree of the barracks (its menu's btn_soldierSkill): unlocking a soldier (0x54) and resetting the
    /// points (0x55), against the server stand-in.
    /// </summary>
    public class SoldierSkillTests : IDisposable
    {
        /// <summary>
        /// Closes the client's network connection once each test ends; xUnit creates and disposes a
        /// separate instance for every test.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
        }

        static GameServer.Player LogIn()
        {
            // Clearing first means the wait below can only succeed on the tree sent for this
            // login, not on one left from an earlier test in the same process.
            ANetModulesDataAtlas.soldierUnlockInfoMapper.Clear();
            string account = TestGame.RegisterAndLogIn("soldier");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.soldierUnlockInfoMapper.ContainsKey(1), 10f));
            lock (Players.sync)
            {
                return Players.players.Find(p => p.account == account);
            }
        }

        static SoldierUnlockInfo Tree()
        {
            // Indexes tree 1 directly, so it relies on LogIn having waited for that key.
            return ANetModulesDataAtlas.soldierUnlockInfoMapper[1];
        }

        static string Text(string name)
        {
            return TestGame.Find(name).GetComponent<Text>().text;
        }

        // the barracks' menu (a new player's first tap collects its trained soldiers), then its soldier skill tree
        static void OpenTree()
        {
            // Building slots are found as children of slotLayer named by the building's database
            // id.
            string barracks = "slotLayer/" + ZaldeVexTools.GetBuildingInfo("SoldiersCamp").dataBaseId;
            Program.Tap(barracks);
            // The first tap collects the trained soldiers; the test waits for the armytrain
            // component's state to reach 0 and for ButtonBuilding.clickTime to run down before
            // tapping again to open the menu.
            Assert.True(TestGame.RunUntil(() => ((ArmyTrain)ZaldeVexTools.GetBuildingInfo("SoldiersCamp").componentDic["armytrain"]).state == 0, 5f));
            Assert.True(TestGame.RunUntil(() => ButtonBuilding.clickTime <= 0, 2f));
            Program.Tap(barracks);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("btn_soldierSkill") != null, 5f));
            Program.Tap("btn_soldierSkill");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("cell_btn") != null, 5f));
        }

        static void OpenSoldier(string id)
        {
            // Two frames run before the tap, the same pause used before tapping a cell of the
            // research tree.
            Program.RunFrames(2);
            Program.Tap(id + "/SoldierSkillTreeVertex/cell_btn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("soldierSkill_learn"), 5f));
        }

        static void Unlock(string id)
        {
            OpenSoldier(id);
            Program.Tap("btn_lock");
            // The learn dialog closing is the only thing awaited here, so callers poll for the
            // unlock's effects on client and server.
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("soldierSkill_learn"), 5f));
        }

        [Fact]
        public void UnlockingASoldierOfTheBarracksTreeSpendsAPointAndGivesItsCard()
        {
            GameServer.Player player = LogIn();
            OpenTree();
            // A new player starts with 3 points, none spent in tree 1, and only Army_1's line
            // drawn.
            Assert.Equal("3", Text("total_point"));
            Assert.Equal("0", Text("skill_point1"));
            Assert.NotNull(TestGame.Find("line_Army_1"));
            Assert.Null(TestGame.Find("line_Army_3"));

            Unlock("Army_3");

            // One unlock moves one point: total 3 to 2, skill_point1 0 to 1, and the server's
            // PointsLeft agrees at 2.
            Assert.Equal("2", Text("total_point"));
            Assert.Equal("1", Text("skill_point1"));
            Assert.NotNull(TestGame.Find("line_Army_3"));
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys.ContainsKey("Army_3"), 5f));
            lock (Players.sync)
            {
                Assert.Equal(2, SoldierSkills.PointsLeft(player, 1));
            }
            OpenSoldier("Army_3");
            // Reopening an unlocked soldier shows the unlocked panel with its lock button
            // disabled.
            Assert.NotNull(TestGame.Find("panel_unlock"));
            Assert.False(TestGame.Find("btn_lock").GetComponent<Button>().interactable);
        }

        [Fact]
        public void ResettingTheTreeWithGoldGivesThePointsBack()
        {
            GameServer.Player player = LogIn();
            OpenTree();
            Unlock("Army_3");
            Assert.Equal("100", Text("num_gold"));

            Program.Tap("btn_gold");

            // After the reset the total is back to 3; Army_3 is dropped while Army_1 stays
            // unlocked, and the 100 gold leaves 400 money on both client and server.
            Assert.True(TestGame.RunUntil(() => Text("total_point") == "3", 5f));
            Assert.Equal("0", Text("skill_point1"));
            Assert.Null(TestGame.Find("line_Army_3"));
            Assert.False(Tree().armyUnlockMapper.ContainsKey("Army_3"));
            Assert.True(Tree().armyUnlockMapper.ContainsKey("Army_1"));
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.money == 400, 5f));
            lock (Players.sync)
            {
                Assert.Equal(400, player.money);
                Assert.Equal(3, SoldierSkills.PointsLeft(player, 1));
            }
        }

        [Fact]
        public void AnUnlockIsRefusedWithoutItsPrecedingSoldierOrItsBuildingLevel()
        {
            GameServer.Player player = LogIn();
            OpenTree();
            OpenSoldier("Army_4");
            // Army_4 shows its requirement panel and no lock button, since its preceding soldier
            // is not unlocked.
            Assert.NotNull(TestGame.Find("panel_require"));
            Assert.Null(TestGame.Find("btn_lock"));

            // the unlock of Army_4 before Army_3 is answered before that of Army_3
            UIViewDataBind.DoModule("soldierSkill_unlock");
            // The dialog is closed through its instantiated object's path.
            Program.Tap("soldierSkill_learn(Clone)/btn_close");
            Unlock("Army_3");
            // Two points left shows only Army_3's unlock was spent; the earlier Army_4 request was
            // refused.
            Assert.Equal(2, Tree().leftPoints);
            Assert.False(Tree().armyUnlockMapper.ContainsKey("Army_4"));

            // now the barracks' level is short
            OpenSoldier("Army_4");
            // With Army_3 unlocked, the remaining requirement is the barracks' level.
            Assert.Equal("Barracks Lv.2", Text("text_need1"));
            UIViewDataBind.DoModule("soldierSkill_unlock");
            // The wait is expected to time out after 2 seconds; the dialog stays open after the
            // refused request.
            Assert.False(TestGame.RunUntil(() => Tree().armyUnlockMapper.ContainsKey("Army_4"), 2f));
            Assert.True(AUIManager.IsDialogOpen("soldierSkill_learn"));
            lock (Players.sync)
            {
                // The server holds exactly one unlocked soldier.
                Assert.Equal(new string[] { "Army_3" }, SoldierSkills.Unlocked(player).ToArray());
            }
        }
    }
}
