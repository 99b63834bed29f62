using System;
using System.Collections.Generic;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using RuinsRule = GameServer.Ruins;

namespace Framework.Tests
{
    /// <summary>
    /// The ruins of the world map (WorldDungeon): their menu by their Ruins row and the troop's state in them
    /// (GetRuinsTroopsState), a troop sent in that fights the levels of the player's copy (10240, RoleRelic) and comes
    /// home with the row's reward, the ruins view, and the reset item (13).
    /// </summary>
    public class RuinsTests : IDisposable
    {
        /// <summary>
        /// These are set by LoginNearARuin and stay null and 0 if the test fails before that point.
        /// </summary>
        GameServer.Player me;
        int home;

        public void Dispose()
        {
            // The city is moved back only if LoginNearARuin reached the server, so a test that
            // failed early is still closed without error.
            if (me != null)
            {
                lock (Players.sync)
                {
                    me.cities[0].position = home;
                }
            }
            ANetManager.Close();
        }

        // logs in and opens the world; then, on the server, the city stands three tiles below the ruin nearest it (short
        // marches); gives the ruin (x ending in 7, y 94)
        Vector2 LoginNearARuin()
        {
            TestGame.RegisterAndLogIn("ruins");
            Vector2 city = MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
            // The ruin is in the same block of ten columns as the city: a city at x 23 gives a
            // ruin at x 27, y 94.
            Vector2 ruin = new Vector2((int)city.x / 10 * 10 + 7, 94);
            Program.Tap("btn_world");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
            lock (Players.sync)
            {
                me = Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
                home = me.cities[0].position;
                // Only the server's position changes, so the marches from the city to the ruin are
                // three tiles long.
                me.cities[0].position = MapTool.Coordinate2Position(ruin + new Vector2(0, 3));
            }
            return ruin;
        }

        static WorldDungeon Dungeon(Vector2 ruin)
        {
            TileInfo tile;
            AWorldMapLogic.instance.tileInfoDic.TryGetValue(MapTool.MakeKey(ruin), out tile);
            // Returns null while the tile is not loaded, or when its object is not a WorldDungeon,
            // so it can serve as a wait condition.
            return tile != null ? tile.worldObject as WorldDungeon : null;
        }

        // a tap on the ruin (its dialog closed first); the modules its menu shows
        static List<string> TapRuin(Vector2 ruin)
        {
            // An open menu is closed first, so the wait below sees the new menu and not the old
            // one.
            if (AUIManager.IsDialogOpen("modulesDialogWorld"))
            {
                Program.Tap("modulesDialogWorld12(Clone)/btn_close");
                Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
            }
            Program.WorldGesture("taptile", (int)ruin.x + " " + (int)ruin.y);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
            // Ten frames let the menu finish setting up which of its buttons are active.
            Program.RunFrames(10);
            List<string> modules = new List<string>();
            foreach (DataBind bind in TestGame.Find("btnGroupBg").GetComponentsInChildren<DataBind>())
            {
                if (bind.isModule && bind.gameObject.activeInHierarchy)
                {
                    modules.Add(bind.moduleID);
                }
            }
            // The list is sorted, so the tests can compare it with a fixed list whatever order the
            // buttons come in.
            modules.Sort();
            return modules;
        }

        static RoleRelic MyCopy()
        {
            return ANetModulesDataAtlas.roleCopys[RuinsRule.RUINS_TYPE];
        }

        static int Passed()
        {
            // Counts the scenes in state 1, which the tests read as levels passed.
            return MyCopy().scenes.FindAll(s => s.state == 1).Count;
        }

