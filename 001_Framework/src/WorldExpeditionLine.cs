/*
 * Draws and animates troop marches on the world map. Each WorldExpeditionLine ties one
 * WorldExpeditionTroop to a path object and an army sprite that slides from the start tile centre
 * to the target tile centre. GenerateOrUpdatePath is the entry point: it classifies the troop with
 * GetLineType, then either builds a new line (constructor, then SetLeftTime) or refreshes an
 * existing one through UpdateExpedition, raising the static create or change event. The
 * constructor cuts the straight route at every grid line it crosses, and UpdateExpedition gives
 * each piece a start tick and a duration from the troop's speed nodes and countdown. Update,
 * called per frame, turns elapsed time into a position, a Progress fraction and a move of the army
 * in UI space, while all live lines sit in the static worldExpeditionLineList, which is trimmed by
 * distance once it reaches the map's path limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Framework;


/// <summary>
/// Registers as a WorldBaseObject of type MAP_CELL_TYPE_PATH, so the map can ask it for name,
/// level, union and ownership like any other tile object; those answers come from the leader of
/// linkExpedition when one is linked, and fall back to fixed defaults otherwise.
/// </summary>
public class WorldExpeditionLine : WorldBaseObject
{
    /// <summary>
    /// Resource paths passed to AResource.Load: PathPrefab supplies the object carrying
    /// WorldPathLogic, PathArmyPrefab2 is instantiated for GOTOSPY and BACKSPY countdowns, and
    /// PathArmyPrefab for every other countdown type.
    /// </summary>
    public static readonly string PathPrefab = "default/Game/Prefabs/WorldMap/Path"; 
    public static readonly string PathArmyPrefab = "default/Game/Prefabs/WorldMap/luoxuanjiang-ceshi";           //军队 
    public static readonly string PathArmyPrefab2 = "default/Game/Prefabs/WorldMap/UAV";         //无人机
    /// <summary>
    /// Instantiated under the army sprite by SetArmyAttacked and destroyed one second later.
    /// </summary>
    public static readonly string ArmyAttackedEffectPrefab = "default/Game/Prefabs/WorldMap/armyAttacked";

    /// <summary>
    /// Registry of lines added by GenerateOrUpdatePath and searched by lineID in GetExistingLine,
    /// RemovePath and GetPathWithKey; Destory by itself does not remove a line from it, so callers
    /// remove entries themselves.
    /// </summary>
    public static List<WorldExpeditionLine> worldExpeditionLineList = new List<WorldExpeditionLine>();

    //line Color Type
    public enum LineType
    {
        Line_White = 0,     //默认颜色
        Line_Green = 1,     //自己军队
        Line_Blue = 2,      //自己联盟军队
        Line_Red = 3,       //敌人
        Line_JiJie = 4,     //支援    
        Line_Max = 5,       //5种，
        /// <summary>
        /// GetLineType returns this when the target tile is not in the map's tile dictionary and
        /// the troop is not a JiJie troop; GenerateOrUpdatePath then returns without creating or
        /// updating anything.
        /// </summary>
        Line_falure = 6     //无效的线路
    }

    /// <summary>
    /// Set from the troop's troopDataBaseId; every lookup in the static helpers matches on this
    /// value.
    /// </summary>
    public long lineID;                                     //线路ID，对应队伍id
    /// <summary>
    /// Holds the start tile centre in tile units (tile index plus 0.5) and startingWorldPos its
    /// world position; eTiledPos and eTiledWorldPos are the same pair for the target tile.
    /// </summary>
    public Vector2 startingCoordinate;                         //出发点坐标
    public Vector3 startingWorldPos;
    public Vector2 eTiledPos;                                 //终点坐标（所在格子）
    public Vector3 eTiledWorldPos;

    /// <summary>
    /// Both are seconds taken from the troop's countdownInfo; passed time is totalTime minus
    /// leftTime, and Update lowers leftTime by deltaTime on each call while the army is on a
    /// segment.
    /// </summary>
    public float totalTime;                                 //总时间
    public float leftTime;                                  //剩余时间

    public LineType lineType;                               //线路类别
    public GameObject lineObj;                              //线路游戏对象
    /// <summary>
    /// Receives Progress on every Update; SetVisible reaches its meshTransA and meshTransB
    /// renderers whenever lineObj is set, so it must be assigned together with lineObj.
    /// </summary>
    public WorldPathLogic lineLogic;                        //逻辑脚本
    public GameObject lineArmy;                             //线路上的军队

    /// <summary>
    /// Scratch value written only while GenerateOrUpdatePath trims the list: the sum of
    /// perpendicular distances from this route to the camera-centre tile and to the main castle
    /// tile.
    /// </summary>
    public float weight;

    /// <summary>
    /// World distance from start to target centre, used as the denominator of Progress.
    /// </summary>
    protected float totalDistance;
    public Vector3 currentPosition;
    
    /// <summary>
    /// Holds the same list reference as the troop; UpdateExpedition compares its count with the
    /// incoming troop's list to decide whether segment timings must be rebuilt.
    /// </summary>
    public List<SpeedNode> speedNodeList;
    /// <summary>
    /// World units per second on ordinary segments and on segments flagged isReSpeed; reSpeedV is
    /// kept at half of a normal-speed estimate.
    /// </summary>
    protected float normalSpeed;
    protected float reSpeedV;
    
    /// <summary>
    /// Route points in travel order. After construction each entry's gridDistance and worldDistance
    /// describe the segment to the next entry, timeTick is the passed time at which the army
    /// reaches it and useTime is how long its segment takes.
    /// </summary>
    public List<LinePointInfo> crossCoords = new List<LinePointInfo>();
    /// <summary>
    /// Index of the segment the army is on; Update advances it by at most one per call, and any
    /// value outside 0 to Count-1 makes Update report the start position without changing Progress.
    /// </summary>
    protected int crossIndex = 0;
    
    /// <summary>
    /// False until the first UpdateExpedition, which forces the first timing build even when the
    /// node counts match.
    /// </summary>
    protected bool isInit = false;
    public Color lineColor = Color.white;       //线路的颜色,需要知道是否是联盟线，自己攻击的线路，铁通还是红色

    public WorldExpeditionTroop linkExpedition;

    //事件
    public delegate void OnCreateDelegate(WorldExpeditionLine wLineInfo);
    /// <summary>
    /// The three events are static and shared by every line: OnCreateEvent fires after
    /// GenerateOrUpdatePath registers a new line, OnChangeEvent after it refreshes an existing one,
    /// and OnDestoryEvent at the start of Destory.
    /// </summary>
    public static event OnCreateDelegate OnCreateEvent;

    public delegate void OnChangeDelegate(WorldExpeditionLine wLineInfo);
    public static event OnChangeDelegate OnChangeEvent;

    public delegate void OnDestoryDelegate(WorldExpeditionLine wLineInfo);
    public static event OnDestoryDelegate OnDestoryEvent;

    /// <summary>
    /// When true, Update calls Destory as soon as Progress reaches 1.
    /// </summary>
    public bool autoRelease = false;
    public bool isInBattle = false;
    public Timer expeditionTimer = null;

    private float progress;
    /// <summary>
    /// Fraction of the world distance already covered, written by Update from summed segment
    /// lengths and forwarded to lineLogic.
    /// </summary>
    public float Progress
    {
        get { return progress; }
        set { progress = value; }
    }

    /// <summary>
    /// Static parent of every army sprite, created by the first constructed line under the map's
    /// worldUIRoot and moved to first place among its siblings.
    /// </summary>
    public static Transform uiLineRoot = null;

    /// <summary>
    /// 构造函数
    /// </summary>
    public WorldExpeditionLine()
    {
        // Sets only the object type; crossCoords stays empty and no army exists, so only the troop
        // constructor produces a drawable route.
        objectType = WorldObjectType.MAP_CELL_TYPE_PATH;
    }

    /// <summary>
    /// Builds the whole route for one troop. It needs AWorldMapLogic.instance with a worldUIRoot
    /// and a troop whose speedNodeList and countdownInfo are set, because UpdateExpedition at the
    /// end reads both.
    /// </summary>
    public WorldExpeditionLine (WorldExpeditionTroop expedtionTroop, LineType ltype)
    {
        objectType = WorldObjectType.MAP_CELL_TYPE_PATH;

        this.linkExpedition = expedtionTroop;
        this.lineID = expedtionTroop.troopDataBaseId;
        this.lineType = ltype;

        // MapTool converts the troop positions to tile coordinates; the integer parts are taken as
        // tile indices.
        Vector2 startingCoord = MapTool.Position2Coordinate(this.linkExpedition.startPosition);
        Vector2 eTiledCoord = MapTool.Position2Coordinate(this.linkExpedition.targetPosition);
        int startX = (int)startingCoord.x;
        int startY = (int)startingCoord.y;

        int endX = (int)eTiledCoord.x;
        int endY = (int)eTiledCoord.y;

        float totalTime = this.linkExpedition.countdownInfo.last;
        float passedTime = this.linkExpedition.countdownInfo.now - this.linkExpedition.countdownInfo.start;
        float leftTime = totalTime - passedTime;
        float troopSpeed = this.linkExpedition.speed;

        long startTileKey = MapTool.MakeKey(startingCoord);
        // Adding 0.5 moves to the tile centre, so tile (2, 3) becomes (2.5, 3.5) and the route
        // runs centre to centre.
        float startTileCenterX = startX + 0.5f;
        float startTileCenterY = startY + 0.5f;

        long eTiledKey = MapTool.MakeKey(eTiledCoord);
        float endTileCenterX = endX + 0.5f;
        float endTileCenterY = endY + 0.5f;

        this.startingCoordinate = new Vector2(startTileCenterX, startTileCenterY);
        this.startingWorldPos = MapTool.Tile2World(this.startingCoordinate);

        this.eTiledPos = new Vector2(endTileCenterX, endTileCenterY);
        this.eTiledWorldPos = MapTool.Tile2World(this.eTiledPos);

        this.speedNodeList = this.linkExpedition.speedNodeList;

        Progress = 0.0f;

        // Created once and reused by all later lines, so every army sprite shares one UI parent on
        // the UI layer.
        if (uiLineRoot == null)
        {
            GameObject obj = new GameObject();
            obj.name = "uiLineRoot";
            obj.layer = ALayerMask.UI;
            obj.transform.SetParent(AWorldMapLogic.instance.worldUIRoot);
            uiLineRoot = obj.transform;
            uiLineRoot.SetAsFirstSibling();
        }

        // The countdown type picks the army prefab: GOTOSPY or BACKSPY loads PathArmyPrefab2,
        // anything else PathArmyPrefab.
        if (this.linkExpedition.countdownInfo.type == "GOTOSPY" || this.linkExpedition.countdownInfo.type == "BACKSPY")
        {
            this.lineArmy = GameObject.Instantiate(AResource.Load<UnityEngine.Object>(PathArmyPrefab2)) as GameObject;
        }
        else
        {
            this.lineArmy = GameObject.Instantiate(AResource.Load<UnityEngine.Object>(PathArmyPrefab)) as GameObject;
        }
        this.lineArmy.transform.SetParent(uiLineRoot);
        // The army is placed at the UI projection of the start world position before its facing is
        // set, since SetArmyDirection only chooses which child is active.
        this.lineArmy.transform.position =  ZaldeVexTools.WorldToUI(startingWorldPos, 0);
        SetArmyDirection();

        // Gives the base object the army's transform as its tracked transform.
        this.linkedTransform = this.lineArmy.transform;

        this.totalDistance = Vector3.Distance(startingWorldPos, eTiledWorldPos);

        // Start and end seed the list; every crossing added below carries its distance from the
        // start in gridDistance, which the sort later uses as its key.
        LinePointInfo start = new LinePointInfo(this.startingCoordinate);
        start.isReSpeed = false;
        crossCoords.Add(start);
        LinePointInfo end = new LinePointInfo(eTiledPos);
        end.isReSpeed = false;
        end.gridDistance = totalDistance;
        crossCoords.Add(end);

        //格子坐标插值--插入直线与十字线的交点
        //1. 当起始点在运行与一条水平或垂直格子边界线时
        //2. 当起始和终点两个格子相邻时在垂直相邻时，不存在交点，水平相邻存在交点
        //3. 起始点和终点两个格子不相邻时，进入插值算法
        int i;
        // With start (2.5, 3.5) and end (4.5, 6.5) the line crosses vertical grid lines x = 3 and
        // 4 and horizontal lines y = 4, 5 and 6; each crossing becomes a point, so each later
        // segment lies inside one tile.
        if (startTileCenterX != endTileCenterX && startTileCenterY != endTileCenterY)   //当起始和终点两个不同格子既不水平也不垂直相邻时
        {
            //先插入垂直交点
            if (startTileCenterX < endTileCenterX)
			{
                // Casting 2.5 to int gives 2, so i starts at the first grid line past the start
                // centre. In the example, y = (i - 2.5) * 3 / 2 + 3.5 gives (3, 4.25) and (4,
                // 5.75).
                for (i = (int)startTileCenterX + 1; i < endTileCenterX; ++i)
				{
					float y = 1.0f * (i - startTileCenterX) * (endTileCenterY - startTileCenterY) / (endTileCenterX - startTileCenterX) + startTileCenterY;
					Vector2 cross = new Vector2(i, y);
					LinePointInfo p = new LinePointInfo(cross);
					float dis = Vector2.Distance(cross, this.startingCoordinate);
					p.gridDistance = dis;
					crossCoords.Add(p);
				}
            }
            else
			{
                // When the end lies to the left, the loop only runs over the same grid lines in
                // the other direction; the line equation is unchanged and distances are still
                // measured from the start, so the sort restores travel order.
                for (i = (int)endTileCenterX + 1; i < startTileCenterX; ++i)
				{
					float y = 1.0f * (i - startTileCenterX) * (endTileCenterY - startTileCenterY) / (endTileCenterX - startTileCenterX) + startTileCenterY;
					Vector2 cross = new Vector2(i, y);
					LinePointInfo p = new LinePointInfo(cross);
					float dis = Vector2.Distance(cross, this.startingCoordinate);
					p.gridDistance = dis;
					crossCoords.Add(p);
				}
			}
			
            //再插入水平交点
            if(startTileCenterY < endTileCenterY)
			{
                // Horizontal crossings use x = (i - 3.5) * 2 / 3 + 2.5 in the example, giving
                // (2.83, 4), (3.5, 5) and (4.17, 6).
                for (i = (int)startTileCenterY + 1; i < endTileCenterY; ++i)
				{
					float x = 1.0f * (i - startTileCenterY) * (endTileCenterX - startTileCenterX) / (endTileCenterY - startTileCenterY) + startTileCenterX;
					Vector2 cross = new Vector2(x, i);
					LinePointInfo p = new LinePointInfo(cross);
					float dis = Vector2.Distance(cross, this.startingCoordinate);
					p.gridDistance = dis;
					crossCoords.Add(p);
				}
            }
            else
			{
                for (i = (int)endTileCenterY + 1; i < startTileCenterY; ++i)
				{
					float x = 1.0f * (i - startTileCenterY) * (endTileCenterX - startTileCenterX) / (endTileCenterY - startTileCenterY) + startTileCenterX;
					Vector2 cross = new Vector2(x, i);
					LinePointInfo p = new LinePointInfo(cross);
					float dis = Vector2.Distance(cross, this.startingCoordinate);
					p.gridDistance = dis;
					crossCoords.Add(p);
				}
			}
          
        }
        else if(startTileCenterX == endTileCenterX){
			//当起始和终点两个不同格子垂直相邻时（没有垂直交点）
            float x = startTileCenterX;
            
            //再插入水平交点
            if (startTileCenterY < endTileCenterY)
            {
                // Same column: only horizontal grid lines are crossed and x stays fixed. If start
                // and end are the same tile, this branch is taken and neither loop runs, leaving
                // just the two seed points.
                for (i = (int)startTileCenterY + 1; i < endTileCenterY; ++i)
                {
                    Vector2 cross = new Vector2(x, i);
                    LinePointInfo p = new LinePointInfo(cross);
                    float dis = Vector2.Distance(cross, this.startingCoordinate);
                    p.gridDistance = dis;
                    crossCoords.Add(p);
                }
            }
            else
            {
                for (i = (int)endTileCenterY + 1; i < startTileCenterY; ++i)
                {
                    Vector2 cross = new Vector2(x, i);
                    LinePointInfo p = new LinePointInfo(cross);
                    float dis = Vector2.Distance(cross, this.startingCoordinate);
                    p.gridDistance = dis;
                    crossCoords.Add(p);
                }
            }
		}else if(startTileCenterY == endTileCenterY)
        {
			//当起始和终点两个不同格子水平相邻时(没有水平交点)
            float y = startTileCenterY;
            //先插入垂直交点
            if (startTileCenterX < endTileCenterX)
            {
                // Same row: only vertical grid lines are crossed and y stays fixed at the row
                // centre.
                for (i = (int)startTileCenterX + 1; i < endTileCenterX; ++i)
                {
                    Vector2 cross = new Vector2(i, y);
                    LinePointInfo p = new LinePointInfo(cross);
                    float dis = Vector2.Distance(cross, this.startingCoordinate);
                    p.gridDistance = dis;
                    crossCoords.Add(p);
                }
            }
            else
            {
                for (i = (int)endTileCenterX + 1; i < startTileCenterX; ++i)
                {
                    Vector2 cross = new Vector2(i, y);
                    LinePointInfo p = new LinePointInfo(cross);
                    float dis = Vector2.Distance(cross, this.startingCoordinate);
                    p.gridDistance = dis;
                    crossCoords.Add(p);
                }
            }
        }

        // 根据起始点和终点的distance对线段进行3、排序.
        for (i = 0; i < this.crossCoords.Count - 1; ++i)
        {
            // Exchange sort in ascending distance from the start, which puts vertical and
            // horizontal crossings into the order the army meets them.
            for (int j = i + 1; j < this.crossCoords.Count; ++j)
            {
                float p1 = this.crossCoords[i].gridDistance;
                float p2 = this.crossCoords[j].gridDistance;
                if (p1 > p2)
                {
                    LinePointInfo temp = this.crossCoords[i];
                    LinePointInfo temp2 = this.crossCoords[j];
                    this.crossCoords[i] = temp2;
                    this.crossCoords[j] = temp;
                }
            }
        }

        // 计算gridDistance和WorldDistance
        for (i = 0; i < this.crossCoords.Count - 1; ++i)
        {
            // Turns each entry into a segment record: the distance from the start is overwritten
            // with the length to the next point. In the example the start (2.5, 3.5) gets
            // gridDistance 0.6, the distance to (2.83, 4); the final point keeps its earlier
            // value.
            LinePointInfo p1 = this.crossCoords[i];
            LinePointInfo p2 = this.crossCoords[i + 1];

            p1.gridDistance = Vector2.Distance(p1.point, p2.point);
            p1.worldDistance = Vector3.Distance(p2.worldPoint, p1.worldPoint);
        }

        // Fills useTime and timeTick for every segment and sets crossIndex from the current
        // countdown.
        this.UpdateExpedition(this.linkExpedition);
    }

    /// <summary>
    /// Computes the army position for the current leftTime, updates Progress and the army sprite,
    /// and returns the position. It reads the timings that UpdateExpedition built, so that call
    /// must come first.
    /// </summary>
    public Vector3 Update(float deltaTime)
    {
        Vector3 position = this.startingWorldPos;
        Vector3 endPosition = this.eTiledWorldPos;
        float moveDis = 0f;

        if (this.crossIndex >= 0 && this.crossIndex < this.crossCoords.Count - 1)
        {
            // Completed segments add their full world length before the partial length of the
            // current one.
            for (int i = 0; i < this.crossIndex; ++i)
            {
                moveDis += this.crossCoords[i].worldDistance;
            }

            float passedTime = this.totalTime - this.leftTime;
            LinePointInfo p1 = this.crossCoords[this.crossIndex];
            LinePointInfo p2 = this.crossCoords[this.crossIndex + 1];
            // Example: a segment reached at timeTick 10 with useTime 5 gives lerpFactor 0.5 when
            // passed time is 12.5, putting the army at the segment midpoint.
            float lerpFactor = (passedTime - p1.timeTick) / p1.useTime;
            // Vector2.Lerp clamps the factor to 0..1, so an overshoot stays at p2 until the index
            // advances; the z component of the result is 0.
            Vector3 segmentPos = Vector2.Lerp(p1.worldPoint, p2.worldPoint, lerpFactor);
            float segmentDis = Vector2.Distance(p1.worldPoint, (Vector2)segmentPos);
            moveDis += segmentDis;

            // A zero-length route would divide by zero, so Progress is pinned to 0 instead.
            if (Math.Abs(this.totalDistance) <= float.Epsilon)
            {
                Progress = 0f;
            }
            else
            {
                Progress = moveDis / this.totalDistance;
            }

            if (lerpFactor >= 1f)
            {
                // Only one segment is skipped per call, so a long frame gap catches up over
                // several Updates.
                this.crossIndex++;
            }

            // leftTime drops after the position is worked out, so this call still shows the time
            // before deltaTime is taken off.
            this.leftTime -= deltaTime;
            position = segmentPos;
        }
        else if (this.crossIndex == this.crossCoords.Count - 1)
        {
            // At the final point the army sits on the target, Progress is 1 and both line and army
            // are hidden.
            Progress = 1f;
            position = endPosition;
            SetVisible(false);
        }

        if (float.IsNaN(Progress))
        {
            // Logs the two inputs of Progress when it came out NaN.
            ADebug.Log(string.Format("moveDis = {0},totalDistance = {1}", moveDis, this.totalDistance));
        }

        if (this.lineLogic != null)
        {
            this.lineLogic.SetProgress(Progress);
        }

        if (this.autoRelease && Progress >= 1f)
        {
            // Destory releases the objects but leaves this line in worldExpeditionLineList.
            Destory();
        }

        if (this.lineArmy != null)
        {
            Vector3 uiPos = ZaldeVexTools.WorldToUI(position, 0);
            // A squared threshold of 0.0001 skips moves shorter than 0.01 units, avoiding a
            // transform write when the army has not visibly moved.
            if ((uiPos - this.lineArmy.transform.position).sqrMagnitude > 0.0001)
            {
                this.lineArmy.transform.position = uiPos;
            }
        }

        this.currentPosition = position;
        return position;
    }

    /// <summary>
    /// Rebinds the line to a fresh troop snapshot, rebuilds segment timings when needed and returns
    /// crossIndex. Speed nodes split the route at the points where each node's speed interval ends,
    /// and the remaining path shares the rest of the time.
    /// </summary>
    public int UpdateExpedition(WorldExpeditionTroop newExpedition)
    {
        // The constructor stores the troop's own list, so on the first call both counts match and
        // only isInit forces the build.
        int lastNodeCount = this.speedNodeList.Count;

        int newNodeCount = newExpedition.speedNodeList.Count;

        this.linkExpedition = newExpedition;
        this.speedNodeList = this.linkExpedition.speedNodeList;
        this.normalSpeed = this.linkExpedition.speed;
        // The half-speed value is for isReSpeed segments; it is recomputed further down when such
        // segments remain.
        this.reSpeedV = this.normalSpeed / 2.0f;
        
        BuildingTimer time = this.linkExpedition.countdownInfo;
        this.totalTime = time.last;
        // Passed time is countdown now minus start; leftTime is what remains of last.
        this.leftTime = totalTime - (time.now - time.start);

        // Timings are rebuilt only when the number of speed nodes changed or on the first call;
        // otherwise only crossIndex is recomputed below.
        if (lastNodeCount != newNodeCount || !isInit)
        {
            float timeTick = 0;
            int beginIndex = 0;
            int endIndex = 0;

            // Node times are turned into intervals: each interval runs from the previous non-empty
            // node (or countdown start) to this node's time.
            long offset = this.linkExpedition.countdownInfo.start;
            for (int i = 0; i < this.speedNodeList.Count; ++i)
            {
                SpeedNode nodeInfo = this.speedNodeList[i];
                float useTime = (nodeInfo.time - offset);
                // A node at the same time as the previous one covers no distance and does not
                // advance offset.
                if (useTime == 0) continue;

                float v = nodeInfo.speed;
                // Distance covered in this interval, in the units of the speed node; it is
                // compared with accumulated segment gridDistance from endIndex on.
                float dis = useTime * v;
                offset = (long)nodeInfo.time;
                nodeInfo.gridDistance = dis;

                float mD = 0;
                // Walks forward from the last split point, summing segment lengths in mD until the
                // total passes dis.
                for (int j = endIndex; j < this.crossCoords.Count - 1; ++j)
                {
                    LinePointInfo p1 = this.crossCoords[j];
                    LinePointInfo p2 = this.crossCoords[j + 1];
                    float d = this.crossCoords[j].gridDistance;
                    mD += d;

                    //A-----c----B
                    float forwardDis = mD - dis;
                    // The interval ends inside segment j, more than 0.001 before its far end, so
                    // that segment is split at the reached point.
                    if (forwardDis > 0.001)
                    {
                        float mDStart = mD - d;
                        float diff = dis - mDStart;
                        // lambda is the ratio in which the new point divides A to B. For A (0, 0),
                        // B (4, 0), d 4 and diff 1: lambda = 1/3 and c = (0 + 4/3) / (4/3) = (1,
                        // 0).
                        float lambda = diff / (d - diff);

                        float startX = p1.point.x;
                        float startY = p1.point.y;
                        float endX = p2.point.x;
                        float endY = p2.point.y;

                        float cX = (startX + lambda * endX) / (1 + lambda);
                        float cY = (startY + lambda * endY) / (1 + lambda);
                        LinePointInfo lp = new LinePointInfo(new Vector2(cX, cY));
                        lp.gridDistance = d - diff;
                        // The new point takes the remainder of the segment, and p1 is shortened to
                        // diff; world lengths are recomputed for both halves.
                        lp.worldDistance = MapTool.Tile2WorldDistance(lp.point, p2.point);

                        p1.gridDistance = diff;
                        p1.worldDistance = MapTool.Tile2WorldDistance(p1.point, lp.point);

                        //插入到新的位置
                        this.crossCoords.Insert(j + 1, lp);

                        beginIndex = endIndex;
                        endIndex = j + 1;
                        break;
                    }
                    else if (System.Math.Abs(forwardDis) <= 0.001)
                    {
                        // The interval ends on an existing point within 0.001, so no point is
                        // inserted and that point becomes the split.
                        beginIndex = endIndex;
                        endIndex = j + 1;
                        break;
                    }
                }

                //根据新插入的分割点重新计算每个分割的投入时间
                float sumWorldDis = 0;
                // World length of the segments covered by this node's interval, from the previous
                // split up to the new one.
                for (int k = beginIndex; k < endIndex; ++k)
                {
                    float wDis = this.crossCoords[k].worldDistance;
                    sumWorldDis += wDis;
                }

                //更新路线上的运动中的速度
                float actualMoveSpeed = (sumWorldDis / useTime);

                // Segments of the interval get times in proportion to their world length, so
                // together they take exactly useTime; e.g. lengths 2 and 6 over 4 s give 1 s and 3
                // s. timeTick carries over from node to node.
                for (int k = beginIndex; k < endIndex; ++k)
                {
                    float wDis = this.crossCoords[k].worldDistance;
                    this.crossCoords[k].useTime = (wDis / actualMoveSpeed);
                    this.crossCoords[k].timeTick = timeTick;
                    timeTick += this.crossCoords[k].useTime;
                }
            }

            //没有miniTime后的路段

            float oldDis = 0;
            // oldDis collects world length of ordinary segments past the last split, v1 that of
            // isReSpeed segments.
            float v1 = 0;
            for (int j = endIndex; j < this.crossCoords.Count; ++j)
            {
                LinePointInfo p1 = this.crossCoords[j];
                float d = p1.worldDistance;
                if (!p1.isReSpeed)
                {
                    oldDis += d;
                }
                else
                {
                    v1 += d;
                }
            }

            // Time still left for the unsplit rest of the route after the node-driven ticks.
            float othGap = this.totalTime - timeTick;
            
            

            // With no isReSpeed segments the rest is crossed at one speed: oldDis 300 over 100 s
            // gives 3.
            if (v1 == 0)
            {
                normalSpeed = oldDis / othGap;
            }
            else
            {
                // With isReSpeed segments, slow parts take twice as long as an estimate: oldDis
                // 300, v1 50, othGap 100 gives normalSpeed 3, reSpeedV 1.5, 33.3 s slow, 66.7 s
                // left, so normalSpeed 4.5, and 300 / 4.5 + 50 / 1.5 = 100 s.
                normalSpeed = oldDis / othGap;
                this.reSpeedV = normalSpeed / 2.0f;

                float acTime2 = v1 / this.reSpeedV;
                float leftGap = othGap - acTime2;
                
                normalSpeed = oldDis / leftGap;
            }

            // Each remaining segment gets its duration from its flag and speed, and timeTick keeps
            // running from the node-driven part.
            for (int j = endIndex; j < this.crossCoords.Count; ++j)
            {
                LinePointInfo p1 = this.crossCoords[j];
                if (p1.isReSpeed)
                {
                    p1.useTime =  p1.worldDistance / reSpeedV;
                }
                else
                {
                    p1.useTime =  p1.worldDistance / normalSpeed;
                }

                p1.timeTick = timeTick;
                timeTick += p1.useTime;
            }
        }
        
        // Only while leftTime lies in 0..totalTime: the first point whose timeTick is later than
        // passed time ends the search, and the army is on the segment before it. If passed time is
        // past every tick, crossIndex keeps its old value.
        if (this.leftTime >= 0 && this.leftTime <= this.totalTime)
        {
            float passedTime = this.totalTime - this.leftTime;
            for (int i = 0; i < this.crossCoords.Count; ++i)
            {
                LinePointInfo p1 = this.crossCoords[i];
                if (passedTime < p1.timeTick)
                {
                    this.crossIndex = i - 1;
                    break;
                }
            }
        }
        
        // Marks the timings as built, so later calls rebuild only when the node count changes.
        this.isInit = true;

        return this.crossIndex;
    }

    /// <summary>
    /// 剩余时间，决定路紧好那一段运动
    /// </summary>
    /// <param name="lTime"></param>
    public void SetLeftTime(float lTime)
    {
        // The range check reads the current leftTime before it is replaced, so lTime is stored
        // only while the existing value lies in 0..totalTime; the segment index is then found as
        // in UpdateExpedition.
        if (this.leftTime >= 0 && this.leftTime <= this.totalTime)
        {
            this.leftTime = lTime;
            float passedTime = this.totalTime - this.leftTime;
            for (int i = 0; i < this.crossCoords.Count; ++i)
            {
                LinePointInfo p1 = this.crossCoords[i];
                if (passedTime < p1.timeTick)
                {
                    this.crossIndex = i - 1;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Perpendicular distance in tile units from point to the infinite line through start and end,
    /// as cross-product magnitude over length. Start (0.5, 0.5), end (4.5, 0.5) and point (2, 3.5)
    /// give |4 * -3 - 0 * 2.5| / 4 = 3; points beyond either end are still measured to the extended
    /// line.
    /// </summary>
    public float DistanceToPoint(Vector2 point)
    {
        Vector2 v2 = eTiledPos - startingCoordinate;
        Vector2 v3 = eTiledPos - point;
        float cross = Mathf.Abs(v2.x * v3.y - v2.y * v3.x);
        float dis = cross / v2.magnitude;
        return dis;
    }

    /// <summary>
    /// Plays the hit effect at the army's local origin for one second; without an army nothing is
    /// created.
    /// </summary>
    public void SetArmyAttacked()
    {
        if (this.lineArmy != null)
        {
            GameObject effectTemp = GameObject.Instantiate(AResource.Load<UnityEngine.Object>(ArmyAttackedEffectPrefab)) as GameObject;
            effectTemp.transform.SetParent(this.lineArmy.transform);
            effectTemp.transform.localPosition = Vector2.zero;
            GameObject.Destroy(effectTemp, 1.0f);
        }
    }

    /// <summary>
    /// Shows or hides only the army sprite, leaving the path meshes as they are; the facing is
    /// reapplied when it is shown.
    /// </summary>
    public void setVisibleExceptLine(bool visible)
    {
        if (this.lineArmy != null)
        {
            lineArmy.SetActive(visible);
            if (visible)
            {
                SetArmyDirection();
            }
        }
    }
    /// <summary>
    /// Hides the path by disabling the two mesh renderers rather than the object, and toggles the
    /// army; lineLogic must be set whenever lineObj is.
    /// </summary>
    public override void SetVisible(bool visible)
    {
        if (this.lineObj != null)
        {
            MeshRenderer lineAMeshRD = lineLogic.meshTransA.GetComponent<MeshRenderer>();
            MeshRenderer lineBMeshRD = lineLogic.meshTransB.GetComponent<MeshRenderer>();
            lineAMeshRD.enabled = visible;
            lineBMeshRD.enabled = visible;
        }

        if (this.lineArmy != null)
        {
            lineArmy.SetActive(visible);
            if (visible)
            {
                SetArmyDirection();
            }
        }
    }

    /// <summary>
    /// Raises OnDestoryEvent before anything is destroyed, so listeners still see lineObj and
    /// lineArmy. Removal from worldExpeditionLineList is left to RemovePath, RemoveAllPath and the
    /// trimming in GenerateOrUpdatePath.
    /// </summary>
    public override void Destory()
    {
        if (OnDestoryEvent != null)
        {
            OnDestoryEvent(this);
        }

        if (this.lineObj != null)
        {
            GameObject.Destroy(this.lineObj);
            this.lineObj = null;
        }

        if (this.lineArmy != null)
        {
            GameObject.Destroy(this.lineArmy);
            lineArmy = null;
        }
    }

    //显示时间逻辑
    public string ToShowTime()
    {
        // Both times are cut to whole seconds and formatted as a time of day in the current
        // culture, so 3725.8 s shows as 1 h 2 min 5 s. A day or more shows only the part past
        // whole days, and negative values must not reach here because DateTime rejects negative
        // ticks.
        DateTime countTime = new DateTime(TimeSpan.FromSeconds((int)this.leftTime).Ticks);
        DateTime fullTime = new DateTime(TimeSpan.FromSeconds((int)this.totalTime).Ticks);
        string fullStr = fullTime.ToLongTimeString();
        string leftStr = countTime.ToLongTimeString();
        return leftStr + "/" + fullStr;
    }
    /// <summary>
    /// Uses the leader's player name, otherwise a fixed label.
    /// </summary>
    public override string GetName()
    {
        if (linkExpedition != null)
        {
            PlayerTroop leader = linkExpedition.getLeader();
            if (leader != null)
            {
                return leader.playerInfo.playerName;
            }
        }
        return "军队";
    }
    public override string GetIconID()
    {
        return "";
    }
    /// <summary>
    /// Uses the leader's level, otherwise 1.
    /// </summary>
    public override int GetLevel()
    {
        if (linkExpedition != null)
        {
            PlayerTroop leader = linkExpedition.getLeader();
            if (leader != null)
            {
                return leader.playerInfo.playerLevel;
            }
        }
        return 1;
    }
    public override string GetPrefabPath()
    {
        return string.Empty;
    }
    /// <summary>
    /// Uses the leader's union id, otherwise 0.
    /// </summary>
    public override long GetUnionId()
    {
        if (linkExpedition != null)
        {
            PlayerTroop leader = linkExpedition.getLeader();
            if (leader != null)
            {
                return leader.playerInfo.unionId;
            }
        }
        return 0;
    }
    /// <summary>
    /// Uses the leader's union name, otherwise an empty string.
    /// </summary>
    public override string GetUnionName()
    {
        if (linkExpedition != null)
        {
            PlayerTroop leader = linkExpedition.getLeader();
            if (leader != null)
            {
                return leader.playerInfo.unionName;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Uses the leader's union short name, otherwise an empty string.
    /// </summary>
    public override string GetUnionShortName()
    {
        if (linkExpedition != null)
        {
            PlayerTroop leader = linkExpedition.getLeader();
            if (leader != null)
            {
                return leader.playerInfo.shortName;
            }
        }
        return string.Empty;
    }

    //静态函数
    public static float GetExpeditionSpeed(List<string> armyIds)
    {
        return 0;
    }

    /// <summary>
    /// Estimates march time between two tile coordinates before a troop exists. A speed of 0 or
    /// below returns 0; otherwise the result is straight-line world distance over armySpeed.
    /// </summary>
    public static float GetExpeditionTime(Vector2 startTileCoordinate, Vector2 endTileCoordinate, float armySpeed)
    {
        if (armySpeed > 0)
        {
            float armyReSpeed = GameConfig.mapSpeedSlowFactor * armySpeed / 2.0f;
            List<LinePointInfo> crossCoords = new List<LinePointInfo>();

            int startX = (int)startTileCoordinate.x;
            int startY = (int)startTileCoordinate.y;

            int endX = (int)endTileCoordinate.x;
            int endY = (int)endTileCoordinate.y;

            float worldDis = MapTool.Tile2WorldDistance(startTileCoordinate, endTileCoordinate);

            LinePointInfo start = new LinePointInfo(startTileCoordinate);
            // Unlike the constructor, coordinates are used as given rather than moved to tile
            // centres, and each point's reSpeed flag is read from the map.
            start.isReSpeed = AMapPhysic.Instance.isReSpeed((int)startTileCoordinate.x, (int)startTileCoordinate.y);

            crossCoords.Add(start);
            LinePointInfo end = new LinePointInfo(endTileCoordinate);
            end.isReSpeed = AMapPhysic.Instance.isReSpeed((int)endTileCoordinate.x, (int)endTileCoordinate.y);
            end.gridDistance = worldDis;
            crossCoords.Add(end);

            //格子坐标插值--插入直线与十字线的交点
            //1. 当起始点在运行与一条水平或垂直格子边界线时
            //2. 当起始和终点两个格子相邻时在垂直相邻时，不存在交点，水平相邻存在交点
            //3. 起始点和终点两个格子不相邻时，进入插值算法
            int i = 0;
            if (startX != endX && startY != endY)   //当起始和终点两个不同格子既不水平也不垂直相邻时
            {
                //先插入垂直交点
                if (startX < endX)
                {
                    for (i = (int)startX + 1; i < endX; ++i)
                    {
                        float y = 1.0f * (i - startX) * (endY - startY) / (endX - startX) + startY;
                        Vector2 cross = new Vector2(i, y);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
                else
                {
                    for (i = (int)endX + 1; i < startX; ++i)
                    {
                          
                        float y = 1.0f * (i - startX) * (endY - startY) / (endX - startX) + startY;
                        Vector2 cross = new Vector2(i, y);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }

                //再插入水平交点
                if (startY < endY)
                {
                    for (i = (int)startY + 1; i < endY; ++i)
                    {
                        float x = 1.0f * (i - startY) * (endX - startX) / (endY - startY) + startX;
                        Vector2 cross = new Vector2(x, i);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
                else
                {
                    for (i = (int)endY + 1; i < startY; ++i)
                    {
                        float x = 1.0f * (i - startY) * (endX - startX) / (endY - startY) + startX;
                        Vector2 cross = new Vector2(x, i);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }

            }
            else if (startX == endX)
            {
                //当起始和终点两个不同格子垂直相邻时（没有垂直交点）
                float x = startX;

                //再插入水平交点
                if (startY < endY)
                {
                    for (i = (int)startY + 1; i < endY; ++i)
                    {
                        Vector2 cross = new Vector2(x, i);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
                else
                {
                    for (i = (int)endY + 1; i < startY; ++i)
                    {
                        Vector2 cross = new Vector2(x, i);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
            }
            else if (startY == endY)
            {
                //当起始和终点两个不同格子水平相邻时(没有水平交点)
                float y = startY;
                //先插入垂直交点
                if (startX < endX)
                {
                    for (i = (int)startX + 1; i < endX; ++i)
                    {
                        Vector2 cross = new Vector2(i, y);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
                else
                {
                    for (i = (int)endX + 1; i < startX; ++i)
                    {
                        Vector2 cross = new Vector2(i, y);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
            }
          

            // 根据起始点和终点的distance对线段进行3、排序.
            for (i = 0; i < crossCoords.Count - 1; ++i)
            {
                for (int j = i + 1; j < crossCoords.Count; ++j)
                {
                    float p1 = crossCoords[i].gridDistance;
                    float p2 = crossCoords[j].gridDistance;
                    if (p1 > p2)
                    {
                        LinePointInfo temp = crossCoords[i];
                        LinePointInfo temp2 = crossCoords[j];
                        crossCoords[i] = temp2;
                        crossCoords[j] = temp;
                    }
                }
            }

            float timeTick1 = 0;
            float timeTick2 = 0;
            for (i = 0; i < crossCoords.Count - 1; ++i)
            {
                LinePointInfo p1 = crossCoords[i];
                LinePointInfo p2 = crossCoords[i + 1];

                // Each segment is classified by the tile under its midpoint, which lies inside the
                // one tile the segment crosses.
                Vector2 center = LinePointInfo.GetCenter(p1, p2);
                long key = MapTool.MakeKey((int)center.x, (int)center.y);

                p1.isReSpeed = AMapPhysic.Instance.isReSpeed((int)center.x, (int)center.y);

                float dis = Vector2.Distance(p2.point, p1.point);
                if (p1.isReSpeed)
                {
                    timeTick2 += dis;
                }
                else
                {
                    timeTick1 += dis;
                }
            }

            float useTime1 = timeTick1 / (armySpeed);
            float useTime2 = timeTick2 / (armyReSpeed);

            float useTime = (useTime1 + useTime2) * 1.0f;

            // Straight-line world distance divided by speed; e.g. distance 120 at speed 4 gives 30
            // s.
            float pathTime = worldDis / (armySpeed);
            // When the confirm view is set to Expedition_Allot the estimate is halved, so the 30 s
            // example returns 15 s.
            if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Allot)
            {
                return pathTime / 2;
            }
            else
                return pathTime;
        }
        return 0;
    }

    public static float GetExpeditionTime(Vector2 startTileCoordinate, Vector2 endTileCoordinate, List<string> armyIds)
    {
        // An empty army list returns 0 at once; otherwise it mirrors the speed-based overload with
        // a speed taken from GetExpeditionSpeed.
        if (armyIds.Count > 0)
        {
            float armySpeed = GetExpeditionSpeed(armyIds);
            float armyReSpeed = GameConfig.mapSpeedSlowFactor * armySpeed / 2.0f;
            List<LinePointInfo> crossCoords = new List<LinePointInfo>();

            int startX = (int)startTileCoordinate.x;
            int startY = (int)startTileCoordinate.y;

            int endX = (int)endTileCoordinate.x;
            int endY = (int)endTileCoordinate.y;

            float worldDis = MapTool.Tile2WorldDistance(startTileCoordinate, endTileCoordinate);

            LinePointInfo start = new LinePointInfo(startTileCoordinate);
            start.isReSpeed = AMapPhysic.Instance.isReSpeed((int)startTileCoordinate.x, (int)startTileCoordinate.y);

            crossCoords.Add(start);
            LinePointInfo end = new LinePointInfo(endTileCoordinate);
            end.isReSpeed = AMapPhysic.Instance.isReSpeed((int)endTileCoordinate.x, (int)endTileCoordinate.y);
            end.gridDistance = worldDis;
            crossCoords.Add(end);

            //格子坐标插值--插入直线与十字线的交点
            //1. 当起始点在运行与一条水平或垂直格子边界线时
            //2. 当起始和终点两个格子相邻时在垂直相邻时，不存在交点，水平相邻存在交点
            //3. 起始点和终点两个格子不相邻时，进入插值算法
            int i = 0;
            if (startX != endX && startY != endY)   //当起始和终点两个不同格子既不水平也不垂直相邻时
            {
                //先插入垂直交点
                if (startX < endX)
                {
                    for (i = (int)startX + 1; i < endX; ++i)
                    {
                        float y = 1.0f * (i - startX) * (endY - startY) / (endX - startX) + startY;
                        Vector2 cross = new Vector2(i, y);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
                else
                {
                    for (i = (int)endX + 1; i < startX; ++i)
                    {

                        float y = 1.0f * (i - startX) * (endY - startY) / (endX - startX) + startY;
                        Vector2 cross = new Vector2(i, y);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }

                //再插入水平交点
                if (startY < endY)
                {
                    for (i = (int)startY + 1; i < endY; ++i)
                    {
                        float x = 1.0f * (i - startY) * (endX - startX) / (endY - startY) + startX;
                        Vector2 cross = new Vector2(x, i);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
                else
                {
                    for (i = (int)endY + 1; i < startY; ++i)
                    {
                        float x = 1.0f * (i - startY) * (endX - startX) / (endY - startY) + startX;
                        Vector2 cross = new Vector2(x, i);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }

            }
            else if (startX == endX)
            {
                //当起始和终点两个不同格子垂直相邻时（没有垂直交点）
                float x = startX;

                //再插入水平交点
                if (startY < endY)
                {
                    for (i = (int)startY + 1; i < endY; ++i)
                    {
                        Vector2 cross = new Vector2(x, i);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
                else
                {
                    for (i = (int)endY + 1; i < startY; ++i)
                    {
                        Vector2 cross = new Vector2(x, i);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
            }
            else if (startY == endY)
            {
                //当起始和终点两个不同格子水平相邻时(没有水平交点)
                float y = startY;
                //先插入垂直交点
                if (startX < endX)
                {
                    for (i = (int)startX + 1; i < endX; ++i)
                    {
                        Vector2 cross = new Vector2(i, y);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
                else
                {
                    for (i = (int)endX + 1; i < startX; ++i)
                    {
                        Vector2 cross = new Vector2(i, y);
                        LinePointInfo p = new LinePointInfo(cross);
                        float dis = Vector2.Distance(cross, startTileCoordinate);
                        p.gridDistance = dis;
                        crossCoords.Add(p);
                    }
                }
            }


            // 根据起始点和终点的distance对线段进行3、排序.
            for (i = 0; i < crossCoords.Count - 1; ++i)
            {
                for (int j = i + 1; j < crossCoords.Count; ++j)
                {
                    float p1 = crossCoords[i].gridDistance;
                    float p2 = crossCoords[j].gridDistance;
                    if (p1 > p2)
                    {
                        LinePointInfo temp = crossCoords[i];
                        LinePointInfo temp2 = crossCoords[j];
                        crossCoords[i] = temp2;
                        crossCoords[j] = temp;
                    }
                }
            }

            float timeTick1 = 0;
            float timeTick2 = 0;
            for (i = 0; i < crossCoords.Count - 1; ++i)
            {
                LinePointInfo p1 = crossCoords[i];
                LinePointInfo p2 = crossCoords[i + 1];

                Vector2 center = LinePointInfo.GetCenter(p1, p2);
                long key = MapTool.MakeKey((int)center.x, (int)center.y);

                p1.isReSpeed = AMapPhysic.Instance.isReSpeed((int)center.x, (int)center.y);

                float dis = Vector2.Distance(p2.point, p1.point);
                if (p1.isReSpeed)
                {
                    timeTick2 += dis;
                }
                else
                {
                    timeTick1 += dis;
                }
            }

            float useTime1 = timeTick1 / (armySpeed);
            float useTime2 = timeTick2 / (armyReSpeed);

            float useTime = (useTime1 + useTime2) * 1.0f;

            float pathTime = worldDis / (armySpeed);
            if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Allot)
            {
                return pathTime / 2;
            }
            else
                return pathTime;
        }
        return 0;
    }

    /// <summary>
    /// Picks the line colour for a troop as seen by the local user. It needs
    /// AWorldMapLogic.instance and a troop whose getLeader() is not null.
    /// </summary>
    public static LineType GetLineType(WorldExpeditionTroop expedtionTroop)
    {
        AWorldMapLogic mapLogic = AWorldMapLogic.instance;
        Vector2 startingCoordinate = MapTool.Position2Coordinate(expedtionTroop.startPosition);
        Vector2 eTiledPos = MapTool.Position2Coordinate(expedtionTroop.targetPosition);
        int startX = (int)startingCoordinate.x;
        int startY = (int)startingCoordinate.y;

        int endX = (int)eTiledPos.x;
        int endY = (int)eTiledPos.y;

        LineType lType = LineType.Line_White;
        long userID = ANetModulesDataAtlas.userInfo.joyId;
        long unionID = ANetModulesDataAtlas.userInfo.unionId;
        // Only the leader's union is compared with the user's; the leader's id is read here but
        // membership is tested with Contains.
        PlayerInfo leaderInfo = expedtionTroop.getLeader().playerInfo;
        long leaderID = leaderInfo.joyId;
        long leaderUnionId = leaderInfo.unionId;
        long startTileKey = MapTool.MakeKey(startX, startY);
        long endTileKey = MapTool.MakeKey(endX, endY);

        TileInfo startTileInfo = null;
        Dictionary<long, TileInfo> mapDatas = mapLogic.tileInfoDic;
        if (mapDatas.ContainsKey(startTileKey))
        {
            startTileInfo = mapDatas[startTileKey];
        }

        TileInfo endTileInfo = null;
        if (mapDatas.ContainsKey(endTileKey))
        {
            endTileInfo = mapDatas[endTileKey];
        }

        // Any troop containing the user is green, whoever leads it.
        if (expedtionTroop.Contains(userID))
        {
            lType = LineType.Line_Green;
        }
        else
        {
            if (unionID != 0)
            {
                // Same union as the leader gives blue; otherwise the target tile decides: red when
                // its object belongs to the user's union, white when not, and Line_falure when the
                // target tile is not loaded.
                if (unionID == leaderUnionId)
                {
                    lType = LineType.Line_Blue;
                }
                else
                {
                    if (startTileInfo != null && endTileInfo != null)
                    {
                        long startUnion = startTileInfo.worldObject.GetUnionId();
                        long endUnion = endTileInfo.worldObject.GetUnionId();

                        if (endUnion == unionID)
                        {
                            lType = LineType.Line_Red;
                        }
                        else
                        {
                            lType = LineType.Line_White;
                        }
                    }
                    else if (startTileInfo == null && endTileInfo != null)
                    {
                        long endUnion = endTileInfo.worldObject.GetUnionId();
                        if (endUnion == unionID)
                        {
                            lType = LineType.Line_Red;
                        }
                        else
                        {
                            lType = LineType.Line_White;
                        }
                    }
                    else
                    {
                        lType = LineType.Line_falure;
                    }
                }
            }
            else
            {
                // Without a union, a loaded target tile owned by the user gives red, any other
                // loaded one keeps white, and a missing one gives Line_falure.
                if (endTileInfo != null)
                {
                    if (endTileInfo.worldObject.GetBelong() == WorldObjectBelong.mine)
                    {
                        lType = LineType.Line_Red;
                    }
                }
                else
                {
                    lType = LineType.Line_falure;
                }
            }
        }

        // JiJie troops override every earlier result, including Line_falure.
        if (expedtionTroop.isJiJie)
        {
            lType = LineType.Line_JiJie;
        }

        return lType;
    }

    /// <summary>
    /// Returns the first line whose lineID matches. If that line has lost its army it logs and
    /// returns null, so the caller builds a new line and ContainsID lets it overwrite the stale
    /// entry in place.
    /// </summary>
    public static WorldExpeditionLine GetExistingLine(WorldExpeditionTroop expedtionTroop)
    {
        WorldExpeditionLine expeditionLine = null;
        for (int i = 0; i < worldExpeditionLineList.Count; ++i)
        {
            if (worldExpeditionLineList[i].lineID == expedtionTroop.troopDataBaseId)
            {
                if (worldExpeditionLineList[i].lineArmy != null)
                {
                    expeditionLine = worldExpeditionLineList[i];
                }
                else
                {
                    ADebug.Log("异常：部队ID一致，但是没有飞机！" + expedtionTroop.troopDataBaseId.ToString());
                }
                break;
            }
        }
        return expeditionLine;
    }

    /// <summary>
    /// Creates or refreshes the line for a troop update and links troop and line to each other.
    /// Lines classified as Line_falure are skipped entirely.
    /// </summary>
    public static void GenerateOrUpdatePath(WorldExpeditionTroop expedtionTroop)
    {
        AWorldMapLogic mapLogic = AWorldMapLogic.instance;

        // Start and target must differ; the assert message reports the case as a server error.
        ADebug.Assert(expedtionTroop.startPosition != expedtionTroop.targetPosition, "服务器错误：部队路线错误 起始终点为同一点!");

        //起始格子
        Vector2 startingCoordinate = MapTool.Position2Coordinate(expedtionTroop.startPosition);

        int startX = (int)startingCoordinate.x;
        int startY = (int)startingCoordinate.y;

        //目的格子
        Vector2 eTiledPos = MapTool.Position2Coordinate(expedtionTroop.targetPosition);

        int endX = (int)eTiledPos.x;
        int endY = (int)eTiledPos.y;


        float totalTime = expedtionTroop.countdownInfo.last;
        float passedTime = expedtionTroop.countdownInfo.now - expedtionTroop.countdownInfo.start;
        float leftTime = totalTime - passedTime;
        float troopSpeed = expedtionTroop.speed;

        LineType lType = GetLineType(expedtionTroop);
        if (lType == LineType.Line_falure)
        {
            return;
        }
        WorldExpeditionLine expeditionLine = GetExistingLine(expedtionTroop);
        if (expeditionLine == null)  //当路线在地图对象中没有的时候
        {
            expeditionLine = new WorldExpeditionLine(expedtionTroop, lType);
            GameObject lineObj = GameObject.Instantiate(AResource.Load<GameObject>(PathPrefab)) as GameObject;

            WorldPathLogic lineLogic = lineObj.GetComponent<WorldPathLogic>();

            lineLogic.lInfo = expeditionLine;

            // At the limit, lines are sorted by descending weight, the sum of distances to the
            // camera-centre tile and the main castle, then the first pathLimit / 2 are destroyed
            // and removed. With pathLimit 20, the 10 farthest lines go; with 5, only 2 go.
            if ((worldExpeditionLineList.Count) >= mapLogic.pathLimit)
            {
                Vector2 centerCoord = mapLogic.GetCameraCenterPos();
                Vector2 pos = MapTool.World2Tile(centerCoord);
                Vector2 castlePos = mapLogic.myMainCastle.tilePos;
                for (int i = 0; i < worldExpeditionLineList.Count - 1; ++i)
                {
                    for (int j = i + 1; j < worldExpeditionLineList.Count; ++j)
                    {
                        WorldExpeditionLine line1 = worldExpeditionLineList[i];
                        WorldExpeditionLine line2 = worldExpeditionLineList[j];
                        line1.weight = line1.DistanceToPoint(pos) + line1.DistanceToPoint(castlePos);
                        line2.weight = line2.DistanceToPoint(pos) + line2.DistanceToPoint(castlePos);
                        if (line1.weight < line2.weight)
                        {
                            worldExpeditionLineList[i] = line2;
                            worldExpeditionLineList[j] = line1;
                        }
                    }
                }
                for (int i = 0; i < mapLogic.pathLimit / 2; ++i)
                {
                    worldExpeditionLineList[i].Destory();
                }
                worldExpeditionLineList.RemoveRange(0, mapLogic.pathLimit / 2);
            }

            // Seeds leftTime from the countdown so the new army starts on the right segment.
            expeditionLine.SetLeftTime(leftTime);

            int index;
            // Overwrites an entry with the same troop id in place, otherwise appends.
            if (WorldExpeditionLineUtils.ContainsID(worldExpeditionLineList, expedtionTroop.troopDataBaseId, out index))
                worldExpeditionLineList[index] = expeditionLine;
            else
                worldExpeditionLineList.Add(expeditionLine);

            if (WorldExpeditionLine.OnCreateEvent != null)
            {
                WorldExpeditionLine.OnCreateEvent(expeditionLine);
            }
        }
        else
        {
            // Existing lines keep their route points and only refresh timings and crossIndex.
            expeditionLine.UpdateExpedition(expedtionTroop);

            if (WorldExpeditionLine.OnChangeEvent != null)
            {
                WorldExpeditionLine.OnChangeEvent(expeditionLine);
            }
        }
        // Every update ends with the troop pointing at its line and the line holding a tile record
        // at the target tile.
        expedtionTroop.linkedWorldLineInfo = expeditionLine;
        expeditionLine.linkedTile = new TileInfo(eTiledPos, expeditionLine);
    }

    public static void RemovePath(long key)
    {

        // Removes the first match only; the return right after Remove avoids advancing the foreach
        // enumerator over a list that has just changed, which List<T> would reject with an
        // exception.
        foreach (WorldExpeditionLine pathInfo in worldExpeditionLineList)
        {
            if (pathInfo.lineID == key)
            {
                pathInfo.Destory();
                worldExpeditionLineList.Remove(pathInfo);
                return;
            }
        }
    }

    public static void RemoveAllPath()
    {
        // Each line is destroyed first, then the list is emptied in one step, so OnDestoryEvent
        // fires once per line.
        foreach (WorldExpeditionLine wLine in worldExpeditionLineList)
        {
            wLine.Destory();
        }
        worldExpeditionLineList.Clear();
    }

    public static void setPathVisible(bool visible)
    {
        foreach (WorldExpeditionLine wLine in worldExpeditionLineList)
        {
            // Affects only army sprites; path meshes stay visible.
            wLine.setVisibleExceptLine(visible);
        }
    }

    /// <summary>
    /// Linear search by troop id; returns null when no line matches.
    /// </summary>
    public static WorldExpeditionLine GetPathWithKey(long key)
    {
        foreach (WorldExpeditionLine pathInfo in worldExpeditionLineList)
        {
            if (pathInfo.lineID == key)
            {
                return pathInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Activates exactly one child of the army's kirov transform, the one whose index equals the
    /// direction sector, and deactivates the rest; the army prefab must have such a child with its
    /// facings in sector order.
    /// </summary>
    protected void SetArmyDirection()
    {
        Vector2 direction = (eTiledWorldPos - startingWorldPos).normalized;
        int stateDir = GetStateDir(direction, 16);
        Transform tfKirov = lineArmy.transform.FindChild("kirov");
        for (int i = 0; i < tfKirov.childCount; i++)
        {
            Transform tf = tfKirov.GetChild(i);
            if (stateDir == i)
            {
                tf.gameObject.SetActive(true);
            }
            else
            {
                tf.gameObject.SetActive(false);
            }
        }

    }
    /// <summary>
    /// 当前方向根据浮点因子所处的缝隙获得数量化状态  0从0度开始
    /// </summary>
    protected int GetStateDir(Vector2 dir, float factor)
    {
        // Measures the angle clockwise from up: acos of the dot with up gives 0 to 180, and a
        // negative x mirrors it to 180 to 360. With 16 sectors of 22.5 degrees and rounding,
        // direction (1, 0) at 90 degrees gives 4, and 350 degrees rounds to 16, which the modulo
        // folds back to 0.
        float lagnule = 360f / factor;
        float dot = Vector2.Dot(dir, Vector2.up);
        float acos = (Mathf.Acos(dot) * 180) / 3.1415926f;
        if (dir.x < 0)
        {
            acos = 360 - acos;
        }
        int index = (int)((acos) / lagnule + 0.5f);
        index %= 16;    //控制不会出现16个状态
        return index;
    }

    /// <summary>
    /// Classifies by the leader alone: mine when the leader is the user, allys when the leader's
    /// non-zero union equals the user's, emeny otherwise, and natural when no troop is linked.
    /// </summary>
    public override WorldBaseObject.WorldObjectBelong GetBelong()
    {
        if (linkExpedition != null)
        {
            UserInfo userInfo = ANetModulesDataAtlas.userInfo;
            long userID = userInfo.joyId;
            PlayerInfo leaderInfo = linkExpedition.getLeader().playerInfo;
            long unionId = leaderInfo.unionId;
            if (leaderInfo.joyId == userID)
            {
                return WorldBaseObject.WorldObjectBelong.mine;
            }
            else
            {
                if (unionId != 0)
                {
                    if (unionId == userInfo.unionId)
                    {
                        return WorldBaseObject.WorldObjectBelong.allys;
                    }
                    return WorldBaseObject.WorldObjectBelong.emeny;
                }
                else
                {
                    return WorldBaseObject.WorldObjectBelong.emeny;
                }
            }
        }
        return WorldBaseObject.WorldObjectBelong.natural;

    }

    /// <summary>
    /// Reports a one-by-one tile footprint.
    /// </summary>
    public override Vector2 GetArea()
    {
        return Vector2.one;
    }

    public override Sprite GetUnionFlag()
    {
        return null;
    }
}
