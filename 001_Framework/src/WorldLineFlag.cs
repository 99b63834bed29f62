/*
 * Builds the client view of troops marching across the world map and of the flags drawn on their
 * routes. Static readers parse troop batches from the network into three lists and set dirty
 * flags. UpdateExpeditionLines later turns the dirty lists into drawn paths through
 * WorldExpeditionLine, draining the general world list at most five troops per call. Lines with
 * the same key share one WorldLineFlag, which is destroyed when the last linked line releases it.
 * GetCurrentTile and UpdateExpedition estimate where a troop is now: they cut its straight route
 * into grid-crossing segments, replay recorded speed changes, and spread the remaining countdown
 * over the rest of the route.
 */
using System.Collections.Generic;
using Framework;
using System;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// 远征队伍路线上的旗帜
/// </summary>
public class WorldLineFlag : WorldBaseObject
{
    public const string PathPrefab = "default/Game/Prefabs/WorldMap/armyflag";
    public const float FlagDepth = -2;

    /// <summary>
    /// Lines currently using this flag; the flag stays alive while this list is non-empty.
    /// </summary>
    protected List<WorldExpeditionLine> linkLineList = new List<WorldExpeditionLine>();

    public long key;

    public void AddLinkLine(WorldExpeditionLine linkLine)
    {
        linkLineList.Add(linkLine);
    }

    /// <summary>
    /// Drops one reference from the given line. List.Remove takes out only the first match, so a
    /// line added twice must call this twice. When no line remains, the flag leaves lineFlagDic and
    /// its GameObject is destroyed.
    /// </summary>
    public void CheckAutoDestroy(WorldExpeditionLine linkLine)
    {
        linkLineList.Remove(linkLine);
        if (linkLineList.Count == 0)
        {
            lineFlagDic.Remove(key);
            GameObject.Destroy(linkedTransform.gameObject);
        }
    }

    /// <summary>
    /// Registry of live flags by key, so lines that share a key reuse one flag object.
    /// </summary>
    public static Dictionary<long, WorldLineFlag> lineFlagDic = new Dictionary<long, WorldLineFlag>();
    /// <summary>
    /// For a known key, links the line to the existing flag. Otherwise it instantiates the flag
    /// prefab under the UI camera transform, links the line, and registers the new flag.
    /// </summary>
    public static WorldLineFlag Add(long key, WorldExpeditionLine wlineInfo)
    {
        WorldLineFlag flag = null;
        if (lineFlagDic.ContainsKey(key))
        {
            flag = lineFlagDic[key];
            flag.AddLinkLine(wlineInfo);
        }
        else
        {
            flag = new WorldLineFlag();
            GameObject go = GameObject.Instantiate(AResource.Load<UnityEngine.Object>(PathPrefab)) as GameObject;
            go.transform.SetParent(AUIManager.uiCameraxFrom);
            flag.linkedTransform = go.transform;
            flag.key = key;
            flag.AddLinkLine(wlineInfo);
            lineFlagDic.Add(key, flag);
        }

        return flag;
    }

    /// <summary>
    /// Clears only the registry; flag GameObjects already created are not destroyed by this call.
    /// </summary>
    public static void RemoveCache()
    {
        lineFlagDic.Clear();
    }

    #region 虚函数
    /// <summary>
    /// These overrides give the flag empty, zero or natural values in place of real map-object
    /// data.
    /// </summary>
    public override string GetPrefabPath()
    {
        return string.Empty;
    }
    public override string GetIconID()
    {
        return "";
    }
    public override WorldObjectBelong GetBelong()
    {
        return WorldObjectBelong.natural;
    }
    public override long GetUnionId()
    {
        return 0;
    }
    public override string GetUnionName()
    {
        return string.Empty;
    }
    public override Sprite GetUnionFlag()
    {
        return null;
    }
    public override string GetName()
    {
        return string.Empty;
    }
    public override int GetLevel()
    {
        return 0;
    }
    public override string GetUnionShortName()
    {
        return string.Empty;
    }
    public override Vector2 GetArea()
    {
        return Vector2.one;
    }
    #endregion

}

