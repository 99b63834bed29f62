/*
 * Describes one map tile and the world object on it. ReadFromNet reads an object ID and type,
 * discards the current object if its type changed, and creates one through the registered type
 * factory when needed. It then fills the object from the stream and records the player's own city
 * and buildings as favourite coordinates before refreshing the object's UI.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;

public class TileInfo {

    public Vector2 tilePos;
    public Vector2 worldPosition;
    public WorldBaseObject worldObject;
    public TileInfo(Vector2 tilePos, WorldBaseObject worldObject) {
        this.tilePos = tilePos;
        this.worldObject = worldObject;
        // World position is computed once here and does not follow later changes to tilePos.
        worldPosition = MapTool.Tile2World(tilePos);
    }

    public virtual void ReadFromNet(NetStream reader) {
        long objectID = reader.ReadInt64();
        int objectType = reader.ReadInt32();

        // A type change removes the old object from worldObejctDic under its old ID and destroys
        // it before a new one is made.
        if (worldObject != null && ((int)worldObject.objectType) != objectType) {
            AWorldMapLogic.instance.worldObejctDic.Remove(worldObject.dataBaseId);
            worldObject.Destory();
            worldObject = null;
        }

        WorldObjectType worldObjectType = (WorldObjectType)objectType;
        if (WorldBaseObject.worldObjectType2Instance.ContainsKey(worldObjectType)) {
            if (worldObject == null) {
                WorldBaseObject.GetNewInstance newInstance = WorldBaseObject.worldObjectType2Instance[worldObjectType];
                worldObject = newInstance();
            }
        }
        else {
            // For an unregistered type no new object is created, so a tile whose old object was
            // just discarded is left empty.
            ADebug.Log("can not found objectType:" + objectType);
        }
        if (worldObject != null) {
            worldObject.dataBaseId = objectID;
            worldObject.objectType = (WorldObjectType)objectType;
            worldObject.linkedTile = this;
            worldObject.ReadFromNet(reader);
            // ownplayerInfo is read only after the object's own ReadFromNet, and only the current
            // user's city becomes myMainCastle.
            if (objectType == (int)WorldObjectType.PlayerCity) {
                WorldPlayerCity worldPlayerCity = (worldObject as WorldPlayerCity);
                AWorldMapLogic worldMapLogic = AWorldMapLogic.instance;
                long playerID = worldPlayerCity.ownplayerInfo.joyId;
                int cityID = worldPlayerCity.ownplayerInfo.cityId;
                if (playerID == ANetModulesDataAtlas.userInfo.joyId) {
                    worldMapLogic.myMainCastle = this;
                    FavoriteCoordinate.AddFavoriteCoord(worldMapLogic.myMainCastle, "WBI_jidi", CoordinateType.OWNER);
                }
            }
            else if (objectType == (int)WorldObjectType.Building) {
                if (worldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine) {
                    FavoriteCoordinate.AddFavoriteCoord(worldObject.linkedTile, "base_garrison", CoordinateType.OWNER);
                }
            }
            worldObject.RefreshUI();
        }
    }

    public void Destory() {
        if (worldObject != null) {
            worldObject.Destory();
        }
    }

    public string ToCoordinateText() {
        // The int casts truncate, so (12.7, 3.2) gives "(X:12,Y:3)".
        return string.Format("(X:{0},Y:{1})", (int)tilePos.x, (int)tilePos.y);
    }
    static public string ToCoordinateText(Vector2 tilePos) {
        return string.Format("(X:{0},Y:{1})", (int)tilePos.x, (int)tilePos.y);
    }
}
