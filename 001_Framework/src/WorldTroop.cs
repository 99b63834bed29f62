/*
 * Holds one troop entry on the world map (its id, army and countdown) and keeps static caches of
 * the signed-in user's stationary troops. ReadMyInfluencedTiles parses the server's list of tiles
 * related to the user and merges them into AWorldMapLogic's shared tile and object dictionaries.
 * It hands existing visuals over to replacement objects, then rebuilds the cache of the user's
 * troops. UpdateMyStaticTroops splits that cache by countdown type, and GetMyStaticTroopsByType
 * returns and sorts one of those lists. The lists are empty or stale until ReadMyInfluencedTiles
 * has run.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class WorldTroop {
    public enum GarrisonInfoType {
        None, //use this to define that the type is nothing
        ZhuZha,//驻扎
        ZhuFang,//驻防
        Collected,//采集
        Create,//建造[开荒/驻守]
        Back,//撤退
        GoOut,//出发
        Fuben,//副本
        JiJie, //集结
        Train,//训练
        All,//全部
    }

    public enum SortType {
        None, //不排序
        Distance,//距离
        StartTime, //开始时间
    }

    public long dataBaseId;
    public PlayerTroop playerArmy = new PlayerTroop();
    public BuildingTimer countdownInfo = new BuildingTimer();
    //真正的实体物件(全局缓存)
    //生成和删除一般会在建筑的唤醒设置障碍中进行
    public WorldBaseObject linkedWorldObj;
    //自己相关的实体对象(全局缓存) ScrollUI打开关闭即可生成和删除 自己相关的信息（到自己的位置在自己交互界面上也要能看见）
    public WorldExpeditionTroop linkedExpeditionQueue;
    #region 静态缓存
    /// <summary>
    /// Every troop of the user found on the user's tiles; UpdateMyStaticTroops fills the four lists
    /// below as subsets of it.
    /// </summary>
    static List<WorldTroop> myStaticTroops = new List<WorldTroop>();
    static List<WorldTroop> myStaticTroopsZhuZha = new List<WorldTroop>();
    static List<WorldTroop> myStaticTroopsZhuFang = new List<WorldTroop>();
    static List<WorldTroop> myStaticTroopsCollection = new List<WorldTroop>();
    static List<WorldTroop> myStaticTroopsCreation = new List<WorldTroop>();

    /// <summary>
    /// Set to 10 on read for the user's own troops; other troops keep their current value.
    /// </summary>
    public int viewPriority = 0;
    #endregion

    /// <summary>
    /// The stream holds the id, the army and then the countdown, in that order; the owner test
    /// below needs playerArmy read first.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader, WorldBaseObject linkObject) {
        dataBaseId = reader.ReadInt64();
        playerArmy.ReadFromNet(reader);
        countdownInfo.ReadFromNet(reader);
        linkedWorldObj = linkObject;
        if (playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId) {
            viewPriority = 10;
        }
    }

    /// <summary>
    /// Maps the server's countdown type string to a coarse state. GRID_TUNDEN and MAPCOLLECT both
    /// count as Collected, the three BACK* types as Back, and the outbound movement types as GoOut.
    /// Any unlisted string gives None.
    /// </summary>
    public virtual GarrisonInfoType GetState() {
        if (countdownInfo.type == "GRID_TUNDEN") {
            return GarrisonInfoType.Collected;
        } else if (countdownInfo.type == "GRID_TRAIN") {
            return GarrisonInfoType.Train;
        } else if (countdownInfo.type == "MAPSTATION") {
            return GarrisonInfoType.ZhuZha;
        } else if (countdownInfo.type == "MAPGARRISON") {
            return GarrisonInfoType.ZhuFang;
        } else if (countdownInfo.type == "MAPCOLLECT") {
            return GarrisonInfoType.Collected;
        } else if (countdownInfo.type == "CREATE") {
            return GarrisonInfoType.Create;
        } else if (countdownInfo.type == "AT_ECTYPE") {
            return GarrisonInfoType.Fuben;
        } else if (countdownInfo.type == "MAP_MASS") {
            return GarrisonInfoType.JiJie;
        } else if(countdownInfo.type == "BACKCITY" || countdownInfo.type == "BACKFORTRESS" ||countdownInfo.type == "BACKSPY") {
            return GarrisonInfoType.Back;
        } else if (countdownInfo.type == "GOTOSPY" || countdownInfo.type == "GOTOCOLLECT" || countdownInfo.type == "GOTOFIGHT"
                    || countdownInfo.type == "CREATEMOVE" || countdownInfo.type == "CREATEPOINT" || countdownInfo.type == "CLEARMONSTER"
                    || countdownInfo.type == "CREATEFORTRESS") {
            return GarrisonInfoType.GoOut;
        }
        return GarrisonInfoType.None;
    }

    public static void ReadMyInfluencedTiles(NetStream reader) {
        // The user's tile map is rebuilt from scratch, starting with a dummy castle entry at its
        // tile key.
        AWorldMapLogic.myTileInfoDic.Clear();
        var dummyTile = AWorldMapLogic.CreateDummyCastle();
        AWorldMapLogic.myTileInfoDic.Add(MapTool.MakeKey(dummyTile.tilePos), dummyTile);
        Dictionary<long, TileInfo> allTileInfoDic = AWorldMapLogic.instance.tileInfoDic;
        int count = reader.ReadInt32();
        ADebug.Log("跟我有关的地块发生了变化" + count);
        for (int i = 0; i < count; ++i) {
            Vector2 tilePos;
            tilePos.x = reader.ReadInt32();
            tilePos.y = reader.ReadInt32();
            long indexKey = MapTool.MakeKey(tilePos);
            TileInfo tileInfo = null;
            // An existing TileInfo is updated in place. An unknown position gets a new TileInfo,
            // added to the global dictionary before it is read.
            if (allTileInfoDic.ContainsKey(indexKey)) {
                tileInfo = allTileInfoDic[indexKey]; //1.左右2
            } else {
                tileInfo = new TileInfo(tilePos, null);  //2.右左1
                allTileInfoDic.Add(indexKey, tileInfo);
            }
            tileInfo.ReadFromNet(reader);
            AWorldMapLogic.myTileInfoDic[indexKey] = tileInfo;  // 1.左右1&2  2.左右2&1
            // A tile that reads back with no object is treated as cleared and removed from both
            // dictionaries.
            if (tileInfo.worldObject == null) {
                AWorldMapLogic.myTileInfoDic.Remove(indexKey);  
                allTileInfoDic.Remove(indexKey);
                continue;
            }
            WorldBaseObject newWorldObj = tileInfo.worldObject;
            long objectId = newWorldObj.dataBaseId;
            Dictionary<long, WorldBaseObject> objectDic = AWorldMapLogic.instance.worldObejctDic;
            if (objectDic.ContainsKey(objectId)) {
                WorldBaseObject oldWorldObj = objectDic[objectId]; //1.左右1（删除旧的）
                // A different instance with the same id replaces the old one. The new object takes
                // over the old buffer cell, whose back-link is repointed, and the old transform
                // and UI reference. The old object's cell and transform links are cleared, and the
                // dictionary entry is repointed.
                if (newWorldObj != oldWorldObj) {  //这里包括了开荒、删除建筑等情况，所有需要刷新相关句柄指向及克隆对象（到新的对象身上）
                    newWorldObj.objectBufferCell = oldWorldObj.objectBufferCell;//继承原始的缓存单元格
                    newWorldObj.objectBufferCell.linkedWorldObject = newWorldObj;
                    newWorldObj.linkedTransform = oldWorldObj.linkedTransform; //继承原始小地图情况下的实体model
                    newWorldObj.worldUICompoent = oldWorldObj.worldUICompoent; //继承原始小地图情况下的UI

                    oldWorldObj.objectBufferCell = null;  //跟克隆分开
                    oldWorldObj.linkedTransform = null;

                    if (oldWorldObj.worldUICompoent != null) {
                        GameObject.Destroy(oldWorldObj.worldUICompoent.gameObject);
                    }
                    oldWorldObj.worldUICompoent = null;

                    objectDic[objectId] = newWorldObj;  // 1.左右2 2.左右2(刷新缓存到新对象上)
                }
            } else {
                // A first-seen object is registered, and its area (3×3 for a player city) is
                // marked as an obstruction at its tile.
                objectDic.Add(objectId, tileInfo.worldObject); //2.右左2
                var objectArea = tileInfo.worldObject.GetArea();
                AMapPhysic.Instance.AddObstruction(tilePos, objectArea);
            }
            // Keeps the current selection pointing at the live instance after a replacement.
            if (ANetModulesDataAtlas.currentWorldObject != null) {   //检测是否鼠标选中是该对象
                if (objectId == ANetModulesDataAtlas.currentWorldObject.dataBaseId) {
                    ANetModulesDataAtlas.currentWorldObject = allTileInfoDic[indexKey].worldObject; //（刷新ANetModulesDataAtlas缓存到新对象上）
                }
            }
        }

        //从我能看到的地块上面更新我相关的静态部队缓存
        myStaticTroops.Clear();
        // Scans every tile in the user's map and links each of the user's troops back to the
        // object it sits on, so distance sorting can read its tile position.
        var enumerator = AWorldMapLogic.myTileInfoDic.GetEnumerator();
        while (enumerator.MoveNext()) {
            TileInfo tileData = enumerator.Current.Value;
            List<WorldTroop> garrisonInfoList = tileData.worldObject.GetGarrissonInfoList();
            for (int i = 0; i < garrisonInfoList.Count; ++i) {
                var occupyInfo = garrisonInfoList[i];
                if (occupyInfo.playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId) {
                    occupyInfo.linkedWorldObj = tileData.worldObject;
                    myStaticTroops.Add(occupyInfo);
                }
            }
        }
        //从上到下Unit数据 更新针对我的静态队列缓存
        UpdateMyStaticTroops();
    }

    /// <summary>
    /// Returns the shared cached list itself, sorted in place, not a copy. Types other than ZhuZha,
    /// ZhuFang, Collected, Create and All give null. Both sort modes order descending.
    /// </summary>
    public static List<WorldTroop> GetMyStaticTroopsByType(GarrisonInfoType type, SortType sortType = SortType.None, int destx=0,int desty =0) {
        List<WorldTroop> myOccupys = null;
        switch (type) {
            case GarrisonInfoType.ZhuZha:
                myOccupys = myStaticTroopsZhuZha;
                break;
            case GarrisonInfoType.ZhuFang:
                myOccupys = myStaticTroopsZhuFang;
                break;
            case GarrisonInfoType.Collected:
                myOccupys = myStaticTroopsCollection;
                break;
            case GarrisonInfoType.Create:
                myOccupys = myStaticTroopsCreation;
                break;
            case GarrisonInfoType.All:
                myOccupys = myStaticTroops;
                break;
            default:
                break;
        }
        if (myOccupys != null) {
            if (sortType == SortType.Distance) {
                Vector2 dest = new Vector2(destx, desty);
                // Sorts by squared distance truncated to int, farthest first. With dest (0,0), a
                // troop at (3,4) scores 25 and one at (1,1) scores 2, so bd - ad = -23 and the
                // farther troop comes first.
                myOccupys.Sort((a, b) => {
                    int ad = (int)(dest - a.linkedWorldObj.linkedTile.tilePos).sqrMagnitude;
                    int bd = (int)(dest - b.linkedWorldObj.linkedTile.tilePos).sqrMagnitude;
                    return bd - ad; //降序
                });
            } else {  //默认以及Time 都是以开始时间排序
                // Sorts by start time cast to int, latest start first; SortType.None and StartTime
                // both end up here.
                myOccupys.Sort((a, b) => { 
                    int ast = (int)a.countdownInfo.start;
                    int bst = (int)b.countdownInfo.start;
                    return bst - ast; //降序
                });
            }
        }
        return myOccupys;
    }

    /// <summary>
    /// Only MAPSTATION, MAPGARRISON, MAPCOLLECT and CREATE troops go into a typed list. GRID_TUNDEN
    /// troops, which GetState reports as Collected, stay only in the full list. The joyId test
    /// repeats the owner filter already applied when the full list was built.
    /// </summary>
    public static void UpdateMyStaticTroops() {
        myStaticTroopsZhuZha.Clear();
        myStaticTroopsZhuFang.Clear();
        myStaticTroopsCollection.Clear();
        myStaticTroopsCreation.Clear();
        for (int i = 0; i < myStaticTroops.Count; ++i) {
            var occupy = myStaticTroops[i];
            long userJoyId = ANetModulesDataAtlas.userInfo.joyId;
            long occupyJoyId = occupy.playerArmy.playerInfo.joyId;
            if (occupy.countdownInfo.type == "MAPSTATION" && userJoyId == occupyJoyId) {
                myStaticTroopsZhuZha.Add(occupy);
            }
            if (occupy.countdownInfo.type == "MAPGARRISON" && userJoyId == occupyJoyId) {
                myStaticTroopsZhuFang.Add(occupy);
            }
            if (occupy.countdownInfo.type == "MAPCOLLECT" && userJoyId == occupyJoyId) {
                myStaticTroopsCollection.Add(occupy);
            }
            if (occupy.countdownInfo.type == "CREATE" && userJoyId== occupyJoyId) {
                myStaticTroopsCreation.Add(occupy);
            }
        }
    }
}
