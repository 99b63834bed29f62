/*
 * Player cities on the world map, plus the client side of moving a city. Instance overrides take
 * name, level, union and flag from the leading troop's player info after ReadFromNet classifies
 * troops. The static part sends the move request and stores the reply in shared static fields. It
 * then runs a timed chain: pan to the old city, show the first effect, remove the old object,
 * update and pan to the new position, show the second effect, then reveal the new city and restore
 * input.
 */
using Framework;
using DG.Tweening;
using System;
using UnityEngine;
public class WorldMovingCity : WorldBaseObject
{
    /// <summary>
    /// Shared by the two handlers below: the stream handler stores the result and positions, and
    /// the parameterless handler reads them later to decide whether to play the move.
    /// </summary>
    public static int migrationResult;
    public static int oldCastlePostion;

    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
        ClassifyTroops();
    }
    public override int GetLevel()
    {
        return leaderTroop.playerArmy.playerInfo.playerLevel;
    }

    public override string GetName()
    {
        return leaderTroop.playerArmy.playerInfo.playerName;
    }

    public override Vector2 GetArea()
    {
        // Vector3.one * 2 converts implicitly to Vector2, giving a 2x2 footprint.
        return Vector3.one * 2;
    }

    public override string GetPrefabPath()
    {
        return WorldPlayerCity.WORLD_PLAYER_CITY_PREFAB_PATH;
    }

    /// <summary>
    /// Ownership is decided by the leader's ids. A matching joyId is mine, and a nonzero unionId
    /// equal to the user's is allys. Anything else, including union 0 on both sides, is emeny.
    /// </summary>
    public override WorldBaseObject.WorldObjectBelong GetBelong()
    {
        UserInfo userInfo = ANetModulesDataAtlas.userInfo;
        long joyId = leaderTroop.playerArmy.playerInfo.joyId;
        long unionId = leaderTroop.playerArmy.playerInfo.unionId;
        if (joyId == userInfo.joyId)
        {
            return WorldObjectBelong.mine;
        }
        else if (unionId != 0)
        {
            if (unionId == userInfo.unionId)
            {
                return WorldObjectBelong.allys;
            }
            else
            {
                return WorldObjectBelong.emeny;
            }
        }
        else
        {
            return WorldObjectBelong.emeny;
        }
    }

    public override long GetUnionId()
    {
        return leaderTroop.playerArmy.playerInfo.unionId;
    }

    public override string GetUnionName()
    {
        return leaderTroop.playerArmy.playerInfo.unionName;
    }

    public override string GetUnionShortName()
    {
        return leaderTroop.playerArmy.playerInfo.shortName;
    }

    public override Sprite GetUnionFlag()
    {
        Iconlist ic  = ADataAtlasManager.GetDataWithTypeById<Iconlist>(leaderTroop.playerArmy.playerInfo.unionIcon);
        if(ic!=null){
            return AResource.LoadSpriteFromPrefab(ic.foldername, ic.uID);
        }
        return null;
    }

    public override string GetIconID()
    {
        return "";
    }
    public static void RequestMove2NewCity()
    {
        // Writes 180 and then the packed tile position of the current world object. The reply
        // callback is empty, so the result is handled only by the handlers tagged 180.
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            int cityPos = MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos);
            writer.WriteInt32(180);
            writer.WriteInt32(cityPos);
        }, delegate ()
        {

        });
    }
    [NetAttribute((int)GameProtocol.GATEWAY, (int)GateProtocol.GATE_TO_CLIENT, 180)]
    public static void OnMigrationResultReceived(NetStream reader)
    {
        // Positions are read only on success, old city first, then the new position, which
        // overwrites the current city's stored position.
        migrationResult = reader.ReadByte();
        if (migrationResult == (int)MigrationEnum.REQUEST_SUCCESS)
        {
            oldCastlePostion = reader.ReadInt32();
            ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position = reader.ReadInt32();
        }
    }
    /// <summary>
    /// 网络模块直接从这里回到主城显示界面
    /// </summary>
    [NetAttribute((int)GameProtocol.GATEWAY, (int)GateProtocol.GATE_TO_CLIENT_RICH_LAYER, 180)]
    public static void OnMigrationResultReceived()
    {
        // Relies on migrationResult having been set by the stream handler. On success it closes
        // the world dialog and starts the move sequence.
        if (migrationResult == (int)MigrationEnum.REQUEST_SUCCESS)
        {
            AUIManager.CloseDialog("modulesDialogWorld");
            Move2NewCity();   
        }
    }
    public static void Move2NewCity()
    {
        // The safety timer starts first, so input returns 7.5 seconds after this call whether or
        // not the chain below has finished.
        RestoreForSafety();
        if (ASceneManager.Instance.isInWorld)
        {
            // The 0.1 second delay runs before input is disabled and the camera moves. Outside the
            // world scene nothing is animated, and only the old favorite is removed.
            DOTween.Sequence().AppendInterval(0.1f).AppendCallback(() =>
            {
                ZaldeVexTools.SetPlayerInput(false);
                Go2OldHome();
            });
        }
        FavoriteCoordinate.Remove(oldCastlePostion);
    }
    /// <summary>
    /// 防止在迁城中，收到GATE服的断开连接而造成的阻塞无法操作
    /// </summary>
    static void RestoreForSafety()
    {
        float safeTime = 5.0f + 2.5f;
        DOTween.Sequence().AppendInterval(safeTime).AppendCallback(() =>
        {
            ZaldeVexTools.SetPlayerInput(true);
        });
    }
    static void Go2OldHome()
    {
        Vector2 coord = MapTool.Position2Coordinate(oldCastlePostion);
        // Runs once the camera reaches the old city. It places the first effect on the old
        // building's transform and continues with DestroyOldHome 3 seconds later. It expects the
        // old tile to still be in tileInfoDic.
        Action reachOldHomeCallBack = () =>
        {
            long key = MapTool.MakeKey(coord);
            TileInfo tileInfo;
            AWorldMapLogic.instance.tileInfoDic.TryGetValue(key, out tileInfo);
            ADebug.Log("old key = " + oldCastlePostion.ToString(), new object[0]);
            ADebug.Assert(tileInfo != null, "", new object[0]);
            ATiledMap.Chuansong1.transform.localPosition = tileInfo.worldObject.linkedTransform.localPosition;
            ATiledMap.Chuansong1.SetActive(true);
            DOTween.Sequence().AppendInterval(3.0f).AppendCallback(DestroyOldHome);
        };
        Vector2 oldpos2 = MapTool.Tile2World(coord);
        Vector3 oldpos = new Vector3(oldpos2.x, oldpos2.y, Camera.main.transform.position.z);
        ViewHUDLogic.Instance.LetsGoHome(oldpos, coord, false, false, reachOldHomeCallBack, true);
    }
    /// <summary>
    /// 销毁老主城
    /// </summary>
    static void DestroyOldHome()
    {
        // The flag is set after the old object is removed and cleared in AwakeNewHome, so it stays
        // true while the camera travels to the new city.
        long key = MapTool.MakeKey(MapTool.Position2Coordinate(oldCastlePostion));
        ATiledMap.Chuansong1.SetActive(false);
        AWorldMapLogic.instance.RemoveWorldObjectByKey(key);
        FavoriteCoordinate.Remove(oldCastlePostion);
        AWorldMapLogic.isMoving2NewCity = true;//销毁过程中
        Go2NewHome();
    }
   static void Go2NewHome()
    {
        int coordinate = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
        Vector2 coordinate_new = MapTool.Position2Coordinate(coordinate);
        AWorldMapLogic.instance.MainCityPositionUpdate(ANetModulesDataAtlas.currentCityId, coordinate, false);
        Vector2 vec1 = MapTool.Tile2World(coordinate_new);
        // The effect sits half a tile height below the tile's world point; a tile height of 64
        // moves it down 32 units. The Vector2 sum becomes a Vector3 with z set to 0.
        Vector3 newpos = vec1 + new Vector2(0f, -(float)(ATiledMap.Instance.worldMap.tileheight / 2d)) ;
        Action reachNewHomeCallBack = () =>
        {
            ATiledMap.Chuansong2.transform.localPosition = newpos;
            ATiledMap.Chuansong2.SetActive(true);
            AWorldMapLogic.instance.SetMapDirty(true);
            DOTween.Sequence().AppendInterval(1.2f).AppendCallback(AwakeNewHome);//1.2秒是触发事件
        };
        Vector2 coord = MapTool.Position2Coordinate(coordinate);
        Vector2 oldpos = MapTool.Tile2World(coord);
        Vector3 pos = new Vector3(oldpos.x, oldpos.y, Camera.main.transform.position.z);
        ViewHUDLogic.Instance.LetsGoHome(pos, coord, false, false, reachNewHomeCallBack, true);
    }
    /// <summary>
    /// 新主城系统运行
    /// </summary>
    static void AwakeNewHome()
    {
        // Undoes the chain's state: hides the second effect, clears the moving flag and restores
        // input. It then shows the new city object and registers it as the owner favorite before
        // refreshing the map. The new tile is expected to be in tileInfoDic.
        ATiledMap.Chuansong2.SetActive(false);
        AWorldMapLogic.isMoving2NewCity = false;
        ZaldeVexTools.SetPlayerInput(true);
        int coordinate = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
        Vector2 coordinate_new = MapTool.Position2Coordinate(coordinate);
        long key = MapTool.MakeKey(coordinate_new);
        TileInfo tileInfo;
        AWorldMapLogic.instance.tileInfoDic.TryGetValue(key,out tileInfo);
        ADebug.Log("展现出来" + coordinate.ToString());
        tileInfo.worldObject.SetActive(true);
        FavoriteCoordinate.AddFavoriteCoord(tileInfo,"WBI_jidi", CoordinateType.OWNER);
        ATiledMap.Instance.SetMapDirty();
    }
}
