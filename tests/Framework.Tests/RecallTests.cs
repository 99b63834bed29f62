using System;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// A troop that gathers on a field stays there (the field's tile lists it, the HUD shows it with its back button) and
    /// is recalled from the HUD or from the field's menu (41): it comes home with what it gathered so far.
    /// </summary>
    public class RecallTests : IDisposable
    {
        /// <summary>
        /// Runs after every test, failed ones too: the socket is closed first, then the field's
        /// tile is handed back.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
            // the field is the map's again for the next tests whose city lies near it
            TestGame.FreeField(field.linkedTile.tilePos);
        }

        /// <summary>
        /// The client's troop 1, the one GatherNearMe sends out; the tests read its state from
        /// here.
        /// </summary>
        static TroopGroup Troop()
        {
            return Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[1];
        }

        /// <summary>
        /// Static: GatherNearMe sets it, and OpenMenu and Dispose read it.
        /// </summary>
        static WorldBaseObject field;

        // the world opened, troop 1 sent from the menu of the map's field nearest my city, gathering there
        static void GatherNearMe()
        {
            TestGame.RegisterAndLogIn("recall");
            Program.Tap("btn_world");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
            Vector2 city = MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
            // The field lies in the city's own block of ten, at offset (5, 3). A city at (123, 47)
            // gives the field (125, 43).
            Vector2 tile = new Vector2((int)city.x / 10 * 10 + 5, (int)city.y / 10 * 10 + 3);
            // Freed before the march, so nothing an earlier test left on the field is in the way.
            TestGame.FreeField(tile);
            long key = MapTool.MakeKey(tile);
            // Asks for that one tile so its entry reaches tileInfoDic; the wait below needs it.
            AWorldMapLogic.instance.RequestVisibleBuilding((int)tile.x, (int)tile.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.tileInfoDic.ContainsKey(key), 5f));
            field = AWorldMapLogic.instance.tileInfoDic[key].worldObject;
            OpenMenu();
            Program.Tap(ModuleButton("atlas_occupybattle"));
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("TroopSelectView"), 5f));
            Program.Tap("0/troops/btn_click");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("enemyInfo"), 5f));
            Program.Tap("Btn1");
            // Both halves must hold: the troop's own state, and the field listing a troop of mine.
            // The march uses up part of the twelve seconds.
            Assert.True(TestGame.RunUntil(() => Troop().State == TroopState.Collect && field.ExistMyTroops, 12f));
        }

        /// <summary>
        /// The menu is built for currentWorldObject, so the field is set there, with an empty tile
        /// detail, instead of being tapped.
        /// </summary>
        static void OpenMenu()
        {
            ANetModulesDataAtlas.currentWorldObject = field;
            ANetModulesDataAtlas.currentTileDetailInfo = new TileDetailInfo();
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialogWorld12", null, null);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
        }

        // the menu's button of that module, or null
        static string ModuleButton(string moduleId)
        {
            // Hidden buttons are skipped, so a module the menu hides reads as absent (null).
            foreach (DataBind bind in TestGame.Find("modulesDialogWorld12(Clone)").GetComponentsInChildren<DataBind>())
            {
                if (bind.isModule && bind.moduleID == moduleId && bind.gameObject.activeInHierarchy)
                {
                    return bind.gameObject.name;
                }
            }
            return null;
        }

        static string HUDText(string path)
        {
            // Null when the HUD has no node at that path, as for a second march row.
            Transform t = TestGame.Find("HUD(Clone)").transform.Find(path);
            return t != null ? t.GetComponent<Text>().text : null;
        }

        // the newest resource report's amount, once one more than before has come
        static int Gathered(int reportsBefore)
        {
            // Waits for a new resource report (type 8) on the client, then reads the server's copy
            // of it.
            Assert.True(TestGame.RunUntil(() => AChatManager.ReportInfo.chatMsgs.FindAll(c => c.reportType == 8).Count > reportsBefore, 15f));
            // The server's chat list is read under Players.sync, like the rest of the server state
            // here.
            lock (Players.sync)
            {
                Chat.Message report = Chat.messages.FindLast(m => m.ownerId == ANetModulesDataAtlas.userInfo.joyId && m.reportType == 8);
                // Takes the number after "collect": up to the next comma. "\"collect\":" is ten
                // characters long, hence the 10. A report holding "collect":37, gives 37.
                string text = report.text.Substring(report.text.IndexOf("\"collect\":") + 10);
                return int.Parse(text.Substring(0, text.IndexOf(',')));
            }
        }

        [Fact]
        public void AGatheringTroopStaysOnItsFieldAndComesHomeFromTheHUDsBackButton()
        {
            GatherNearMe();
            Assert.Equal("Gathering", HUDText("march_list/0/event_name_1"));
            Assert.True(TestGame.RunUntil(() => HUDText("march_list/0/event_time_1").StartsWith("00:00:"), 3f));
            Assert.Null(HUDText("march_list/1/event_name_1"));
            // Counted before the recall, so Gathered waits for the report this recall brings.
            int reports = AChatManager.ReportInfo.chatMsgs.FindAll(c => c.reportType == 8).Count;
            // Only lets two seconds pass; the two-second lower bound below counts on them.
            TestGame.RunUntil(() => false, 2f);

            Program.Tap("march_list/0/btn_back_1");
            Assert.True(TestGame.RunUntil(() => Troop().State == TroopState.GoBack, 5f));
            Assert.True(TestGame.RunUntil(() => HUDText("march_list/0/event_name_1") == "Returning", 5f));
            // the time of the short way home, not what was left of the gathering
            Program.RunFrames(2);
            Assert.StartsWith("00:00:0", HUDText("march_list/0/event_time_1"));
            // what it gathered in its seconds there, short of a full load
            int gathered = Gathered(reports);
            // At least two seconds' worth, and less than the troop can carry.
            Assert.True(gathered >= 2 * Gathering.perSecond && gathered < Troop().ArmyCount * Reports.loadPerSoldier, "gathered " + gathered);
            Assert.True(TestGame.RunUntil(() => Troop().State == TroopState.Free, 5f));
        }

        [Fact]
        public void TheFieldsMenuRecallsItsTroopAndOffersThatOnlyWhileItStays()
        {
            GatherNearMe();
            int reports = AChatManager.ReportInfo.chatMsgs.FindAll(c => c.reportType == 8).Count;
            OpenMenu();
            Program.Tap(ModuleButton("atlas_return"));
            Assert.False(AUIManager.IsDialogOpen("modulesDialogWorld"));
            // The troop turns home and the field stops listing it.
            Assert.True(TestGame.RunUntil(() => Troop().State == TroopState.GoBack && !field.ExistMyTroops, 5f));
            Assert.True(Gathered(reports) < Troop().ArmyCount * Reports.loadPerSoldier);

            // the field stays mine, but with no troop of mine on it there is nothing to recall
            OpenMenu();
            Assert.Equal(WorldBaseObject.WorldObjectBelong.mine, field.GetBelong());
            Assert.Null(ModuleButton("atlas_return"));
        }

        [Fact]
        public void BackToLoginTheNextAccountsHUDShowsNoneOfTheLastOnesTroops()
        {
            GatherNearMe();
            Global.instance.GoBackLogin();
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("login"), 5f));
            Program.Tap("btn_register");
            // A fresh account name each run, from the last six digits of the tick count.
            Program.TypeText("input_account back" + DateTime.Now.Ticks % 1000000);
            Program.TypeText("inout_passwrod secret1");
            Program.TypeText("input_sure secret1");
            Program.Tap("Btn_sure");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 20f));
            // Two frames for the HUD to build its march list.
            Program.RunFrames(2);
            Assert.Null(HUDText("march_list/0/event_name_1"));
        }
    }
}
