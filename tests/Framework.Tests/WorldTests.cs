/*
 * Drives the game client through its world map end to end. Each test logs in a new account and
 * opens the world through the HUD, then taps, drags, pinches or runs a UI module. It waits with
 * TestGame.RunUntil or a fixed Program.RunFrames count before checking the static state in
 * ANetModulesDataAtlas, AWorldMapLogic and the views. Some tests seed or read the GameServer side
 * directly (World.Hold, Players, Items) under the Players.sync lock, so an object is already on
 * the map before the world asks for it. Helpers turn tiles into dictionary lookups and tap tiles
 * the way the player does.
 */
using System;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The world map: opened from the HUD's world button and back, its tiles laid out from WorldMap.json with MapTool's
    /// maths, and the objects on the visible tiles loaded from the server stand-in (10); the camera's drag and pinch
    /// and a tile's tap (227), each kind of object, giving up a field (228), a fortress's upgrade or removal (64),
    /// moving the city (180) and the territory view (229, 230).
    /// </summary>
    public class WorldTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test and disposes it afterwards, so each test's
        /// connection is closed when it ends.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
        }

        static void LoginNewAccount()
        {
            TestGame.RegisterAndLogIn("world");
        }

        static Vector2 MyCityTile()
        {
            // The city's position is a single number; MapTool turns it into the tile coordinate
            // that the map's dictionary and labels use.
            return MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
        }

        static GameObject HudNode(string name)
        {
            // Transform.Find also finds inactive children, so hidden HUD buttons can still be
            // checked with activeSelf.
            return TestGame.Find("HUD(Clone)").transform.Find(name).gameObject;
        }

        static void OpenWorld()
        {
            Program.Tap("btn_world");
            // Waits up to 10 seconds for both the scene flag and the main castle, because the
            // tests read myMainCastle or the city's tile right after.
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
        }

        [Fact]
        public void TheWorldOpensFromTheHudAndTheCityButtonGoesBack()
        {
            LoginNewAccount();
            // the map's maths are there before the world opens (the alliance list divides by the calc width)
            Assert.Equal(600, MapTool.worldMapCalcWidth);
            // The world's root stays inactive until the world button is tapped.
            Assert.False(ASceneManager.Instance.WorldMapRoot.activeSelf);

            OpenWorld();
            Assert.True(ASceneManager.Instance.WorldMapRoot.activeSelf);
            Assert.False(HudNode("worldButton").activeSelf);
            Assert.True(HudNode("cityButton").activeSelf);
            // the camera went to the player's city: the HUD shows its coordinate
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            Vector2 city = MyCityTile();
            string coordinate = TestGame.Find("coordinate_text").GetComponent<Text>().text;
            // The coordinates are truncated to ints: a city on tile (123, 47) gives "X:123 Y:47".
            Assert.Equal("X:" + (int)city.x + " Y:" + (int)city.y, coordinate);

            Program.Tap("btn_city");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInCity, 5f));
            Assert.False(ASceneManager.Instance.WorldMapRoot.activeSelf);
            Assert.True(HudNode("worldButton").activeSelf);
            // Going back hides the distance panel and empties the tile dictionary, so the world
            // loads its objects again the next time it opens.
            Assert.False(HudNode("panel_distance").activeSelf);
            Assert.Empty(AWorldMapLogic.instance.tileInfoDic);
        }

        [Fact]
        public void TheTilesAroundTheCameraAreLaidOutFromTheMapFile()
        {
            LoginNewAccount();
            OpenWorld();
            ATiledMap map = ATiledMap.Instance;
            // The map file's width matches the calc width of MapTool asserted in the first test.
            Assert.Equal(600, map.worldMap.width);
            Transform ground = map.mapLayerRoot.transform.Find("ground");
            Assert.True(ground.childCount > 0);
            int shown = 0;
            // The ground layer can hold inactive children, so only the active ones count as shown
            // tiles.
            for (int i = 0; i < ground.childCount; i++)
            {
                if (ground.GetChild(i).gameObject.activeSelf)
                {
                    shown++;
                }
            }
            Assert.True(shown > 0);
        }

        [Fact]
        public void TheVisibleObjectsComeFromTheServerAndShowTheirLabels()
        {
            LoginNewAccount();
            OpenWorld();
            TileInfo castle = AWorldMapLogic.instance.myMainCastle;
            Assert.Equal(MyCityTile(), castle.tilePos);
            WorldPlayerCity city = (WorldPlayerCity)castle.worldObject;
            Assert.Equal(WorldBaseObject.WorldObjectBelong.mine, city.GetBelong());
            Assert.Equal(ANetModulesDataAtlas.userInfo.userName, city.GetName());
            // its label is on the world's UI with the owner's name
            Assert.True(TestGame.RunUntil(() => city.objectBufferCell != null && city.objectBufferCell.UITransform != null, 5f));
            Transform label = city.objectBufferCell.UITransform;
            Assert.True(label.gameObject.activeInHierarchy);
            Assert.Equal(city.GetName(), label.Find("buildingNameTag/nameBg/building_namebg/name").GetComponent<Text>().text);
        }

        [Fact]
        public void AMonsterOnTheAskedTilesComesFromTheServer()
        {
            LoginNewAccount();
            Vector2 city = MyCityTile();
            // the server's map has a monster on every tile with x ending in 2 and y in 8
            Vector2 tile = new Vector2((int)city.x / 10 * 10 + 2, (int)city.y / 10 * 10 + 8);
            OpenWorld();
            AWorldMapLogic.instance.RequestVisibleBuilding((int)tile.x, (int)tile.y, 1, 1);
            // Objects are keyed by MakeKey of their tile, and the key is present only once the
            // server's reply has been handled.
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.tileInfoDic.ContainsKey(MapTool.MakeKey(tile)), 5f));
            WorldMonster monster = (WorldMonster)AWorldMapLogic.instance.tileInfoDic[MapTool.MakeKey(tile)].worldObject;
            Assert.Equal("Rebels", monster.GetName());
            Assert.Equal(WorldBaseObject.WorldObjectBelong.natural, monster.GetBelong());
            Assert.Equal(monster.Monster.level, monster.GetLevel());
        }

        [Fact]
        public void EnteringTheWorldLoadsTheSmallMapMarksOfMyCity()
        {
            LoginNewAccount();
            OpenWorld();
            int position = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
            // The marks load after the world opens; a mark stores the same linear position as
            // cityDic, not a tile coordinate.
            Assert.True(TestGame.RunUntil(() => ViewSmallMapLogic.myCityList.Exists(t => t.littleTilePosition == position), 5f));
            Assert.Empty(ViewSmallMapLogic.comradeCityList);
        }

        [Fact]
        public void TheServerSendsOnlyTheObjectsInsideTheAskedArea()
        {
            LoginNewAccount();
            Vector2 city = MyCityTile();
            // far from every city: no city comes
            AWorldMapLogic.instance.RequestVisibleBuilding((int)city.x + 50, (int)city.y + 50, 3, 3);
            // Nothing is expected to arrive, so there is no condition to wait on; 30 frames are
            // run before the check. Only player cities are ruled out, so other objects can still
            // be in the dictionary.
            Program.RunFrames(30);
            foreach (TileInfo tile in AWorldMapLogic.instance.tileInfoDic.Values)
            {
                Assert.IsNotType<WorldPlayerCity>(tile.worldObject);
            }
            // around the city: the city
            AWorldMapLogic.instance.RequestVisibleBuilding((int)city.x + 2, (int)city.y, 3, 3);
            // Even shifted two tiles in x, the 3 by 3 area still takes in the city's own tile,
            // whose key must arrive.
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.tileInfoDic.ContainsKey(MapTool.MakeKey(city)), 5f));
        }

        [Fact]
        public void AFlyingPointRequestIsAnsweredAroundThePlayersCity()
        {
            LoginNewAccount();
            Vector2 city = MyCityTile();
            // visa: the x is not sent (-1), the server takes the player's city as the centre
            AWorldMapLogic.instance.RequestVisibleBuilding(0, 0, 1, 1, false, true);
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.tileInfoDic.ContainsKey(MapTool.MakeKey(city)), 5f));
        }

        [Fact]
        public void MapToolTurnsPositionsIntoCoordinatesAndBack()
        {
            LoginNewAccount();
            int position = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
            Vector2 tile = MapTool.Position2Coordinate(position);
            Assert.Equal(position, MapTool.Coordinate2Position(tile));
            // A point 0.1 below the tile's world point still maps back to the same tile, so
            // World2Tile and Tile2World agree on it.
            Assert.Equal(tile, MapTool.World2Tile(MapTool.Tile2World(tile) + new Vector2(0f, -0.1f)));
            Assert.False(MapTool.IsTileOutOfBound(tile));
            // On the 600-wide map, x = 600 is one past the last column and -1 is one before the
            // first.
            Assert.True(MapTool.IsTileOutOfBound(new Vector2(600, 10)));
            Assert.True(MapTool.IsTileOutOfBound(new Vector2(-1, 10)));
        }
        // ---- the camera, picking a tile, the objects of each kind, giving up a field, a fortress's upgrade/removal ----

        static int MyId()
        {
            return (int)ANetModulesDataAtlas.userInfo.joyId;
        }

        static WorldBaseObject ObjectOn(Vector2 tile)
        {
            TileInfo info;
            // Returns null until the tile has arrived, which is the condition the tests poll on.
            return AWorldMapLogic.instance.tileInfoDic.TryGetValue(MapTool.MakeKey(tile), out info) ? info.worldObject : null;
        }

        static WorldObject Hold(Vector2 tile, int type, long owner, string key, int level)
        {
            // World.Hold changes the server's state, so it runs under the same Players.sync lock
            // the tests take when they read that state.
            lock (Players.sync)
            {
                return World.Hold(MapTool.Coordinate2Position(tile), type, owner, 0, key, level);
            }
        }

        // the map's field nearest the city: x ending in 5, y in 3
        static Vector2 FieldNear(Vector2 city)
        {
            // A city on (123, 47) gives (125, 43), the field in the city's block of ten.
            return new Vector2((int)city.x / 10 * 10 + 5, (int)city.y / 10 * 10 + 3);
        }

        [Fact]
        public void ADragPansTheCameraAPinchZoomsItAndATapPicksTheTile()
        {
            LoginNewAccount();
            OpenWorld();
            // The drag starts only after the camera's flight to the city ends, so any movement
            // comes from the gesture alone.
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            Transform camera = Camera.main.transform;
            // a finger moved right drags the ground with it: the camera goes left on the map (to smaller x - y)
            Vector2 before = MapTool.World2Tile(AWorldMapLogic.instance.GetCameraCenterPos());
            float x = camera.position.x;
            string coordinate = TestGame.Find("coordinate_text").GetComponent<Text>().text;
            Program.WorldGesture("drag", "600 0");
            // The HUD coordinate has already changed when the gesture returns, before any more
            // frames run.
            Assert.NotEqual(coordinate, TestGame.Find("coordinate_text").GetComponent<Text>().text);
            // 40 frames let the camera's movement settle before its centre is read.
            Program.RunFrames(40);
            Vector2 after = MapTool.World2Tile(AWorldMapLogic.instance.GetCameraCenterPos());
            Assert.True(camera.position.x < x);
            // Moving left lowers x - y: for example, from (100, 50) to (98, 51), x - y drops from
            // 50 to 47.
            Assert.True(after.x - after.y < before.x - before.y);
            // two fingers zoom between the camera's nearest and farthest (where it opened)
            Assert.Equal(-60f, camera.position.z);
            Program.WorldGesture("pinch", "0");
            Assert.Equal(-40f, camera.position.z);
            Program.WorldGesture("pinch", "0.5");
            Assert.Equal(-50f, camera.position.z);
            Program.WorldGesture("pinch", "1");
            Assert.Equal(-60f, camera.position.z);
            // a tap on the city picks its tile; its details come from the server (227) for the tile's dialog
            Vector2 city = MyCityTile();
            // Cleared so the wait below needs the reply to this tap, not one left over from
            // earlier.
            ANetModulesDataAtlas.currentTileDetailInfo = null;
            Program.WorldGesture("taptile", (int)city.x + " " + (int)city.y);
            // The tile is picked by the time the gesture returns; only its details wait on the
            // server.
            Assert.Equal(city, ViewWorldObjectLogic.hitCoordinate);
            Assert.IsType<WorldPlayerCity>(ANetModulesDataAtlas.currentWorldObject);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.currentTileDetailInfo != null, 5f));
            Assert.True(ANetModulesDataAtlas.currentTileDetailInfo.haveOwner);
            Assert.Equal(ANetModulesDataAtlas.userInfo.joyId, ANetModulesDataAtlas.currentTileDetailInfo.ownerInfo.joyId);
        }

        [Fact]
        public void ATileOffTheScreenIsNotTapped()
        {
            LoginNewAccount();
            OpenWorld();
            Vector2 city = MyCityTile();
            // (-1, -1) means no tile picked. It stays there because the tap forty tiles to the
            // right, off the screen, picks nothing.
            ViewWorldObjectLogic.hitCoordinate = -Vector2.one;
            Program.WorldGesture("taptile", ((int)city.x + 40) + " " + (int)city.y);
            Assert.Equal(-Vector2.one, ViewWorldObjectLogic.hitCoordinate);
        }

        [Fact]
        public void ATapOnATileOfMyCitysAreaPicksTheCity()
        {
            LoginNewAccount();
            OpenWorld();
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            Vector2 city = MyCityTile();
            // the city covers the 3 x 3 tiles around its own: the one below it opens the city's dialog
            ANetModulesDataAtlas.currentWorldObject = null;
            // Because the city covers the 3 by 3 area around it, the tile below, for example (123,
            // 46) for a city on (123, 47), still belongs to it. The panel then shows the city's
            // own coordinate, "(X:123,Y:47)".
            TapTile(city - new Vector2(0, 1));
            Assert.IsType<WorldPlayerCity>(ANetModulesDataAtlas.currentWorldObject);
            Assert.Equal("(X:" + (int)city.x + ",Y:" + (int)city.y + ")", TestGame.Find("Panel_1_coordinate").GetComponent<Text>().text);
        }

        [Fact]
        public void TheMapsFieldsAndTheFortressesCampsAndAllianceBuildingsHeldShowEachKind()
        {
            LoginNewAccount();
            Vector2 city = MyCityTile();
            Vector2 field = FieldNear(city);
            // The field must show as natural below, so it is freed before the world asks for it.
            TestGame.FreeField(field);
            Vector2 fortress = city + new Vector2(1, 1);
            Vector2 camp = city + new Vector2(3, 1);
            // not on a monster (y ending in 8) or a field of the map (x ending in 5, y in 3)
            Vector2 flag = city + new Vector2(2, 1);
            // as a march or a build puts them: the player's fortress and camp, an alliance's building
            Hold(fortress, World.TYPE_FORTRESS, MyId(), "fortress_name", 2);
            Hold(camp, World.TYPE_CAMP, MyId(), "barracks_name", 1);
            Hold(flag, 14, 0, "alliance_flag", 1);
            OpenWorld();
            // A 10 by 10 area around the city takes in the field and all three held tiles.
            AWorldMapLogic.instance.RequestVisibleBuilding((int)city.x, (int)city.y, 10, 10);
            // Only the field and the flag are waited for; the fortress and camp come from the same
            // request and are read right after.
            Assert.True(TestGame.RunUntil(() => ObjectOn(field) != null && ObjectOn(flag) != null, 5f));

            int level;
            // ResourceFieldAt gives the map's row id for the field, and its level through the out
            // parameter; the client must show the same values.
            string row = World.ResourceFieldAt((int)field.x, (int)field.y, out level);
            WorldResourceField resourceField = (WorldResourceField)ObjectOn(field);
            Assert.Equal(row, resourceField.resourceId);
            Assert.Equal(level, resourceField.GetLevel());
            // For example, level 3 gives a name ending in "Lv.3".
            Assert.EndsWith("Lv." + level, resourceField.GetName());
            Assert.Equal(WorldBaseObject.WorldObjectBelong.natural, resourceField.GetBelong());

            WorldFortress f = (WorldFortress)ObjectOn(fortress);
            Assert.Equal("Fortress", f.GetName());
            Assert.Equal(2, f.GetLevel());
            Assert.Equal(WorldBaseObject.WorldObjectBelong.mine, f.GetBelong());
            Assert.Equal("Camp", ObjectOn(camp).GetName());
            Assert.IsType<WorldCamp>(ObjectOn(camp));
            Assert.Equal("Alliance flag", ObjectOn(flag).GetName());
            // the fortress next to the city is in the camera's view: its model is on the map
            Assert.True(TestGame.RunUntil(() => f.linkedTransform != null, 5f));
        }

        // a tap on the tile (its dialog closed first), as the Player's taptile; its dialog opens with its details
        static void TapTile(Vector2 tile)
        {
            // A tap while the dialog is open closes it instead of picking a tile, so an open
            // dialog is closed and waited out first.
            if (Framework.AUIManager.IsDialogOpen("modulesDialogWorld"))
            {
                Program.WorldGesture("taptile", (int)tile.x + " " + (int)tile.y);
                Assert.True(TestGame.RunUntil(() => !Framework.AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
                // The 10 frames after each wait let the dialog finish closing or filling before
                // the next tap or read.
                Program.RunFrames(10);
            }
            Program.WorldGesture("taptile", (int)tile.x + " " + (int)tile.y);
            Assert.True(TestGame.RunUntil(() => Framework.AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
            Program.RunFrames(10);
        }

        [Fact]
        public void MyFieldIsGivenUpFromItsDialogAndKept()
        {
            LoginNewAccount();
            Vector2 field = FieldNear(MyCityTile());
            int level;
            // The map's own row and level are used, so the held field matches what the map shows
            // on that tile.
            Hold(field, World.TYPE_RESOURCE, MyId(), World.ResourceFieldAt((int)field.x, (int)field.y, out level), level);
            OpenWorld();
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            // brought to the screen's centre, the field is tapped: its dialog offers to give it up
            Vector3 screen = Camera.main.WorldToScreenPoint(MapTool.Tile2World(field));
            // The drag equals the field's offset from the screen centre: on a 1920 by 1080 screen
            // with the field at (1200, 700), it is (-240, -160).
            Program.WorldGesture("drag", (int)(Screen.width / 2f - screen.x) + " " + (int)(Screen.height / 2f - screen.y));
            Program.RunFrames(30);
            Assert.True(TestGame.RunUntil(() => ObjectOn(field) != null, 5f));
            TapTile(field);
            Assert.Equal(WorldBaseObject.WorldObjectBelong.mine, ObjectOn(field).GetBelong());
            // Because the field is mine, its dialog offers abandon as the operation.
            Assert.Equal(TileDetailInfo.OpeType.abandon, ANetModulesDataAtlas.currentTileDetailInfo.opeType);
            Assert.Equal("Give up", TestGame.Find("g1_btn0").transform.Find("Text").GetComponent<Text>().text);
            Program.Tap("g1_btn0");
            // Giving up is not immediate: the field is flagged as abandoned and its timer still
            // has seconds left.
            Assert.True(TestGame.RunUntil(() => ObjectOn(field).Abandoned, 5f));
            Assert.True(ObjectOn(field).AbandonTimer().leftSeconds > 0);
            // tapped again, it offers to keep it
            TapTile(field);
            Assert.Equal("Keep", TestGame.Find("g1_btn0").transform.Find("Text").GetComponent<Text>().text);
            Program.Tap("g1_btn0");
            Assert.True(TestGame.RunUntil(() => !ObjectOn(field).Abandoned, 5f));
        }

        [Fact]
        public void ATileDialogThatClosedLetsTheMapBeDraggedAgain()
        {
            LoginNewAccount();
            OpenWorld();
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            Vector2 city = MyCityTile();
            TapTile(city);
            // a tap while it is open closes it
            Program.WorldGesture("taptile", (int)city.x + " " + (int)city.y);
            Assert.True(TestGame.RunUntil(() => !Framework.AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
            string coordinate = TestGame.Find("coordinate_text").GetComponent<Text>().text;
            // Dragging must move the map again, so the closed dialog cannot leave the map locked.
            Program.WorldGesture("drag", "600 0");
            Assert.NotEqual(coordinate, TestGame.Find("coordinate_text").GetComponent<Text>().text);
        }

        [Fact]
        public void AFieldThatIsNotMineCannotBeGivenUp()
        {
            LoginNewAccount();
            // Adding 10 to x reaches the next block's field, held by owner id 1 rather than by me.
            Vector2 field = FieldNear(MyCityTile()) + new Vector2(10, 0);
            int level;
            Hold(field, World.TYPE_RESOURCE, 1, World.ResourceFieldAt((int)field.x, (int)field.y, out level), level);
            OpenWorld();
            // AbandonTile is called directly, without the dialog; for a field someone else owns,
            // the field stays not abandoned.
            AWorldMapLogic.instance.AbandonTile(field, AWorldMapLogic.AbandonType.abandon);
            Assert.True(TestGame.RunUntil(() => ObjectOn(field) != null, 5f));
            Assert.False(ObjectOn(field).Abandoned);
        }

        [Fact]
        public void MyFortressIsUpgradedOrRemovedAndTheRemovalStopped()
        {
            LoginNewAccount();
            Vector2 fortress = MyCityTile() + new Vector2(1, 1);
            Hold(fortress, World.TYPE_FORTRESS, MyId(), "fortress_name", 1);
            OpenWorld();
            AWorldMapLogic.instance.RequestVisibleBuilding((int)fortress.x, (int)fortress.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => ObjectOn(fortress) != null, 5f));
            // The fortress modules act on the current world object, so it is set as if the
            // fortress had been tapped.
            ANetModulesDataAtlas.currentWorldObject = ObjectOn(fortress);
            UIViewDataBind.DoModule("atlas_fortremove");
            Assert.True(TestGame.RunUntil(() => ObjectOn(fortress).GetBuildingState() == WorldBaseObject.WorldBuildingState.Discard, 5f));
            // while it is being removed it can't be upgraded
            UIViewDataBind.DoModule("atlas_fortupgrade");
            Program.RunFrames(15);
            Assert.Equal(WorldBaseObject.WorldBuildingState.Discard, ObjectOn(fortress).GetBuildingState());
            // Cancelling the removal returns the fortress to Completed; only then does the upgrade
            // take it to LevelUp.
            UIViewDataBind.DoModule("atlas_fortremove_cancel");
            Assert.True(TestGame.RunUntil(() => ObjectOn(fortress).GetBuildingState() == WorldBaseObject.WorldBuildingState.Completed, 5f));
            UIViewDataBind.DoModule("atlas_fortupgrade");
            Assert.True(TestGame.RunUntil(() => ObjectOn(fortress).GetBuildingState() == WorldBaseObject.WorldBuildingState.LevelUp, 5f));
        }

        [Fact]
        public void MyCityMovesToTheFreeTileIPicked()
        {
            LoginNewAccount();
            OpenWorld();
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            // Two tiles below is just outside the city's 3 by 3 area, so the tile is free land.
            Vector2 target = MyCityTile() + new Vector2(0, -2);
            ANetModulesDataAtlas.currentTileDetailInfo = null;
            Program.WorldGesture("taptile", (int)target.x + " " + (int)target.y);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.currentTileDetailInfo != null, 5f));
            Assert.IsType<WorldEmptyLand>(ANetModulesDataAtlas.currentWorldObject);
            // the empty land's module (a button of its dialog)
            UIViewDataBind.DoModule("atlas_removal_here");
            int position = MapTool.Coordinate2Position(target);
            // The client's city record changes first; the map's move to the new tile follows.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position == position, 5f));
            // the old city goes, the camera flies to the new one, which shows there
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.isMoving2NewCity && AWorldMapLogic.instance.myMainCastle.tilePos == target
                && ObjectOn(target) is WorldPlayerCity, 10f));
            lock (Players.sync)
            {
                // The server's copy of the city must match, and it is read under the server's
                // lock.
                Assert.Equal(position, Players.FindPlayer(MyId()).cities[0].position);
            }
        }

        [Fact]
        public void ACityCannotMoveOntoATakenTile()
        {
            LoginNewAccount();
            OpenWorld();
            Vector2 city = MyCityTile();
            Vector2 field = FieldNear(city);
            // An empty-land object is built directly on the map's field tile, so the move is asked
            // for a tile that is taken.
            ANetModulesDataAtlas.currentWorldObject = new WorldEmptyLand(field);
            // -1 means no reply yet; the refusal comes back as 1, and the city's position stays
            // where it was.
            WorldMovingCity.migrationResult = -1;
            UIViewDataBind.DoModule("atlas_removal_here");
            Assert.True(TestGame.RunUntil(() => WorldMovingCity.migrationResult == 1, 5f));
            Assert.Equal(MapTool.Coordinate2Position(city), ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
        }

        static string CellText(string list, int cell, string child)
        {
            // Cells are found by an index path: cell 0 and "text_name" give "0/text_name".
            return TestGame.Find(list).transform.Find(cell + "/" + child).GetComponent<Text>().text;
        }

        [Fact]
        public void TheTerritoryViewListsMyCityAndMyFieldsAndWhatTheyHold()
        {
            LoginNewAccount();
            Vector2 city = MyCityTile();
            Vector2 field = FieldNear(city);
            int level;
            string row = World.ResourceFieldAt((int)field.x, (int)field.y, out level);
            // The field is held before the territory view opens, so the list includes it.
            Hold(field, World.TYPE_RESOURCE, MyId(), row, level);
            Program.Tap("btn_territory");
            Assert.True(TestGame.RunUntil(() => Framework.AUIManager.IsDialogOpen("PowerView"), 5f));
            // 5 frames let the lists fill after the dialog opens.
            Program.RunFrames(5);
            // my city, then my field
            Assert.Equal(ANetModulesDataAtlas.userInfo.userName, CellText("list_territory", 0, "text_name"));
            Assert.Equal(string.Format("({0},{1})", (int)city.x, (int)city.y), CellText("list_territory", 0, "text_coordinate"));
            Assert.EndsWith("Lv." + level, CellText("list_territory", 1, "text_name"));
            Assert.Equal(string.Format("({0},{1})", (int)field.x, (int)field.y), CellText("list_territory", 1, "text_coordinate"));
            // what the field holds, by its kind
            Program.Tap("toggle_res");
            // The kind is the row id up to "_lv" ("abc_lv2" gives "abc"), which names the cell's
            // child for that resource. A row without "_lv" would make Substring throw.
            string kind = row.Substring(0, row.IndexOf("_lv"));
            // The reserve shown is the per-level reserve times the field's level; level 3 shows
            // three times FIELD_RESERVE_PER_LEVEL.
            Assert.Equal((World.FIELD_RESERVE_PER_LEVEL * level).ToString(), CellText("list_res", 0, kind));
        }

        /// <summary>
        /// On a free tile, with the item Accurate_Chronosphere (its code), the tile's button atlas_item_removal puts the
        /// city's placement there and opens its confirmation ConstructionSureTip; a free tile is given.
        /// </summary>
        static void OpenTheItemMoveConfirmation(Vector2 target)
        {
            // The code gives the move item, and IsMoveCityItemEnough turning true shows that it
            // arrived.
            ViewCodeInputLogic.SendCode("CHRONOSPHERE", 1);
            Assert.True(TestGame.RunUntil(() => (bool)ACustomExpression.IsMoveCityItemEnough(null), 5f));
            OpenWorld();
            // The coordinate search brings the camera to the target, so the tile is on screen for
            // the tap.
            Program.Tap("btn_search_coord");
            Program.TypeText("InputField_Xnum " + (int)target.x);
            Program.TypeText("InputField_Ynum " + (int)target.y);
            Program.Tap("btn_go");
            // the camera flies there once the search closes
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("coordinateInfo") && !AWorldMapLogic.cameraIsMoving, 5f));
            Program.WorldGesture("taptile", (int)target.x + " " + (int)target.y);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("g3_btn0") != null, 5f));
            Program.Tap("g3_btn0");
            // The event system is waited for as well, so the Btn_sure tap below is not lost while
            // input is off.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("ConstructionSureTip") && AUIManager.instance.eventSystem.enabled, 5f));
            Assert.Equal(string.Format("[{0},{1}]", (int)target.x, (int)target.y), TestGame.Find("position").GetComponent<Text>().text);
            Assert.Equal("1", TestGame.Find("prize_num2").GetComponent<Text>().text);
            Program.Tap("Btn_sure");
        }

        [Fact]
        public void MyCityMovesWithTheChronosphereThroughTheConfirmation()
        {
            LoginNewAccount();
            // the placement takes the 3 x 3 tiles from the picked one down: beside my city, clear of it
            Vector2 target = MyCityTile() + new Vector2(2, -1);
            OpenTheItemMoveConfirmation(target);
            // Btn_sure leads to a yes/no dialog, whose confirm button starts the move.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("generalTips_yesORno"), 5f));
            Program.Tap("confirm_ok");
            int position = MapTool.Coordinate2Position(target);
            // The position change and the spent item are waited for together.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position == position
                && !(bool)ACustomExpression.IsMoveCityItemEnough(null), 5f));
            // the old city goes, the camera flies to the new one, which shows there
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.isMoving2NewCity, 10f));
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.isMoving2NewCity && AWorldMapLogic.instance.myMainCastle.tilePos == target
                && ObjectOn(target) is WorldPlayerCity, 10f));
            lock (Players.sync)
            {
                GameServer.Player me = Players.FindPlayer(MyId());
                Assert.Equal(position, me.cities[0].position);
                // The item is gone from the server's inventory after use.
                Assert.Null(Items.Find(me, CityMove.MOVE_ITEM));
            }
        }

        [Fact]
        public void TheCityIsNotPlacedOnTilesThatAreNotFree()
        {
            LoginNewAccount();
            Vector2 city = MyCityTile();
            // the placement there would cover my city
            OpenTheItemMoveConfirmation(city + new Vector2(0, -2));
            // The expected tip is read from the same data table the client uses, so the text check
            // does not depend on its wording.
            string tip = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("unable_to_build").content;
            Assert.True(TestGame.RunUntil(() => TestGame.Find("tips_text") != null && TestGame.Find("tips_text").GetComponent<Text>().text == tip, 5f));
            // A refused placement skips the yes/no dialog, closes the confirmation, keeps the
            // item, and leaves the city where it was.
            Assert.False(AUIManager.IsDialogOpen("generalTips_yesORno"));
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("ConstructionSureTip"), 5f));
            Assert.True((bool)ACustomExpression.IsMoveCityItemEnough(null));
            Assert.Equal(MapTool.Coordinate2Position(city), ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
        }
    }
}