public static class WorldExpeditionLineUtils
{
    /// <summary>
    /// Linear search by lineID. On success, index is the first matching position; otherwise the
    /// method returns false with index -1.
    /// </summary>
    public static bool ContainsID(this List<WorldExpeditionLine> worldExpeditionLineList, long troopDataBaseID, out int index)
    {
        index = -1;
        for (int i = 0; i < worldExpeditionLineList.Count; i++)
        {
            if (worldExpeditionLineList[i].lineID == troopDataBaseID)
            {
                index = i;
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// 世界地图部队坐标信息
/// </summary>
public class WorldExpeditionTroop
{
    /// <summary>
    /// 数据库tribeid
    /// </summary>
    public long troopDataBaseId;
    /// <summary>
    /// 开始移动点
    /// </summary>
    public int startPosition;
    /// <summary>
    /// 目的点
    /// </summary>
    public int targetPosition;
    /// <summary>
    /// 部队移动速度
    /// </summary>
    public float speed;

    /// <summary>
    /// Set from a stream int where any nonzero value means true.
    /// </summary>
    public bool isJiJie;
    /// <summary>
    /// 远征状态的讨伐时链接对应的世界线段信息
    /// </summary>
    public WorldExpeditionLine linkedWorldLineInfo;

    //部队列表
    public List<PlayerTroop> playerTroopList = new List<PlayerTroop>();
    //队长信息
    public PlayerTroop leader;

    public byte troopId;
    public PlayerTroop getLeader()
    {
        return leader;
    }

    /// <summary>
    /// The WorldTroop shares leader and the same countdownInfo object with this troop, points back
    /// to it through linkedExpeditionQueue, and has no linked world object.
    /// </summary>
    public WorldTroop CovertToWorldTroop()
    {
        return new WorldTroop()
        {
            dataBaseId = this.troopDataBaseId,
            playerArmy = this.leader,
            countdownInfo = this.countdownInfo,
            linkedExpeditionQueue = this,
            linkedWorldObj = null
        };
    }

    /// <summary>
    /// 倒计时信息
    /// </summary>
    public BuildingTimer countdownInfo = new BuildingTimer();

    /// <summary>
    /// Speed changes recorded during the march, in stream order; UpdateExpedition replays them from
    /// countdownInfo.start.
    /// </summary>
    public List<SpeedNode> speedNodeList = new List<SpeedNode>();

    /// <summary>
    /// Both tile flags are read as bytes where only 1 means true.
    /// </summary>
    public bool isStartPosition4Tile = false;
    public bool isTargetPosition4Tile = false;

    /// <summary>
    /// Stream order: id, player troops, the isJiJie int, start position and its flag byte, target
    /// position and its flag byte, speed as text, speed nodes, countdown, then troopId. Any player
    /// troop flagged as leader becomes leader, and the last such one wins.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        troopDataBaseId = reader.ReadInt64();
        int playerTroopCount = reader.ReadInt32();
        playerTroopList.Clear();
        for (int i = 0; i < playerTroopCount; i++)
        {
            PlayerTroop pt = new PlayerTroop();
            pt.ReadFromNet(reader);
            if (pt.leader)
            {
                leader = pt;
            }
            playerTroopList.Add(pt);
        }
        isJiJie = (reader.ReadInt32() == 0 ? false : true);
        startPosition = reader.ReadInt32();
        isStartPosition4Tile = reader.ReadByte() == 1;
        targetPosition = reader.ReadInt32();
        isTargetPosition4Tile = reader.ReadByte() == 1;
        string strSpeed = reader.ReadString16();
        // Speed arrives as text and is parsed with the invariant culture, so the decimal point
        // reads the same on every device locale; if parsing fails, TryParse leaves speed at 0.
        float.TryParse(strSpeed, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out speed);
        speedNodeList.Clear();
        // The count variable is reused here for the number of speed nodes.
        playerTroopCount = reader.ReadInt32();
        for (int i = 0; i < playerTroopCount; i++)
        {
            SpeedNode sn = new SpeedNode();
            sn.ReadFromNet(reader);
            speedNodeList.Add(sn);
        }
        // Fills the existing countdownInfo object in place, so anything already holding it sees
        // the new values.
        countdownInfo.ReadFromNet(reader);

        troopId = reader.ReadByte();
    }

    /// <summary>
    /// Estimates the troop's current map point. The straight line between the centres of the start
    /// and target tiles is cut wherever it crosses an integer grid line, and the points are ordered
    /// by distance from the start tile. Each point then gets the length of the segment after it,
    /// and UpdateExpedition picks the segment the elapsed time falls in. The returned point can be
    /// fractional.
    /// </summary>
    public Vector2 GetCurrentTile()
    {
        Vector2 point1Tile = MapTool.Position2Coordinate(startPosition);
        Vector2 point2Tile = MapTool.Position2Coordinate(targetPosition);
        int point1X = (int)point1Tile.x;
        int point1Y = (int)point1Tile.y;
        int point2X = (int)point2Tile.x;
        int point2Y = (int)point2Tile.y;

        List<LinePointInfo> crossCoords = new List<LinePointInfo>();
        float point1CenterX = point1X + 0.5f;
        float point1CenterY = point1Y + 0.5f;
        float point2CenterX = point2X + 0.5f;
        float point2CenterY = point2Y + 0.5f;

        LinePointInfo sourcePointInfo = new LinePointInfo(point1Tile);
        float gridDistance = MapTool.Tile2WorldDistance(point1Tile, point2Tile);
        sourcePointInfo.isReSpeed = AMapPhysic.Instance.isReSpeed(point1X, point1Y);
        crossCoords.Add(sourcePointInfo);

        LinePointInfo targetPointInfo = new LinePointInfo(point2Tile);
        targetPointInfo.isReSpeed = AMapPhysic.Instance.isReSpeed(point2X, point2Y);
        targetPointInfo.gridDistance = gridDistance;
        crossCoords.Add(targetPointInfo);

        // Diagonal route: both x and y crossings are collected. From tile (0,0) to (3,1) the
        // centres are (0.5,0.5) and (3.5,1.5). The x crossings at x=1,2,3 give y≈0.667, 1.0 and
        // 1.333, and the y crossing at y=1 gives x=2.0, so the corner (2,1) is added twice.
        if (point1CenterX != point2CenterX && point1CenterY != point2CenterY)
        {
            if (point1CenterX < point2CenterX)
            {
                for (int x = (int)(point1CenterX) + 1; x < point2CenterX; x++)
                {
                    float tempY = (x - point1CenterX) * (point2CenterY - point1CenterY) / (point2CenterX - point1CenterX) + point1CenterY;
                    Vector2 tempVector2 = new Vector2(x, tempY);
                    LinePointInfo tmeplinePointInfo = new LinePointInfo(tempVector2);
                    float WorldDistance = Vector2.Distance(tempVector2, point1Tile);
                    tmeplinePointInfo.gridDistance = WorldDistance;
                    crossCoords.Add(tmeplinePointInfo);
                }
            }
            else
            {
                // Here the loop runs up from the lower x, but y is still interpolated from point1,
                // so the points lie on the same line.
                for (int x = (int)(point2CenterX) + 1; x < point1CenterX; x++)
                {
                    float tempY = (x - point1CenterX) * (point2CenterY - point1CenterY) / (point2CenterX - point1CenterX) + point1CenterY;
                    Vector2 tempVector2 = new Vector2(x, tempY);
                    LinePointInfo tmeplinePointInfo = new LinePointInfo(tempVector2);
                    float WorldDistance = Vector2.Distance(tempVector2, point1Tile);
                    tmeplinePointInfo.gridDistance = WorldDistance;
                    crossCoords.Add(tmeplinePointInfo);
                }
            }
            if (point1CenterY < point2CenterY)
            {

                for (int y = (int)(point1CenterY) + 1; y < point2CenterY; y++)
                {
                    float tempX = (y - point1CenterY) * (point2CenterX - point1CenterX) / (point2CenterY - point1CenterY) + point1CenterX;
                    Vector2 tempVector2 = new Vector2(tempX, y);
                    LinePointInfo tmeplinePointInfo = new LinePointInfo(tempVector2);
                    float WorldDistance = Vector2.Distance(tempVector2, point1Tile);
                    tmeplinePointInfo.gridDistance = WorldDistance;
                    crossCoords.Add(tmeplinePointInfo);
                }
            }
            else
            {

                for (int y = (int)(point2CenterY) + 1; y < point1CenterY; y++)
                {
                    float tempX = (y - point1CenterY) * (point2CenterX - point1CenterX) / (point2CenterY - point1CenterY) + point1CenterX;
                    Vector2 tempVector2 = new Vector2(tempX, y);
                    LinePointInfo tmeplinePointInfo = new LinePointInfo(tempVector2);
                    float WorldDistance = Vector2.Distance(tempVector2, point1Tile);
                    tmeplinePointInfo.gridDistance = WorldDistance;
                    crossCoords.Add(tmeplinePointInfo);
                }
            }
        }
        else if (point1CenterX == point2CenterX)
        {
            float tempX = point1CenterX;
            if (point1CenterY < point2CenterY)
            {
                for (int y = (int)(point1CenterY) + 1; y < point2CenterY; y++)
                {
                    Vector2 tempVector2 = new Vector2(tempX, y);
                    LinePointInfo tmeplinePointInfo = new LinePointInfo(tempVector2);
                    float WorldDistance = Vector2.Distance(tempVector2, point1Tile);
                    tmeplinePointInfo.gridDistance = WorldDistance;
                    crossCoords.Add(tmeplinePointInfo);
                }
            }
            else
            {
                for (int y = (int)(point2CenterY) + 1; y < point1CenterY; y++)
                {
                    Vector2 tempVector2 = new Vector2(tempX, y);
                    LinePointInfo tmeplinePointInfo = new LinePointInfo(tempVector2);
                    float WorldDistance = Vector2.Distance(tempVector2, point1Tile);
                    tmeplinePointInfo.gridDistance = WorldDistance;
                    crossCoords.Add(tmeplinePointInfo);
                }
            }

        }
        else if (point1CenterY == point2CenterY)
        {
            float tempY = point1CenterY;
            if (point1CenterX < point2CenterX)
            {
                for (int x = (int)(point1CenterX) + 1; x < point2CenterX; x++)
                {
                    Vector2 tempVector2 = new Vector2(x, tempY);
                    LinePointInfo tmeplinePointInfo = new LinePointInfo(tempVector2);
                    float WorldDistance = Vector2.Distance(tempVector2, point1Tile);
                    tmeplinePointInfo.gridDistance = WorldDistance;
                    crossCoords.Add(tmeplinePointInfo);
                }
            }
            else
            {

                for (int x = (int)(point2CenterX) + 1; x < point1CenterX; x++)
                {
                    Vector2 tempVector2 = new Vector2(x, tempY);
                    LinePointInfo tmeplinePointInfo = new LinePointInfo(tempVector2);
                    float WorldDistance = Vector2.Distance(tempVector2, point1Tile);
                    tmeplinePointInfo.gridDistance = WorldDistance;
                    crossCoords.Add(tmeplinePointInfo);
                }
            }
        }
        // Exchange sort by gridDistance ascending, so points run from start to target. At this
        // stage the distances are measured from the start tile's corner coordinates, not its
        // centre.
        for (int i = 0; i < crossCoords.Count - 1; i++)
        {
            for (int j = i + 1; j < crossCoords.Count; j++)
            {
                float pre = crossCoords[i].gridDistance;
                float last = crossCoords[j].gridDistance;
                if (pre > last)
                {
                    LinePointInfo tempPreInfo = crossCoords[i];
                    LinePointInfo tempLastInfo = crossCoords[j];
                    crossCoords[i] = tempLastInfo;
                    crossCoords[j] = tempPreInfo;
                }
            }
        }

        // Rewrites gridDistance from distance-from-start into the tile-space length to the next
        // point, and sets worldDistance to the matching world length; this pass does not touch the
        // last point.
        for (int i = 0; i < crossCoords.Count - 1; i++)
        {
            LinePointInfo left = crossCoords[i];
            LinePointInfo right = crossCoords[i + 1];
            float length = Vector2.Distance(left.point, right.point);
            left.gridDistance = length;
            float worldDistance = MapTool.Tile2WorldDistance(right.point, left.point);
            left.worldDistance = worldDistance;
        }
        int index = UpdateExpedition(crossCoords);
        return crossCoords[index].point;
    }


    /// <summary>
    /// Returns the index of the point that starts the segment containing the current moment,
    /// inserting split points into crossCoords on the way. Each speed node covers the time since
    /// the previous node (or since the countdown start) at its speed; that much tile distance is
    /// consumed from the path, and those segments get times from their average speed. The rest of
    /// the countdown is then spread over the remaining segments, with re-speed segments slower.
    /// </summary>
    public int UpdateExpedition(List<LinePointInfo> crossCoords)
    {
        float normalspeed = speed;
        float reSpeed = speed / 2;
        BuildingTimer timer = countdownInfo;
        float lastTime = timer.last;
        // leftTime is the remaining countdown, and lastTime is the full duration.
        float leftTime = lastTime - (timer.now - timer.start);
        float timetTick = 0;
        int startIndex = 0;
        int tempStartIndex = 0;
        long startTime = countdownInfo.start;
        for (int i = 0; i < speedNodeList.Count; i++)
        {
            SpeedNode ss = speedNodeList[i];
            // A node with the same time as the previous one adds no distance and is skipped.
            float speedUseTime = ss.time - startTime;
            if (speedUseTime != 0)
            {
                float s = ss.speed;
                float gridDistance = speedUseTime * s;
                startTime = ss.time;
                ss.gridDistance = gridDistance;
                float rdistanceTemp = 0;

                for (int j = startIndex; j < crossCoords.Count - 1; j++)
                {
                    LinePointInfo pointInfo = crossCoords[j];
                    LinePointInfo pointInfo1 = crossCoords[j + 1];
                    float distanceTemp = crossCoords[j].gridDistance;
                    rdistanceTemp += distanceTemp;
                    // gg is how far the accumulated length overshoots the distance covered; the
                    // 0.001 tolerance treats tiny float differences as landing exactly on a point.
                    float gg = rdistanceTemp - gridDistance;
                    if (gg > 0.001)
                    {
                        float preDistance = rdistanceTemp - distanceTemp;
                        float left = gridDistance - preDistance;

                        float right = distanceTemp - left;
                        // Splits the segment in the ratio left:right, so the section formula puts
                        // the new point at left/(left+right) along it. For a segment of length 2
                        // with left 0.5, right is 1.5, rate is 1/3, and the point lands a quarter
                        // of the way from p1 to p2.
                        float rate = left / right;
                        float p1X = pointInfo.point.x;
                        float p1Y = pointInfo.point.y;

                        float p2X = pointInfo1.point.x;
                        float p2Y = pointInfo1.point.y;
                        float pX = (p1X + rate * p2X) / (1 + rate);
                        float pY = (p1Y + rate * p2Y) / (1 + rate);

                        LinePointInfo tempInfo = new LinePointInfo(new Vector2(pX, pY));
                        tempInfo.gridDistance = distanceTemp - left;
                        tempInfo.worldDistance = MapTool.Tile2WorldDistance(tempInfo.point, pointInfo1.point);

                        pointInfo.gridDistance = left;
                        pointInfo.worldDistance = MapTool.Tile2WorldDistance(pointInfo.point, tempInfo.point);

                        // Inserting after j shifts later points, so the next node resumes from the
                        // inserted point at j+1.
                        crossCoords.Insert(j + 1, tempInfo);

                        // The segments from tempStartIndex up to startIndex-1 are the ones this
                        // node covered.
                        tempStartIndex = startIndex;
                        startIndex = j + 1;

                        break;
                    }
                    else if (System.Math.Abs(gg) <= 0.001)
                    {
                        tempStartIndex = startIndex;
                        startIndex = j + 1;
                        break;
                    }
                }

                // Times within this node's span are proportional to world length. avgSpeed is
                // world length over the node's time, and each segment's useTime is its world
                // length over avgSpeed, so the times add up to speedUseTime.
                float length = 0;
                for (int j = tempStartIndex; j < startIndex; j++)
                {
                    float worldDistance = crossCoords[j].worldDistance;
                    length += worldDistance;
                }
                float avgSpeed = length / speedUseTime;
                for (int j = tempStartIndex; j < startIndex; j++)
                {
                    float worldDistance = crossCoords[j].worldDistance;
                    crossCoords[j].useTime = worldDistance / avgSpeed;
                    crossCoords[j].timeTick = timetTick;
                    timetTick += crossCoords[j].useTime;
                }
            }
        }
        float normalLength = 0;
        float reSpeedLength = 0;
        for (int j = startIndex; j < crossCoords.Count; j++)
        {
            LinePointInfo coordInfo = crossCoords[j];
            float worldDistance = coordInfo.worldDistance;
            if (coordInfo.isReSpeed)
            {
                reSpeedLength += worldDistance;
            }
            else
            {
                normalLength += worldDistance;
            }
        }
        // Time left for the uncovered part of the path after all speed nodes.
        float tempLeftTime = lastTime - timetTick;
        if (reSpeedLength == 0)
        {
            normalspeed = normalLength / tempLeftTime;
        }
        else
        {
            // A first guess gives all the remaining time to normal segments, and re-speed runs at
            // half that guess; normal speed is then recomputed from the time left over. Example:
            // normal 10, re-speed 2, time 12 gives a guess of 0.833, reSpeed 0.417, re-speed time
            // 4.8, normal time 7.2 and normalspeed 1.389, so 7.2 plus 4.8 fills the 12.
            normalspeed = normalLength / tempLeftTime;
            reSpeed = normalspeed / 2;
            float tempReSpeedUseTime = reSpeedLength / reSpeed;
            float tempLastTime = tempLeftTime - tempReSpeedUseTime;
            normalspeed = normalLength / tempLastTime;
        }
        for (int j = startIndex; j < crossCoords.Count; j++)
        {
            LinePointInfo pointInfo = crossCoords[j];
            if (pointInfo.isReSpeed)
            {
                pointInfo.useTime = pointInfo.worldDistance / reSpeed;
            }
            else
            {
                pointInfo.useTime = pointInfo.worldDistance / normalspeed;
            }
            pointInfo.timeTick = timetTick;
            timetTick += pointInfo.useTime;
        }
        int index = 0;
        // A segment is searched only when the remaining time lies within the countdown. The chosen
        // index is the point just before the first one whose start time is later than the elapsed
        // time. Otherwise, or when no such point exists, index 0 is returned.
        if (leftTime >= 0 && leftTime <= lastTime)
        {
            float passTime = lastTime - leftTime;
            for (int m = 0; m < crossCoords.Count; m++)
            {
                if (passTime < crossCoords[m].timeTick)
                {
                    index = m - 1;
                    break;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// 是否包含自己
    /// </summary>
    public bool Contains(long joyID)
    {
        // Matches the id against each player troop's playerInfo.joyId.
        for (int i = 0; i < playerTroopList.Count; i++)
        {
            if (playerTroopList[i].playerInfo.joyId == joyID)
                return true;
        }
        return false;
    }

    #region 静态方法
    /// <summary>
    /// Troops that include the current user, troops heading for the user's tiles, and a queue of
    /// other world troops waiting to be drawn.
    /// </summary>
    public static List<WorldExpeditionTroop> myExpeditionTroopList = new List<WorldExpeditionTroop>();
    public static List<WorldExpeditionTroop> attackMeExpeditionTroopList = new List<WorldExpeditionTroop>();
    public static List<WorldExpeditionTroop> worldExpeditionTroopList = new List<WorldExpeditionTroop>();

    /// <summary>
    /// 读取世界部队坐标变化数据
    /// </summary>
    /// <param name="reader"></param>
    public static void ReadWorldExpeditionTroops(NetStream reader)
    {
        // The list is emptied before reading. A troop id repeated within one message replaces the
        // earlier entry in its position, so the list ends with one entry per id.
        worldExpeditionTroopList.Clear();
        int count = reader.ReadInt32();
        for (int n = 0; n < count; n++)
        {
            WorldExpeditionTroop wexpeditioninfo = new WorldExpeditionTroop();
            wexpeditioninfo.ReadFromNet(reader);
            //世界中有已改变的进行逻辑改变
            lock (worldExpeditionTroopList)
            {
                // Locking the list pairs with the lock in UpdateExpeditionLines around
                // RemoveRange.
                bool find = false;
                for (int j = 0; j < worldExpeditionTroopList.Count; j++)
                {
                    if (wexpeditioninfo.troopDataBaseId == worldExpeditionTroopList[j].troopDataBaseId)
                    {
                        worldExpeditionTroopList[j] = wexpeditioninfo;
                        find = true;
                        break;
                    }
                }
                if (find == false)
                {
                    worldExpeditionTroopList.Add(wexpeditioninfo);
                }
            }
        }
        // UpdateExpeditionLines draws the new batch over several calls.
        worldDirty = true;
    }

    /// <summary>
    /// Dirty flags set by the readers and cleared by UpdateExpeditionLines.
    /// </summary>
    public static bool myselfDirty = false;
    public static bool worldDirty = false;


    /// <summary>
    /// 读取我相关的部队坐标变化数据
    /// </summary>
    /// <param name="reader"></param>
    public static void ReadMyInfluencedExpeditionTroops(NetStream reader)
    {
        // Both lists are rebuilt from scratch on every message.
        myExpeditionTroopList.Clear();
        attackMeExpeditionTroopList.Clear();
        int inflCount = reader.ReadInt32();
        ADebug.Log("跟我有关的部队发生了变化" + inflCount);
        for (int n = 0; n < inflCount; n++)
        {
            WorldExpeditionTroop wexpeditioninfo = new WorldExpeditionTroop();
            wexpeditioninfo.ReadFromNet(reader);
            //pt在读入的时候已经判断出是否为队长
            if (wexpeditioninfo.Contains(ANetModulesDataAtlas.userInfo.joyId))
            {
                myExpeditionTroopList.Add(wexpeditioninfo);
            }
            else
            {
                // A troop that does not include the user counts as an attack only when the user
                // has no union or the leader's union differs, and the troop's target tile is one
                // of the user's tiles. It then also gets an AttackMeRadar timer keyed by its id.
                // When the user is in a union, a troop without a leader is skipped.
                if (ANetModulesDataAtlas.userInfo.unionId == 0 || (wexpeditioninfo.getLeader() != null && wexpeditioninfo.getLeader().playerInfo.unionId != ANetModulesDataAtlas.userInfo.unionId))
                {
                    long key = MapTool.MakeKey(MapTool.Position2Coordinate(wexpeditioninfo.targetPosition));
                    if (AWorldMapLogic.myTileInfoDic.ContainsKey(key))
                    {
                        attackMeExpeditionTroopList.Add(wexpeditioninfo);
                        GameTimerManager.Add(wexpeditioninfo.troopDataBaseId.ToString(), wexpeditioninfo.countdownInfo, GameTimerType.AttackMeRadar, null);
                    }
                }
            }
            // Set inside the loop, so an empty message leaves myselfDirty unchanged, while the
            // notification below fires in every case.
            myselfDirty = true;
        }
        ANotifications.OnAttackMeTroopChanged();
    }

    /// <summary>
    /// Meant to be called repeatedly. Own and attacking troops are all redrawn at once when dirty,
    /// while the world queue is drained at most five per call. With 12 queued troops, three calls
    /// draw 5, 5 and 2, and the third clears worldDirty.
    /// </summary>
    public static void UpdateExpeditionLines()
    {
        if (myselfDirty)
        {
            for (int i = 0; i < myExpeditionTroopList.Count; i++)
            {
                WorldExpeditionLine.GenerateOrUpdatePath(myExpeditionTroopList[i]);
            }
            for (int i = 0; i < attackMeExpeditionTroopList.Count; i++)
            {
                WorldExpeditionLine.GenerateOrUpdatePath(attackMeExpeditionTroopList[i]);
            }
            myselfDirty = false;
        }
        //开始绘制线
        if (worldDirty)
        {
            int tempCouont = worldExpeditionTroopList.Count < 5 ? worldExpeditionTroopList.Count : 5;
            for (int i = 0; i < tempCouont; i++)
            {
                WorldExpeditionLine.GenerateOrUpdatePath(worldExpeditionTroopList[i]);
            }
            lock (worldExpeditionTroopList)
            {
                worldExpeditionTroopList.RemoveRange(0, tempCouont);
            }
            if (worldExpeditionTroopList.Count == 0)
            {
                worldDirty = false;
            }
        }
    }

    /// <summary>
    /// Removes only the first troop in the user's own list with this id, along with its drawn path;
    /// ids not in that list leave the paths untouched.
    /// </summary>
    public static void OnEndExpedition(long key)
    {
        for (int i = 0; i < myExpeditionTroopList.Count; i++)
        {
            WorldExpeditionTroop expeditiontInfo = myExpeditionTroopList[i];
            if (expeditiontInfo.troopDataBaseId == key)
            {
                myExpeditionTroopList.Remove(expeditiontInfo);
                WorldExpeditionLine.RemovePath(key);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the live list, so later calls to ReadMyInfluencedExpeditionTroops clear and refill
    /// what callers hold.
    /// </summary>
    public static List<WorldExpeditionTroop> GetSelfExpeditionInfoList()
    {
        return myExpeditionTroopList;
    }
    #endregion

    /// <summary>
    /// Tears down the linked route line when one exists.
    /// </summary>
    internal void Destroy()
    {
        if (linkedWorldLineInfo != null)
        {
            linkedWorldLineInfo.Destory();
        }
    }
}

public class ExpeditionSoldier
{
    public string soldierFixedId;
    public int soldierCount;
    public int soldierRow;
    public int soldierCol;
    public int soldierMaxCount;

    public ExpeditionSoldier()
    {

    }
    /// <summary>
    /// Copies all five fields.
    /// </summary>
    public ExpeditionSoldier(ExpeditionSoldier other)
    {
        soldierFixedId = other.soldierFixedId;
        soldierCount = other.soldierCount;
        soldierRow = other.soldierRow;
        soldierCol = other.soldierCol;
        soldierMaxCount = other.soldierMaxCount;
    }

    /// <summary>
    /// soldierCol is not in the stream and is always 1 after reading; soldierMaxCount is not read
    /// and keeps its value.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        soldierFixedId = reader.ReadString16();
        soldierCount = reader.ReadInt32();
        soldierRow = reader.ReadInt32();
        soldierCol = 1;
    }
}

public class PlayerTroop
{
    public bool leader;
    public byte troopId;

    /// <summary>
    /// Marks this entry as leader and copies the identity and union fields into the existing
    /// playerInfo object.
    /// </summary>
    public void FillData(PlayerInfo info)
    {
        leader = true;
        playerInfo.joyId = info.joyId;
        playerInfo.unionId = info.unionId;
        playerInfo.playerName = info.playerName;
        playerInfo.playerLevel = info.playerLevel;
        playerInfo.unionName = info.unionName;
        playerInfo.unionIcon = info.unionIcon;
    }

    public PlayerInfo playerInfo = new PlayerInfo();

    public List<Troop> troopList = new List<Troop>();

    /// <summary>
    /// Sums soldier counts over all troops into a long.
    /// </summary>
    public long GetTroopCount()
    {
        long count = 0;
        for (int i = 0; i < troopList.Count; i++)
        {
            count += troopList[i].count;
        }
        return count;
    }

    public List<ExpeditionSoldier> GetExpeditionSoldier()
    {
        List<ExpeditionSoldier> tempList = new List<ExpeditionSoldier>();

        for (int i = 0; i < troopList.Count; i++)
        {
            ExpeditionSoldier mm = troopList[i].ToExpeditionSoldier();
            tempList.Add(mm);
        }
        return tempList;
    }

    /// <summary>
    /// Stream order: leader byte where 1 means true, troopId, player info, troop count, then the
    /// troops.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        leader = reader.ReadByte() == 1;
        troopId = reader.ReadByte();
        playerInfo.ReadFromNet(reader);
        troopList.Clear();
        int trooperCount = reader.ReadInt32();
        for (int i = 0; i < trooperCount; i++)
        {
            Troop troop = new Troop();
            troop.ReadFromNet(reader);
            troopList.Add(troop);
        }
        // Sorts by row descending, so rows 1,3,2 become 3,2,1. List.Sort is unstable, so troops
        // with equal rows may not keep their stream order.
        troopList.Sort((Troop a, Troop b) => { return b.row - a.row; });
    }
}