        [Fact]
        public void ATroopSentIntoARuinFightsItsLevelsAndComesHomeWithItsReward()
        {
            Vector2 ruin = LoginNearARuin();
            int position = MapTool.Coordinate2Position(ruin);
            Assert.Empty(MyCopy().relicArmys);
            Program.Tap("btn_search_coord");
            Program.TypeText("InputField_Xnum " + (int)ruin.x);
            Program.TypeText("InputField_Ynum " + (int)ruin.y);
            Program.Tap("btn_go");
            // The ruin is checked only after the coordinate dialog is closed, the camera has
            // stopped and the ruin's tile is loaded.
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("coordinateInfo") && !AWorldMapLogic.cameraIsMoving && Dungeon(ruin) != null, 5f));
            Assert.Equal("Ancient Ruins", Dungeon(ruin).GetName());
            Assert.Equal(new List<string> { "atlas_ruins_type1" }, TapRuin(ruin));
            Assert.Equal("Explore", TestGame.Find("g1_btn0").transform.Find("Text").GetComponent<Text>().text);

            TestGame.TapModule("atlas_ruins_type1");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("TroopSelectView"), 5f));
            Program.Tap("0/troops/btn_click");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("enemyInfo"), 5f));
            Program.Tap("Btn1");
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.Marching, 5f));
            // on its way: searching
            Assert.Equal(new List<string> { "atlas_ruins" }, TapRuin(ruin));
            // inside: battling; a second troop is refused
            Assert.True(TestGame.RunUntil(() => MyCopy().relicArmys.ContainsKey(position) && Dungeon(ruin).GetRuinsTroop() != null, 10f));
            Assert.Equal(TroopState.InBattle, TestGame.Troop(1).State);
            Assert.Equal(new List<string> { "atlas_dekaron", "atlas_ruins_type1" }, TapRuin(ruin));
            TestGame.TapModule("atlas_ruins_type1");
            // A second troop sent while the first is inside gets a confirmation dialog instead of
            // the troop selection.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("secondConfirmation_normal"), 5f));
            Assert.False(AUIManager.IsDialogOpen("TroopSelectView"));
            Program.Tap("secondConfirmation_normal(Clone)/btn_ok");
            // the ruins view: the troop inside, the levels passed so far
            TapRuin(ruin);
            TestGame.TapModule("atlas_dekaron");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("ruinsView"), 5f));
            // The ruins view shows the troop inside with a force of 50.
            Assert.Equal("50", TestGame.Find("force_num_1").GetComponent<Text>().text);
            Assert.StartsWith("Levels passed: ", TestGame.Find("level_member").GetComponent<Text>().text);
            Program.Tap("ruinsView(Clone)/btn_close");

            // home with all ten levels passed and the row's reward
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.Free, 25f));
            GameItem item;
            // The reset item arriving is taken as the sign that the reward has reached the client.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(RuinsRule.RESET_ITEM, out item), 5f));
            Assert.Empty(MyCopy().relicArmys);
            Assert.Equal(RuinsRule.LEVELS, Passed());
            // A copy state of isGetReward 2 goes with a reward that was given. In the other test,
            // 0 goes with none.
            Assert.Equal(2, MyCopy().isGetReward);
            // Once the troop is home, the menu offers only the explore module again.
            Assert.Equal(new List<string> { "atlas_ruins_type1" }, TapRuin(ruin));
        }

        [Fact]
        public void ATroopPassesOnlyTheLevelsItOutnumbersAndASecondTroopOfMineTurnsHome()
        {
            Vector2 ruin = LoginNearARuin();
            int position = MapTool.Coordinate2Position(ruin);
            int start;
            lock (Players.sync)
            {
                // The start is the moved city's position, which the raw request below marches
                // from.
                start = me.cities[0].position;
                // twelve soldiers: levels 1 and 2 (5 and 10 guards); troop 2 holds ten of the second kind
                me.cards[0].count = 12;
                CardState second = me.cards.Find(c => c.id == "Army_2");
                second.count = 10;
                second.troopId = 2;
                second.troopSlotId = 1;
                // Troop 2 is set up on the server alone, with its first slot holding the ten
                // Army_2 soldiers.
                me.troops[1].armyIds[0] = "Army_2";
            }
            AWorldMapLogic.instance.RequestVisibleBuilding((int)ruin.x, (int)ruin.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => Dungeon(ruin) != null, 5f));
            ANetModulesDataAtlas.currentWorldObject = Dungeon(ruin);
            // The first troop is sent directly through the expedition logic rather than through
            // the menu.
            ViewExpeditionDetailLogic.selectTroop = TestGame.Troop(1);
            ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other);
            ViewConfirmExpeditionLogic.Expedition();
            Assert.True(TestGame.RunUntil(() => MyCopy().relicArmys.ContainsKey(position), 10f));

            // A raw request is written field by field for troop "2": from the city to the ruin's
            // position, with the Expedition_Other type and two empty strings.
            ANetManager.SocketGameSend(delegate(NetStream writer)
            {
                writer.WriteInt32(16);
                writer.WriteString16("2");
                writer.WriteInt32(start);
                writer.WriteInt32(position);
                writer.WriteByte((byte)ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other);
                writer.WriteString16("");
                writer.WriteString16("");
            });
            // The second troop turns home, and the copy keeps troop 1 as the one inside.
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(2).State == TroopState.GoBack, 10f));
            Assert.Equal(1, MyCopy().relicArmys[position].troopId);

            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.Free, 25f));
            // Twelve soldiers pass only the two levels with 5 and 10 guards, so no reward is given
            // and no reset item comes.
            Assert.Equal(2, Passed());
            Assert.Equal(0, MyCopy().isGetReward);
            GameItem item;
            Assert.False(ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(RuinsRule.RESET_ITEM, out item));
        }

        // the reset item used on the ruin type (as ViewRuinsMapLogic.RuinsReset sends it); the item's count on the server
        long Reset(long target)
        {
            ViewGeneraUseLogic.SendUseItemMessage(RuinsRule.RESET_ITEM, 1, 0, target);
            // A fixed twenty frames is the only wait, because a refused use may bring no reply to
            // wait for.
            Program.RunFrames(20);
            lock (Players.sync)
            {
                ItemState item = Items.Find(me, RuinsRule.RESET_ITEM);
                // Returns 0 when the server holds no entry for the item.
                return item != null ? item.count : 0;
            }
        }

        [Fact]
        public void TheResetItemSetsTheLevelsToBeFoughtAgainWhileResetsAreLeft()
        {
            LoginNearARuin();
            RuinsRule.Copy copy;
            lock (Players.sync)
            {
                Items.Give(me, RuinsRule.RESET_ITEM, 2);
                // The server's copy is looked up under the lock and changed later through the same
                // object.
                copy = RuinsRule.CopyOf(me);
            }
            // no level passed: nothing to reset
            Assert.Equal(2, Reset(RuinsRule.RUINS_TYPE));
            lock (Players.sync)
            {
                // Four passed levels and a reward state of 2 give the next reset something to
                // clear.
                copy.passed = 4;
                copy.rewardState = 2;
            }
            // not the ruin type
            Assert.Equal(2, Reset(RuinsRule.RUINS_TYPE + 1));
            // The use on the ruin type succeeds and spends one item.
            Assert.Equal(1, Reset(RuinsRule.RUINS_TYPE));
            // The client's copy is reset as well: no levels passed and reward state 0.
            Assert.True(TestGame.RunUntil(() => Passed() == 0 && MyCopy().isGetReward == 0, 5f));
            Assert.Equal(RuinsRule.ITEM_RESETS - 1, MyCopy().currentItemResetNum);
            // The reset is counted against the item resets, and no free reset is left.
            Assert.Equal(0, MyCopy().currentFreeResetNum);
            // no resets left
            lock (Players.sync)
            {
                // With itemResets at 0, the next use is refused and the count stays at 1.
                copy.passed = 4;
                copy.itemResets = 0;
            }
            Assert.Equal(1, Reset(RuinsRule.RUINS_TYPE));
        }
    }
}
