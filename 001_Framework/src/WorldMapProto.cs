/*
 * Reads the reply listing the visible area's map objects into AWorldMapLogic. Each entry's
 * position becomes a tile key. A known tile's TileInfo is read into in place. A new tile is
 * stored, with its obstruction added, only when it carries an object. The handler registered for
 * the same id with role 1 then redraws the visible buildings if the world scene is showing.
 */
using UnityEngine;
using Framework;

/// <summary>
/// 世界地图请求的回包：10 可见区域的地图物体（请求见 AWorldMapLogic.RequestVisibleBuilding）
/// </summary>
class WorldMapProto
{
    /// <summary>
    /// 10：错误码，物体数，每个物体：位置（一维），TileInfo（物体ID、类型、物体数据）
    /// </summary>
    [Net(0, 0, 10)]
    public static void ReceiveVisibleBuilding(NetStream reader)
    {
        byte errCode = reader.ReadByte();
        // Any non-zero error code drops the whole reply, including the first-receive events.
        if (0 != errCode)
            return;

        AWorldMapLogic logic = AWorldMapLogic.instance;
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            Vector2 tilePos = MapTool.Position2Coordinate(reader.ReadInt32());
            long key = MapTool.MakeKey(tilePos);
            TileInfo tileInfo;
            // Existing entries are updated in place, so their obstruction is added only when they
            // first appear.
            bool isNew = !logic.tileInfoDic.TryGetValue(key, out tileInfo);
            if (isNew)
            {
                tileInfo = new TileInfo(tilePos, null);
            }
            tileInfo.ReadFromNet(reader);
            WorldBaseObject worldObject = tileInfo.worldObject;
            // A new tile with no object is never stored, while a known tile whose object this read
            // cleared stays in the dictionary.
            if (worldObject == null)
            {
                continue;
            }
            if (isNew)
            {
                logic.tileInfoDic.Add(key, tileInfo);
                AMapPhysic.Instance.AddObstruction(tilePos, worldObject.GetArea());
            }
            // Keyed by the object's database id, so a later entry with the same id replaces the
            // earlier one.
            logic.worldObejctDic[worldObject.dataBaseId] = worldObject;
            if (worldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine)
            {
                // Only tiles whose object belongs to the user go into myTileInfoDic; entries are
                // added or replaced here, never removed.
                AWorldMapLogic.myTileInfoDic[key] = tileInfo;
            }
        }
        logic.InvokeFirstReceiveEvents();
    }

    [Net(0, 1, 10)]
    public static void ReceiveVisibleBuilding_Event(NetStream reader)
    {
        if (ASceneManager.Instance.isInWorld)
        {
            AWorldMapLogic.instance.SetAllUIVisible(true);
            AWorldMapLogic.instance.UpdateVisibleBuilding();
        }
    }
}
