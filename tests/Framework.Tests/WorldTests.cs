using System;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The world map: opened from the HUD's world button and back, its tiles laid out from WorldMap.json with MapTool's
    /// maths, and the objects on the visible tiles loaded from the server stand-in (10).
    /// </summary>
    public class WorldTests : IDisposable
    {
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
            return MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
        }

        static GameObject HudNode(string name)
        {
            return TestGame.Find("HUD(Clone)").transform.Find(name).gameObject;
        }

        static void OpenWorld()
        {
            Program.Tap("btn_world");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
        }

        [Fact]
        public void TheWorldOpensFromTheHudAndTheCityButtonGoesBack()
        {
            LoginNewAccount();
            // the map's maths are there before the world opens (the alliance list divides by the calc width)
            Assert.Equal(600, MapTool.worldMapCalcWidth);
            Assert.False(ASceneManager.Instance.WorldMapRoot.activeSelf);

            OpenWorld();
            Assert.True(ASceneManager.Instance.WorldMapRoot.activeSelf);
            Assert.False(HudNode("worldButton").activeSelf);
            Assert.True(HudNode("cityButton").activeSelf);
            // the camera went to the player's city: the HUD shows its coordinate
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            Vector2 city = MyCityTile();
            string coordinate = TestGame.Find("coordinate_text").GetComponent<Text>().text;
            Assert.StartsWith("X:" + (int)city.x + " ", coordinate);

            Program.Tap("btn_city");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInCity, 5f));
            Assert.False(ASceneManager.Instance.WorldMapRoot.activeSelf);
            Assert.True(HudNode("worldButton").activeSelf);
            Assert.False(HudNode("panel_distance").activeSelf);
            Assert.Empty(AWorldMapLogic.instance.tileInfoDic);
        }

        [Fact]
        public void TheTilesAroundTheCameraAreLaidOutFromTheMapFile()
        {
            LoginNewAccount();
            OpenWorld();
            ATiledMap map = ATiledMap.Instance;
            Assert.Equal(600, map.worldMap.width);
            Transform ground = map.mapLayerRoot.transform.Find("ground");
            Assert.True(ground.childCount > 0);
            int shown = 0;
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
            Program.RunFrames(30);
            foreach (TileInfo tile in AWorldMapLogic.instance.tileInfoDic.Values)
            {
                Assert.IsNotType<WorldPlayerCity>(tile.worldObject);
            }
            // around the city: the city
            AWorldMapLogic.instance.RequestVisibleBuilding((int)city.x + 2, (int)city.y, 3, 3);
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
            Assert.Equal(tile, MapTool.World2Tile(MapTool.Tile2World(tile) + new Vector2(0f, -0.1f)));
            Assert.False(MapTool.IsTileOutOfBound(tile));
            Assert.True(MapTool.IsTileOutOfBound(new Vector2(600, 10)));
            Assert.True(MapTool.IsTileOutOfBound(new Vector2(-1, 10)));
        }
    }
}
