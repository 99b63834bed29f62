using System;
using System.Collections.Generic;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The world screens: a march sent from a tile's menu through the troop list and the march detail (16), moving along
    /// its line, arriving and coming home, and called back (41); the labels over the map's objects.
    /// </summary>
    public class WorldViewsTests : IDisposable
    {
        public void Dispose()
        {
            ANetManager.Close();
        }

        static Vector2 MyCityTile()
        {
            return MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
        }

        static void OpenWorld()
        {
            TestGame.RegisterAndLogIn("wview");
            Program.Tap("btn_world");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
        }

        // a tap on open land: the tile's menu opens as WorldGestureEvent opens it (the tile's detail, 227, stands in empty)
        static void OpenLandMenu(Vector2 tile)
        {
            ANetModulesDataAtlas.currentWorldObject = new WorldEmptyLand(tile);
            ANetModulesDataAtlas.currentTileDetailInfo = new TileDetailInfo();
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialogWorld12", null, null);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
        }

        // from the land's menu: occupy, the first troop of the list, then the march detail's button
        static void SendFirstTroop(Vector2 tile)
        {
            OpenLandMenu(tile);
            TestGame.TapModule("atlas_occupybattle");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("TroopSelectView"), 5f));
            Program.Tap("0/troops/btn_click");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("enemyInfo"), 5f));
            Assert.Equal(1, ViewExpeditionDetailLogic.selectTroop.TroopId);
            Assert.Equal(TileInfo.ToCoordinateText(tile), TestGame.Find("target_right").GetComponent<Text>().text);
            Program.Tap("Btn1");
            Assert.True(TestGame.RunUntil(() => MyMarch(tile) != null, 5f));
        }

        // my march to that tile (the march lists are the game's statics: a former test's player may have left one)
        static WorldExpeditionTroop MyMarch(Vector2 tile)
        {
            return WorldExpeditionTroop.myExpeditionTroopList.Find(m => m.targetPosition == MapTool.Coordinate2Position(tile) && m.Contains(ANetModulesDataAtlas.userInfo.joyId));
        }

        [Fact]
        public void AMarchGoesFromTheLandMenuAlongItsLineArrivesAndComesHome()
        {
            OpenWorld();
            Vector2 city = MyCityTile();
            Vector2 tile = new Vector2(city.x + 6, city.y);
            SendFirstTroop(tile);

            WorldExpeditionTroop march = MyMarch(tile);
            Assert.Equal(MapTool.Coordinate2Position(tile), march.targetPosition);
            Assert.False(AUIManager.IsDialogOpen("enemyInfo"));
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.Marching, 5f));
            // its line is on the map and the troop moves along it
            Assert.True(TestGame.RunUntil(() => WorldExpeditionLine.GetPathWithKey(march.troopDataBaseId) != null, 5f));
            WorldExpeditionLine line = WorldExpeditionLine.GetPathWithKey(march.troopDataBaseId);
            // the HUD's list of troops out shows it with its time left
            Transform cell = TestGame.Find("HUD(Clone)").transform.Find("march_list/0");
            Assert.Equal(string.Format("Marching to {0},{1}", (int)tile.x, (int)tile.y), cell.Find("event_name_1").GetComponent<Text>().text);
            Assert.True(TestGame.RunUntil(() => cell.Find("event_time_1").GetComponent<Text>().text != "", 3f));
            TestGame.RunUntil(() => line.Progress > 0.2f || TestGame.Troop(1).State != TroopState.Marching, 5f);
            Assert.True(line.Progress > 0.2f);
            // it arrives and turns home
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.GoBack, 8f));
            Assert.Equal(MapTool.Coordinate2Position(city), WorldExpeditionTroop.myExpeditionTroopList[0].targetPosition);
            // the HUD counts the way back down too
            Assert.True(TestGame.RunUntil(() => TestGame.Find("HUD(Clone)").transform.Find("march_list/0/event_time_1").GetComponent<Text>().text != "", 3f));
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.Free && WorldExpeditionTroop.myExpeditionTroopList.Count == 0, 8f));
            Assert.Null(WorldExpeditionLine.GetPathWithKey(march.troopDataBaseId));
            Assert.Null(TestGame.Find("HUD(Clone)").transform.Find("march_list/0"));
        }

        [Fact]
        public void AMarchCalledBackFromItsMenuTurnsHomeFromWhereItIs()
        {
            OpenWorld();
            Vector2 city = MyCityTile();
            Vector2 tile = new Vector2(city.x + 22, city.y);
            SendFirstTroop(tile);
            long id = MyMarch(tile).troopDataBaseId;
            Assert.True(TestGame.RunUntil(() => WorldExpeditionLine.GetPathWithKey(id) != null && WorldExpeditionLine.GetPathWithKey(id).Progress > 0.1f, 6f));

            // the march's menu (a tap on its line) and its recall button
            ANetModulesDataAtlas.currentWorldObject = WorldExpeditionLine.GetPathWithKey(id);
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialogWorld12", null, null);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
            TestGame.TapModule("atlas_troopsrecall");
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.GoBack, 5f));
            Program.Tap("modulesDialogWorld12(Clone)/btn_close");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
            WorldExpeditionTroop back = WorldExpeditionTroop.myExpeditionTroopList[0];
            Assert.Equal(MapTool.Coordinate2Position(city), back.targetPosition);
            Vector2 from = MapTool.Position2Coordinate(back.startPosition);
            Assert.True(from.x > city.x && from.x < tile.x);
            // home again long before the way out would have ended
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.Free, 12f));
        }

        [Fact]
        public void ATroopWithoutSoldiersOrAlreadyOutIsNotSent()
        {
            OpenWorld();
            Vector2 city = MyCityTile();
            OpenLandMenu(new Vector2(city.x + 3, city.y));
            TestGame.TapModule("atlas_occupybattle");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("TroopSelectView"), 5f));
            // troop 2 has no soldiers: the list says so and the detail does not open
            Program.Tap("1/troops/btn_click");
            Program.RunFrames(10);
            Assert.False(AUIManager.IsDialogOpen("enemyInfo"));
            Program.Tap("TroopSelectView(Clone)/btn_close");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("TroopSelectView"), 5f));
            // the server refuses a troop that is not free
            SendFirstTroop(new Vector2(city.x + 3, city.y));
            ANetManager.SocketGameSend(delegate(NetStream writer)
            {
                writer.WriteInt32(16);
                writer.WriteString16("1");
                writer.WriteInt32(MapTool.Coordinate2Position(city));
                writer.WriteInt32(MapTool.Coordinate2Position(new Vector2(city.x, city.y + 3)));
                writer.WriteByte(2);
                writer.WriteString16("");
                writer.WriteString16("");
            });
            Program.RunFrames(30);
            Assert.Single(WorldExpeditionTroop.myExpeditionTroopList);
            Assert.Null(MyMarch(new Vector2(city.x, city.y + 3)));
        }

        [Fact]
        public void ACoordinateIsAddedToTheFavouritesListedAndRemoved()
        {
            OpenWorld();
            Vector2 city = MyCityTile();
            Vector2 tile = new Vector2(city.x + 4, city.y + 1);
            int position = MapTool.Coordinate2Position(tile);
            OpenLandMenu(tile);
            Program.Tap("Panel_1_btn_add_city");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("CoordinateAddFavoritesView"), 5f));
            // the name starts as the tile's; cleared, it is refused
            Program.TypeText("InputField_name Rebel camp");
            Program.TypeText("InputField_name ");
            Program.Tap("btn_confirm");
            Program.RunFrames(20);
            Assert.True(AUIManager.IsDialogOpen("CoordinateAddFavoritesView"));
            Assert.False(FavoriteCoordinate.favoriteCoordinateDic.ContainsKey(position));

            Program.TypeText("InputField_name Rebel camp");
            Program.Tap("btn_enemy");
            Program.Tap("btn_confirm");
            Assert.True(TestGame.RunUntil(() => FavoriteCoordinate.favoriteCoordinateDic.ContainsKey(position), 5f));
            Assert.Equal("Rebel camp", FavoriteCoordinate.favoriteCoordinateDic[position].name);
            Assert.Equal(CoordinateType.ENEMY, FavoriteCoordinate.favoriteCoordinateDic[position].type);

            // the list from the HUD, its enemy tab holds it
            Program.Tap("btn_favorite_coords");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("CoordinateListView"), 5f));
            Program.Tap("tab_enemy");
            Program.RunFrames(10);
            Transform list = TestGame.Find("CoordinateListView(Clone)").transform;
            Assert.Equal("Rebel camp", list.Find("list_enemy/Grid/0/name").GetComponent<Text>().text);
            // edit, tick it, delete
            Program.Tap("Button_edit");
            Program.RunFrames(10);
            Program.Tap("list_enemy/Grid/0/Panel_toggle/cell_toggle");
            Program.Tap("Btn_delect");
            Assert.True(TestGame.RunUntil(() => !FavoriteCoordinate.favoriteCoordinateDic.ContainsKey(position), 5f));
            // the tab never shown is not filled before its adapter is enabled (that fill threw, left unfinished)
            Assert.False(ViewMyFavoriteCoordinatesLogic.Instance.listViewFriend.fillDataRuning);
            Program.Tap("CoordinateListView(Clone)/btn_close");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("CoordinateListView"), 5f));
        }

        [Fact]
        public void ASearchedCoordinateMovesTheCameraThere()
        {
            OpenWorld();
            Program.Tap("btn_search_coord");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("coordinateInfo"), 5f));
            // a number past the map's width is not taken
            Program.TypeText("InputField_Xnum 700");
            Assert.Equal("70", TestGame.Find("InputField_Xnum").GetComponent<InputField>().text);
            Program.TypeText("InputField_Xnum 250");
            Program.TypeText("InputField_Ynum 310");
            Program.Tap("btn_go");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("coordinateInfo"), 5f));
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving && TestGame.Find("coordinate_text") != null, 5f));
            Assert.Equal("X:250 Y:310", TestGame.Find("coordinate_text").GetComponent<Text>().text);
            Vector2 center = MapTool.World2Tile((Vector2)AWorldMapLogic.instance.GetCameraCenterPos());
            Assert.True(Vector2.Distance(center, new Vector2(250, 310)) < 3f);
        }

        [Fact]
        public void AMarchThatReachesAResourceFieldTakesIt()
        {
            OpenWorld();
            Vector2 city = MyCityTile();
            // the map has a field on every tile whose x ends in 5 and y in 3
            Vector2 tile = new Vector2((int)city.x / 10 * 10 + 5, (int)city.y / 10 * 10 + 3);
            TestGame.FreeField(tile);
            long key = MapTool.MakeKey(tile);
            AWorldMapLogic.instance.RequestVisibleBuilding((int)tile.x, (int)tile.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.tileInfoDic.ContainsKey(key), 5f));
            WorldBaseObject field = AWorldMapLogic.instance.tileInfoDic[key].worldObject;
            Assert.Equal(WorldBaseObject.WorldObjectBelong.natural, field.GetBelong());

            // its menu (a tap on the field) offers to occupy it
            ANetModulesDataAtlas.currentWorldObject = field;
            ANetModulesDataAtlas.currentTileDetailInfo = new TileDetailInfo();
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialogWorld12", null, null);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
            TestGame.TapModule("atlas_occupybattle");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("TroopSelectView"), 5f));
            Program.Tap("0/troops/btn_click");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("enemyInfo"), 5f));
            Program.Tap("Btn1");
            // on arrival it is mine (the map around it, loaded again, says so), and the troop stays there gathering
            Assert.True(TestGame.RunUntil(() => TestGame.Troop(1).State == TroopState.Collect, 12f));
            AWorldMapLogic.instance.RequestVisibleBuilding((int)tile.x, (int)tile.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.myTileInfoDic.ContainsKey(key), 5f));
            Assert.Equal(WorldBaseObject.WorldObjectBelong.mine, AWorldMapLogic.instance.tileInfoDic[key].worldObject.GetBelong());
        }

        // the countdown of the label over the object on that tile
        static Text LabelTimer(long key)
        {
            foreach (ViewOccupationLabelLogic label in WorldBufferCell.uiLabelRoot.GetComponentsInChildren<ViewOccupationLabelLogic>())
            {
                if (label.linkedWorldObject == AWorldMapLogic.instance.tileInfoDic[key].worldObject)
                {
                    return label.transform.Find("state_type/new_timer").GetComponent<Text>();
                }
            }
            return null;
        }

        [Fact]
        public void AFieldOfMineBeingGivenUpShowsItsCountdownOnItsLabel()
        {
            OpenWorld();
            int level;
            Vector2 tile = FieldNearMe(out level);
            long key = MapTool.MakeKey(tile);
            // the field is mine (as a march takes it); held quietly, it has no label
            lock (Players.sync)
            {
                World.Hold(MapTool.Coordinate2Position(tile), World.TYPE_RESOURCE, ANetModulesDataAtlas.userInfo.joyId, 0,
                    World.ResourceFieldAt((int)tile.x, (int)tile.y, out level), level);
            }
            AWorldMapLogic.instance.RequestVisibleBuilding((int)tile.x, (int)tile.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.myTileInfoDic.ContainsKey(key), 5f));
            WorldBaseObject field = AWorldMapLogic.instance.tileInfoDic[key].worldObject;
            Assert.False(field.NeedLoadUI());

            // its menu's "give up"; brought onto the screen, the label over it counts down the minute
            ANetModulesDataAtlas.currentWorldObject = field;
            UIViewDataBind.DoModule("atlas_giveup");
            Vector3 screen = Camera.main.WorldToScreenPoint(MapTool.Tile2World(tile));
            Program.WorldGesture("drag", (int)(Screen.width / 2f - screen.x) + " " + (int)(Screen.height / 2f - screen.y));
            Text timer = null;
            Assert.True(TestGame.RunUntil(() => (timer = LabelTimer(key)) != null && timer.text.StartsWith("Giving up 00:00:5"), 5f));
            Assert.True(timer.gameObject.activeInHierarchy);
            // the giving up ends now: the field is the map's again for the next tests whose city lies near it
            TestGame.FreeField(tile);
        }

        // the map's field nearest my city (x ending in 5, y in 3), its level
        static Vector2 FieldNearMe(out int level)
        {
            Vector2 city = MyCityTile();
            Vector2 tile = new Vector2((int)city.x / 10 * 10 + 5, (int)city.y / 10 * 10 + 3);
            World.ResourceFieldAt((int)tile.x, (int)tile.y, out level);
            return tile;
        }

        // the menu of the object on that tile (a tap on it), as in the map's tests
        static void OpenObjectMenu(Vector2 tile)
        {
            long key = MapTool.MakeKey(tile);
            AWorldMapLogic.instance.RequestVisibleBuilding((int)tile.x, (int)tile.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.tileInfoDic.ContainsKey(key), 5f));
            ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.tileInfoDic[key].worldObject;
            ANetModulesDataAtlas.currentTileDetailInfo = new TileDetailInfo();
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialogWorld12", null, null);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
        }

        static long Food()
        {
            return ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic["food"];
        }

        // the scout reports in the mail (a former test's player may have left some)
        static int ScoutReports()
        {
            return AChatManager.ReportInfo.chatMsgs.FindAll(c => c.reportType == 4).Count;
        }

        // the mail's scout reports, the newest one whose text names one of the words, opened: its list's texts (name=text)
        static List<string> ReadScoutReport(string names)
        {
            Program.Tap("btn_mail");
            Program.Tap("btn_scoutReport");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("mailListView"), 5f));
            Transform content = TestGame.Find("mailListView(Clone)").transform.Find("panel_list/content");
            string cell = null;
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                Transform grid = content.GetChild(i).Find("cell_scroll/grid");
                string text = grid.Find("mail_content").GetComponent<Text>().text;
                if (grid.Find("mail_Title").GetComponent<Text>().text == "Scouting succeeded" && names.Contains(text.Replace("You scouted ", "")))
                {
                    cell = content.GetChild(i).name;
                }
            }
            Assert.NotNull(cell);
            Program.Tap("mailListView(Clone)/panel_list/content/" + cell + "/cell_scroll/grid/panel_InvestigationReportMail/btn_info3");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("InvestigationReportView"), 5f));
            List<string> texts = new List<string>();
            foreach (Text text in TestGame.Find("InvestigationReportView(Clone)").transform.Find("report_list/list").GetComponentsInChildren<Text>())
            {
                texts.Add(text.name + "=" + text.text);
            }
            return texts;
        }

        [Fact]
        public void AFieldIsScoutedByADroneAndItsReportIsReadInTheMail()
        {
            OpenWorld();
            int level;
            Vector2 tile = FieldNearMe(out level);
            OpenObjectMenu(tile);
            TestGame.TapModule("atlas_scout");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("InvestigationView"), 5f));
            Assert.Equal(level + "Food", TestGame.Find("prize_InvestigationCost").GetComponent<Text>().text);
            long food = Food();
            int reports = ScoutReports();
            Program.Tap("btn_Investigation");
            Assert.False(AUIManager.IsDialogOpen("InvestigationView"));
            // the food goes at once, the report comes when the drone is there
            Assert.True(TestGame.RunUntil(() => Food() == food - level, 5f));
            Assert.True(TestGame.RunUntil(() => ScoutReports() == reports + 1, 10f));

            List<string> texts = ReadScoutReport("Farm Mine Oil well Alloy mine");
            string reserve = (World.FIELD_RESERVE_PER_LEVEL * level).ToString("#,##0");
            Assert.Contains("name_def=Resources", texts);
            Assert.Contains("name_def=Troops", texts);
            Assert.Contains("num_def=about 0", texts);
            string kind = World.ResourceFieldAt((int)tile.x, (int)tile.y, out level).Split('_')[0];
            int column = Array.IndexOf(new string[] { "food", "oil", "metal", "alloy" }, kind) + 1;
            Assert.Contains("own_num_" + column + "=" + reserve, texts);
        }

        [Fact]
        public void WithoutTheFoodNoDroneGoesAndTheServerScoutsOnlyFields()
        {
            OpenWorld();
            int level;
            Vector2 tile = FieldNearMe(out level);
            // the city's food gone (as the server tells it)
            lock (Players.sync)
            {
                GameServer.Player me = Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
                me.cities[0].resources["food"] = 0;
                GameServer.Research.PushCity(GameServer.Chat.online.Find(o => o.player == me), me, me.cities[0], Players.Now());
            }
            Assert.True(TestGame.RunUntil(() => Food() == 0, 5f));
            OpenObjectMenu(tile);
            TestGame.TapModule("atlas_scout");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("InvestigationView"), 5f));
            Assert.False(TestGame.Find("btn_Investigation").GetComponent<Button>().interactable);
            Program.Tap("InvestigationView(Clone)/btn_close");
            // asked anyway, or for a tile that is no field, the server sends no drone
            Vector2 land = MyCityTile() + new Vector2(0, -2);
            int reports = ScoutReports();
            foreach (Vector2 target in new Vector2[] { tile, land })
            {
                ANetManager.SocketGameSend(delegate(NetStream writer)
                {
                    writer.WriteInt32(16);
                    writer.WriteString16("0");
                    writer.WriteInt32(MapTool.Coordinate2Position(MyCityTile()));
                    writer.WriteInt32(MapTool.Coordinate2Position(target));
                    writer.WriteByte((byte)ViewConfirmExpeditionLogic.ExpeditionType.Expedition_SpyOn);
                    writer.WriteString16("");
                    writer.WriteString16("");
                });
            }
            Assert.False(TestGame.RunUntil(() => ScoutReports() > reports, 4f));
        }

        [Fact]
        public void AnotherPlayersCityIsScoutedAndThatPlayerLearnsWho()
        {
            TestGame.RegisterAndLogIn("wvaim");
            long aimId = ANetModulesDataAtlas.userInfo.joyId;
            OpenWorld();
            GameServer.Player aim;
            lock (Players.sync)
            {
                aim = Players.FindPlayer(aimId);
            }
            OpenObjectMenu(MapTool.Position2Coordinate(aim.cities[0].position));
            TestGame.TapModule("atlas_scout");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("InvestigationView"), 5f));
            int reports = ScoutReports();
            Program.Tap("btn_Investigation");
            Assert.True(TestGame.RunUntil(() => ScoutReports() == reports + 1, 10f));

            List<string> texts = ReadScoutReport(aim.name);
            Assert.Contains("name_def=City durability", texts);
            Assert.Contains("num_def=" + World.CITY_DURABILITY + "/" + World.CITY_DURABILITY, texts);
            Assert.Contains("own_num_1=" + aim.cities[0].resources["food"].ToString("#,##0"), texts);
            Assert.Contains("name_def=Soldiers", texts);
            // the scouted player's mail says who it was
            lock (Players.sync)
            {
                Assert.Contains(Chat.messages, m => m.ownerId == aimId && m.reportType == 4 && m.text.Contains("\"spyType\":4")
                    && m.text.Contains(ANetModulesDataAtlas.userInfo.joyId.ToString()));
            }
        }
        // a connection for a player that the server makes itself: what the server sends it goes nowhere
        static Session Offline(GameServer.Player p)
        {
            System.Net.Sockets.TcpListener sink = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            sink.Start();
            Session s = new Session(new System.Net.Sockets.TcpClient("127.0.0.1", ((System.Net.IPEndPoint)sink.LocalEndpoint).Port));
            s.player = p;
            return s;
        }

        [Fact]
        public void TheRadarListsAnotherPlayersMarchAtMyCityAndTheHUDWarns()
        {
            // my city's tile is known once the map has shown it
            OpenWorld();
            Program.Tap("btn_city");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInCity, 10f));
            Program.Tap("04_4");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("buildView"), 5f));
            Program.Tap("list/3/btn_buildCell");
            Program.Tap("btn_buildFast");
            BuildingInfo radar = null;
            Assert.True(TestGame.RunUntil(() => (radar = ZaldeVexTools.GetBuildingInfo("Radar")) != null && radar.level == 1, 5f));
            Program.Tap("buildView(Clone)/btn_close");

            // another player's troop marches at my city, from far away
            GameServer.Player foe;
            Session foeSession;
            lock (Players.sync)
            {
                Account account = new Account();
                account.uname = "wvfoe" + DateTime.Now.Ticks % 100000;
                foe = Players.NewPlayer(account, Players.servers[0].serverId, Players.Now());
                foe.cities[0].position = MapTool.Coordinate2Position(MyCityTile() + new Vector2(60, 0));
                Troops.Ensure(foe);
                foeSession = Offline(foe);
                Marches.Launch(foeSession, foe, foe.troops[0], MapTool.Coordinate2Position(MyCityTile()));
            }
            Assert.True(TestGame.RunUntil(() => TestGame.Find("panel_warning") != null, 5f));

            // the radar's menu button lists it, and its detail shows the troops; a radar without the march time (function 3)
            // keeps the time hidden while the march's timer runs
            List<string> functions = ADataAtlasManager.GetDataWithTypeById<Radar>("Radar1").marchfunction;
            functions.Remove("3");
            Program.Tap("slotLayer/" + radar.dataBaseId);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("btn_radar") != null, 5f));
            Program.Tap("btn_radar");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("radar_view") && TestGame.Find("player_name") != null, 5f));
            Assert.Equal(foe.name, TestGame.Find("player_name").GetComponent<Text>().text);
            Assert.Equal("X:" + (MyCityTile().x + 60) + ",Y:" + MyCityTile().y, TestGame.Find("Coordinate").GetComponent<Text>().text);
            Program.Tap("btn_moreInfo");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("radarInfo_view"), 5f));
            Assert.Equal("50", TestGame.Find("troops_nmb").GetComponent<Text>().text);
            Assert.Equal(foe.name, TestGame.Find("enemy_name").GetComponent<Text>().text);
            TestGame.RunUntil(() => false, 0.5f);
            foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
            {
                if (go.name == "detect_info" && go.activeInHierarchy)
                {
                    Assert.Equal("??:??:??", go.GetComponent<Text>().text);
                }
            }
            functions.Add("3");

            // called back (41), the march leaves the radar and the warning goes
            NetLibrary.src.ProtocolStream retreat = new NetLibrary.src.ProtocolStream();
            retreat.WriteInt32(0);
            retreat.WriteInt64(Marches.marches[foe.id][0].id);
            Marches.OnRetreat(foeSession, new NetLibrary.src.ProtocolStream(retreat.ToArray()));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("panel_warning") == null, 5f));
            Assert.Empty(WorldExpeditionTroop.attackMeExpeditionTroopList);
        }
    }
}
