/*
 * Holds a player record decoded field by field from a NetStream, and a Unity component that drives
 * the world map. The component keeps tiles in tileInfoDic keyed by MapTool.MakeKey of a tile
 * coordinate and world objects in worldObejctDic keyed by database id, and sends socket requests
 * for visible buildings, tile details, abandoning, cancelling, retreating and fortress building.
 * EnterWorldMap registers the per-frame handlers and centres the camera; Update then fires
 * OnMapUpdateEvents every frame and, while the map is dirty, calls UpdateDataGrid, which turns the
 * camera's view into a tile area and requests the buildings in it. Notifications, union updates
 * and a 10-second timer mark the map dirty, removal handlers clear entries from the dictionaries
 * and the obstruction map, and ExitWorldMap undoes the registration and clears all caches. Awake
 * publishes the static instance that the static network handler relies on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework;

public class PlayerInfo {
	public long joyId;
	public int cityId;
	public Int64 unionId;
	public string playerName;
	public int playerLevel;
	public string unionName;
	public string unionIcon;
	public string shortName;//联盟简称
	public int position;
	public int iconType;//GM 0  玩家>0
	public string iconId;
	public int fight;
	public string officialName;//军衔
	public string flag;//国旗
	
	/// <summary>
	/// Fields are consumed in the exact order the stream carries them, so adding or reordering a
	/// read shifts every later field.
	/// </summary>
	public virtual void ReadFromNet(NetStream reader)
	{
		joyId = reader.ReadInt64();
		cityId = reader.ReadInt32();
		unionId = reader.ReadInt64();
		playerName =reader.ReadString16();
		playerLevel = reader.ReadInt32();
		position = reader.ReadInt32();
		// The icon type arrives as one byte. Type 0 is followed by a single byte that becomes the
		// id text (byte 5 gives "5"); any other type is followed by a ReadString16 value.
		iconType = reader.ReadByte();
		if (iconType == 0)
		{
			iconId = reader.ReadByte().ToString();
		}
		else
		{
			iconId = reader.ReadString16();
		}
		unionName = reader.ReadString16();
		shortName = reader.ReadString16();
		unionIcon = reader.ReadString16();
		fight = reader.ReadInt32();
		officialName = reader.ReadString16();
	}
}

public class AWorldMapLogic : MonoBehaviour {

	/// <summary>
	/// Records a grid cell position and the local time at which it was created.
	/// </summary>
	public class Grid
	{
		public Vector2 gridPos;
		public DateTime lastUpdated;//收到此网格数据时间
		
		public Grid(float gridx,float gridy)
		{
			gridPos.x = gridx;
			gridPos.y = gridy;
			lastUpdated = DateTime.Now;
		}
	}
	
	/// <summary>
	/// Awake copies this into pathLimit, replacing the field's initial value of 10.
	/// </summary>
	public const int PATH_LIMIT_COUNT = 100;
	public const string WORLD_NO_SHOWING_PREFAB_PATH = "noShowing";
	public const string TIMER_ABANDON = "abandon";
	public const string TIMER_COLLECT = "collectQ";
	public const string TIMER_DEFENDER_RECOVER = "defenderReconver";
	public const string TIMER_CASTLE_SAFE = "castleSafe";
	public const string TIMER_MONSTER_EXIST = "monsterExist";
	
	/// <summary>
	/// Emptied by DestoryLogicMap when the world map is exited.
	/// </summary>
	public Dictionary<long, Grid> gridDic = new Dictionary<long, Grid>();
	
	/// <summary>
	/// Compared against the time since lastReceive in WorldObjRefreshOnTime.
	/// </summary>
	public float updateInterval = 10f;//单位:秒
	public DateTime lastReceive = DateTime.Now;
    public int gridMaxCount = 100;
	
	public int pathLimit = 10;//控制寻路
	
	/// <summary>
	/// Keyed by MapTool.MakeKey of the tile coordinate. Both removal methods and
	/// MainCityPositionUpdate compute the key the same way.
	/// </summary>
	public Dictionary<long, TileInfo> tileInfoDic = new Dictionary<long, TileInfo>();

	/// <summary>
	/// 所有的 世界建筑筑队列
	/// </summary>
	public Dictionary<long, WorldBaseObject> worldObejctDic = new Dictionary<long, WorldBaseObject>();
	/// <summary>
	/// Static, and keyed the same way as tileInfoDic; MainCityPositionUpdate removes the old castle
	/// key from both.
	/// </summary>
	public static Dictionary<long, TileInfo> myTileInfoDic = new Dictionary<long, TileInfo>();
	public static bool cameraIsMoving = false;
	public static bool isMoving2NewCity = false;



	/// <summary>
	/// Assigned in Awake. MapRefreshHandler is static and dereferences it, so it must exist before
	/// that handler runs.
	/// </summary>
	public static AWorldMapLogic instance;

	/// <summary>
	/// Reset to 0 by InitWorldCameraPosition, so OnFirstReceive fires again after each entry into
	/// the world map.
	/// </summary>
	public int receiveCount = 0; 
	/// <summary>
	/// Both flags are raised by SetMapDirty and lowered together by SetMapClean after Update has
	/// requested data.
	/// </summary>
	protected bool mapIsDirty = false;
	protected bool forceRefresh = false;//强制刷新
	/// <summary>
	/// One grid cell spans gridRow by gridCol tiles in Grid2Tile and Tile2Grid, so with 2 a cell
	/// covers 2x2 tiles.
	/// </summary>
	private int gridRow = 2;
	private int gridCol = 2;
	public List<int> mySightList = new List<int>();

	/// <summary>
	/// Reused by every UpdateDataGrid call as the output buffer for the camera corners.
	/// </summary>
	protected Vector3[] corners = new Vector3[4];
	protected List<Vector2> requestGrid = new List<Vector2>();

    // 私有构造，防止单例被意外new
    private AWorldMapLogic(){}

    public int GridRow
    {
        get { return gridRow; }
    }

    #region Events

    public delegate void OnMapUpdateDelegate();
    public delegate void OnFirstReceiveDelegate();

    public event OnMapUpdateDelegate OnMapUpdateEvents;
    public OnFirstReceiveDelegate OnFirstReceive;

    /// <summary>
    /// Overwritten by each GetTileDetailInfo call, so only the most recent callback is held.
    /// </summary>
    public System.Action       OnGetTileDetailInfoDone;

	public Transform           worldUIRoot;
	public Transform           pathRoot;
	public TileInfo            myMainCastle;

	/// <summary>
	/// Each call adds another subscription of both handlers. ExitWorldMap removes one of each, so
	/// enter and exit calls must stay paired.
	/// </summary>
	public void RegisterEvents()
	{
		OnMapUpdateEvents += WorldObjRefreshOnTime;
		OnMapUpdateEvents += WorldExpeditionTroop.UpdateExpeditionLines;
	}

    private void OnUnionDataUpdate()
    {
        UnionInfo.UpdateTargetPrefab();
    }
	/// <summary>
	/// Called every frame from Update. The null check covers the state with no subscribers.
	/// </summary>
	public void InvokeEvents()
    {
        if (OnMapUpdateEvents != null)
        {
            OnMapUpdateEvents();
        }
	}
	
   /// <summary>
   /// Fires OnFirstReceive only while the counter is still 0, then increments it, so later calls do
   /// nothing until the counter is reset.
   /// </summary>
   public void InvokeFirstReceiveEvents()
   {
		if (receiveCount == 0 )
		{
			if (OnFirstReceive != null)
			{
				OnFirstReceive();
			}
		}
	   receiveCount++;
	}
	
	void OnUnionInfoUpdate()
	{
		SetMapDirty(true);
	}

	/// <summary>
	/// Sets the singleton and raises the path limit from the field's initial value to
	/// PATH_LIMIT_COUNT.
	/// </summary>
	public void Awake()
	{
		AWorldMapLogic.instance = this;
		pathLimit = PATH_LIMIT_COUNT;
	}
	
    /// <summary>
    /// Every subscription added here is removed in OnDisable, so a disabled component receives no
    /// notifications.
    /// </summary>
    public void OnEnable()
    {
        UnionInfo.OnUserUnionInfoDataUpdate += OnUnionInfoUpdate;
        UnionInfo.OnUserUnionInfoDataUpdate += OnUnionDataUpdate;
        ANotifications.OnMainCastleBuffChangedHandler     += OnMainCastleBuffChanged;
        ANotifications.OnWorldMapObjectRemovedHandler     += OnWorldMapObjectRemoved;
        ANotifications.OnWorldMapObjectChangedHandler     += OnWorldMapObjectChanged;
        ANotifications.OnExpeditionStartedHandler += OnExpeditionStarted;
        ANotifications.OnTroopRetreatedHandler += OnTroopRetreated;
    }

    public void OnDisable()
    {
        UnionInfo.OnUserUnionInfoDataUpdate -= OnUnionInfoUpdate;
        UnionInfo.OnUserUnionInfoDataUpdate -= OnUnionDataUpdate;
        ANotifications.OnMainCastleBuffChangedHandler     -= OnMainCastleBuffChanged;
        ANotifications.OnWorldMapObjectRemovedHandler     -= OnWorldMapObjectRemoved;
        ANotifications.OnWorldMapObjectChangedHandler     -= OnWorldMapObjectChanged;
        ANotifications.OnExpeditionStartedHandler -= OnExpeditionStarted;
        ANotifications.OnTroopRetreatedHandler -= OnTroopRetreated;
    }

    void OnMainCastleBuffChanged()
    {
        if (myMainCastle != null && myMainCastle.worldObject != null)
        {
            myMainCastle.worldObject.RefreshUI();
        }
    }

    void OnWorldMapObjectRemoved(long databaseID)
    {
        RemoveWorldObject(databaseID);
    }

    /// <summary>
    /// The changed position is not used. Any change forces a full refresh.
    /// </summary>
    void OnWorldMapObjectChanged(int position1D)
    {
        SetMapDirty(true);
    }

    void OnExpeditionStarted()
    {
        SetMapDirty(true);
    }

    void OnTroopRetreated()
    {
        SetMapDirty(true);
    }

    #endregion
	
	/// <summary>
	/// 请求网格内的建筑
	/// </summary>
	/// <param name='gridCoordinate'>
	/// Grid coordinate.
	/// </param>
	public void RequestVisibleBuilding(Vector2 gridCoordinate,bool exit =false ,bool visa = false)
	{
		// With gridRow 2 the radius is 1. The grid coordinate is scaled to tiles and offset by the
		// radius to reach the cell's middle: grid (3,4) becomes tile (6,8), which is requested as
		// centre (7,9) with radius 1.
		int radiusX  = gridRow / 2;
		Vector2 tileCoord = Grid2Tile(gridCoordinate);
		Vector2 gridTileV2 = Vector2.one;
		gridTileV2.x = tileCoord.x + radiusX;
		gridTileV2.y = tileCoord.y + radiusX;
		RequestVisibleBuilding((int)gridTileV2.x,(int)gridTileV2.y,radiusX,radiusX,exit,visa);
	}

    public void GetTileDetailInfo(Vector2 tilePos, System.Action getTileDetailInfoDone = null)
    {
        int tileId = MapTool.Coordinate2Position(tilePos);
        GetTileDetailInfo(tileId, getTileDetailInfoDone);
    }

	public void GetTileDetailInfo(int tileId, System.Action getTileDetailInfoDone = null)
	{
		// Only stored here; the send's own completion delegate is empty and does not call it.
		OnGetTileDetailInfoDone = getTileDetailInfoDone;
		ANetManager.SocketGameSend(
			delegate (NetStream writer) {
				writer.WriteInt32(227);
				writer.WriteInt32(tileId);
			},
			delegate () {
			}
			);
	}

	public enum AbandonType
	{
		abandon = 0,
		cancel = 1
	}
	
    public void AbandonTile(Vector2 tilePos, AbandonType type)
    {
        int tileId = MapTool.Coordinate2Position(tilePos);
        AbandonTile(tileId, type);
    }

    public void AbandonTile(int tileId, AbandonType type)
	{
		// The abandon type is written as a single byte holding its enum value, 0 or 1.
		ANetManager.SocketGameSend(
			delegate (NetStream writer) {
				writer.WriteInt32(228);
				writer.WriteInt32(tileId);
				writer.WriteByte((byte)type);
			},
			delegate () {
			}
			);
	}

	/// <summary>
	/// Writes the message id, the current server id, the centre x, centre y, both radii and an exit
	/// flag, in that order.
	/// </summary>
	public void RequestVisibleBuilding(int centerX,int centerY,int radiusX,int radiusY,bool exit =false,bool visa = false)
	{
		ANetManager.SocketGameSend(
			delegate (NetStream writer) {
				writer.WriteInt32(10);
				writer.WriteInt32(ANetModulesDataAtlas.currentServerId);
				if(visa)
				{
					writer.WriteInt32(-1);//如果为飞点。不传。服务器会处理为主城位置。
				}
				else{
					writer.WriteInt32(centerX);
				}
				
				writer.WriteInt32(centerY);
				writer.WriteInt32(radiusX);
				writer.WriteInt32(radiusY);
				// The bool is sent as a byte, 1 for exit and 0 otherwise.
				int tmp = 0;
				if (exit)
					tmp = 1;
				writer.WriteByte((byte)tmp);
			},
			delegate () {
			}
			);
	}
	
	public void RequestCancelBuilding(int position,int type)//删除自己在建工程
	{
		ANetManager.SocketGameSend(
			delegate (NetStream writer) {
				writer.WriteInt32(174);
				writer.WriteInt32(position);
				writer.WriteInt32(type);
			},
			delegate () {
			}
			);
	}


	/// <summary>
	/// Converts the object's linked tile coordinate into the one-dimensional position that the
	/// other overload sends.
	/// </summary>
	public void RetreatTroopsRequest(WorldBaseObject wObject)
	{
		var tpos = wObject.linkedTile.tilePos;
		int position = MapTool.Coordinate2Position(tpos);
		RetreatTroopsRequest(position);
	}

	public void RetreatTroopsRequest(int position)
	{
		// The selected troop id is read once at call time and captured by the writer, so a later
		// selection change does not alter this request.
		var troopID = ANetModulesDataAtlas.selectedTroopID;
		ANetManager.SocketGameSend(
			delegate (NetStream writer) {
				writer.WriteInt32(41);
				writer.WriteInt32(position);
				writer.WriteInt64(troopID);
			},
			delegate () {
				// The completion delegate only logs the coordinate and troop id.
				Vector2 p = MapTool.Position2Coordinate(position);
				ADebug.Log(string.Format("RetreatTroopsRequest [{0},{1}] dataKey:{2}", p.x, p.y, troopID));
			});
	}

	/// <summary>
	/// 骷髅要塞筹建
	/// </summary>
	public void FortressCompleteRequest(WorldBaseObject wObject, int type, string param)
	{
		// The fortress is addressed by its linked tile's position. The type goes out as a byte and
		// the parameter as a ReadString16-style string.
		var tpos = wObject.linkedTile.tilePos;
		int position = MapTool.Coordinate2Position(tpos);
		ANetManager.SocketGameSend(
			delegate (NetStream writer) {
				writer.WriteInt32(42);
				writer.WriteInt32(position);
				writer.WriteByte((byte)type);
				writer.WriteString16(param);
			},
			delegate () {
				ADebug.Log(string.Format("FortressCompleteRequest [{0},{1}]", tpos.x, tpos.y));
			});
	}

	public void Initialize()
	{
		// The UI root is created only once, under the UI camera transform and first among its
		// siblings. The scale is reset on every call.
		if(this.worldUIRoot == null)
		{
			GameObject obj = new GameObject();
			obj.name = "worldUIRoot";
			obj.layer = ALayerMask.UI;
			obj.transform.SetParent(AUIManager.uiCameraxFrom);
			worldUIRoot = obj.transform;
			worldUIRoot.SetAsFirstSibling();
		}
		worldUIRoot.localScale = Vector3.one;
	}

	
	
	
	public void EnterWorldMap(bool visa=false)
	{    
        RegisterEvents();
        InitWorldCameraPosition();
		int myCastlePosition = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;        
		// Marks the map dirty without force, so the first Update frame that passes the four-frame
		// check requests the visible area.
		SetMapDirty(false);
		// Hides world UI until a later SetAllUIVisible(true), which MainCityPositionUpdate issues
		// after its camera move.
		SetAllUIVisible(false);
        WorldExpeditionTroop.myselfDirty = true;
        WorldExpeditionTroop.worldDirty = true;
		ViewSmallMapLogic.Request();
	}

	/// <summary>
	/// Unsubscribes the two handlers RegisterEvents added, then destroys each tile before clearing
	/// the dictionaries, the grid map, the buffer cache and the server blocks.
	/// </summary>
	public void ExitWorldMap()
	{
        OnMapUpdateEvents -= WorldObjRefreshOnTime;
        OnMapUpdateEvents -= WorldExpeditionTroop.UpdateExpeditionLines;
		WorldExpeditionLine.RemoveAllPath();
        WorldLineFlag.RemoveCache();
		foreach (var v in tileInfoDic)
		{
			TileInfo info = v.Value;
			info.Destory();
		}
		tileInfoDic.Clear();
		worldObejctDic.Clear();
		DestoryLogicMap();
		WorldBufferManager.Instance.RemoveCache();
        AMapPhysic.Instance.ClearServerBlock();
	}

    /// <summary>
    /// Handlers run every frame, but data refresh runs only on frames whose count is divisible by
    /// 4. Dirty marks raised in between collapse into one request.
    /// </summary>
    void Update()
    {
        InvokeEvents();
		if(mapIsDirty && Time.frameCount%4==0)
		{
			UpdateDataGrid();
			SetMapClean();
		}
    }

	/// <summary>
	/// Scans the static myTileInfoDic, not tileInfoDic, and needs every entry to carry a
	/// worldObject.
	/// </summary>
	public List<WorldBaseObject>  GetWOrldObjectByType(WorldObjectType btype)
	{
		List<WorldBaseObject>  rlist = new List<WorldBaseObject>();
		foreach(var v in myTileInfoDic)
		{
			WorldBaseObject obj = v.Value.worldObject;
			if (obj.objectType == btype)
			{
				rlist.Add(obj);
			}
		}
		return rlist;
	}
	
	/// <summary>
	/// Three outcomes: a known tile returns its object; an unknown, unobstructed coordinate returns
	/// a freshly built WorldEmptyLand; an obstructed coordinate returns null.
	/// </summary>
	public WorldBaseObject GetWorldObjectByCoord(Vector2 coordinate)
	{
		long _key = MapTool.MakeKey(coordinate);
		if(tileInfoDic.ContainsKey(_key))
		{
			var tileInfo = tileInfoDic[_key];
			return tileInfo.worldObject;
		}
        else if (!AMapPhysic.Instance.isObstruction(coordinate))
		{
			return new WorldEmptyLand(coordinate);
		}
		return null;
	}
	
	/// <summary>
	/// force defaults to false, so a later plain call replaces an earlier forced one before Update
	/// clears the flags.
	/// </summary>
	public void SetMapDirty(bool force = false)
	{
		mapIsDirty = true;
		forceRefresh = force;
	}
	
	public void SetMapClean()
	{
		mapIsDirty = false;
		forceRefresh = false;
	}

	
	#region  necessary Event delegate
	
	public static void WorldObjectInit()
	{
	}
	
	#endregion
	
	#region time event

    protected void WorldObjRefreshOnTime()
    {
        // Runs every frame through OnMapUpdateEvents. Once updateInterval seconds have passed it
        // restarts the timer and marks the map dirty without force.
        if ((DateTime.Now - lastReceive).Seconds >= updateInterval)
        {
            lastReceive = DateTime.Now;
            SetMapDirty();
        }
    }

	#endregion
	
	#region world map

    protected void InitWorldCameraPosition()
    {
        ADebug.Assert(ANetModulesDataAtlas.cityDic.Count != 0);
        // Moves the camera's x and y onto the world position of the current city's tile and keeps
        // its z.
        int myCastlePosition = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position; 
        Vector2 worldPosition = MapTool.Tile2World(MapTool.Position2Coordinate(myCastlePosition));
        GameObject cameraObj = ASceneManager.Instance.MainWorldCamera;
        Vector3 preWorldPosition = cameraObj.transform.position;
        cameraObj.transform.position = new Vector3(worldPosition.x, worldPosition.y, preWorldPosition.z);
        receiveCount = 0;
    }
	
	/// <summary>
	/// 根据摄像机状态网格
	/// </summary>
	protected void UpdateDataGrid()
	{
		// The corners are widened by MapGridBuffExtend (10%) on both axes, so the requested area
		// slightly exceeds the view.
		MapTool.GetMainCameraCorners(ref corners, MapGridBuffExtend, MapGridBuffExtend);
        float mainCameraHeight = GetCameraDistance();
        // Distance times the tangent of the camera's x rotation. The same shift appears in
        // GetCameraCenterPos and MainCityPositionUpdate.
        float yOffset = mainCameraHeight * Mathf.Tan(ZaldeVexTools.GetRotationX());
        for (int i = 0; i < corners.Length; i++)
        {
            corners[i].y += yOffset;
            corners[i] = MapTool.World2Tile(corners[i]);
        }
        // Builds the tile-space bounding box of the four shifted corners.
        float minx = float.MaxValue;
        float maxx = float.MinValue;
        float miny = float.MaxValue;
        float maxy = float.MinValue;
        for (int i = 0; i < 4; i++)
        {
            if (minx > corners[i].x)
                minx = corners[i].x;
            if (maxx < corners[i].x)
                maxx = corners[i].x;
            if (miny > corners[i].y)
                miny = corners[i].y;
            if (maxy < corners[i].y)
                maxy = corners[i].y;
        }
        // Half the box size, rounded up. A box spanning x 10.2 to 25.7 gives 15.5 / 2 = 7.75, sent
        // as 8.
        int deltaX = Mathf.CeilToInt((maxx - minx) / 2f);
        int deltaY = Mathf.CeilToInt((maxy - miny) / 2f);
        Vector3 cameraPosition = ASceneManager.Instance.MainWorldCamera.transform.position;
        Vector2 cameraCenter = MapTool.World2Tile(cameraPosition);
        RequestVisibleBuilding((int)cameraCenter.x, (int)cameraCenter.y, deltaX, deltaY);
	}
	
	#region data process function
	
	/// <summary>
	/// Passed as both extension arguments of GetMainCameraCorners in UpdateDataGrid.
	/// </summary>
	public const float MapGridBuffExtend = 0.1f;//扩大请求区域百分比
	
	#endregion

	/// <summary>
	/// Updates every tile object except covered tiles. Once more than 500 tiles are held, it keeps
	/// only the objects that are in view, hold a buffer cell or have a linked transform.
	/// </summary>
	public void UpdateVisibleBuilding()
	{
		Dictionary<long, TileInfo>.Enumerator it = tileInfoDic.GetEnumerator();
		while (it.MoveNext())
		{
			var target = it.Current.Value.worldObject;
            if (target.objectType == WorldObjectType.MAP_CELL_TYPE_COVERED_TILE)
                continue;
			it.Current.Value.worldObject.Update();
		}

        if (tileInfoDic.Count > 500)
        {
            Dictionary<long, TileInfo> newTileInfoDic = new Dictionary<long, TileInfo>();
            foreach (KeyValuePair<long, TileInfo> kv in tileInfoDic)
            {
                var target = kv.Value.worldObject;
                if (!target.IsInView && target.objectBufferCell == null && target.linkedTransform == null)
                {
                    AWorldMapLogic.instance.worldObejctDic.Remove(target.dataBaseId);
                    continue;
                }

                newTileInfoDic.Add(kv.Key, kv.Value);
            }
            // A new dictionary is built instead of removing entries inside the foreach, because a
            // Dictionary cannot be modified while it is enumerated.
            tileInfoDic = newTileInfoDic;
        }
	}
	
    public bool isPointInCamera(Vector3 point)
    {
        // hud占层
        Vector2 uiHUDSize = ViewHUDLogic.Instance.GetHUDSize();
        // Margins are half the screen share left after the HUD. A HUD width fraction of 0.6 gives
        // 0.2 on each side.
        float center = (1f - uiHUDSize.x) / 2f;
        float middle = (1f - uiHUDSize.y) / 2f;

        Vector3[] cameraCorner = new Vector3[4];
        MapTool.GetMainCameraCorners(ref cameraCorner, center, middle);
        float x = cameraCorner[0].x;
        float y = cameraCorner[0].y;
        float width = Mathf.Abs(cameraCorner[1].x - cameraCorner[0].x);
        float height = Mathf.Abs(cameraCorner[2].y - cameraCorner[0].y);

        float pointx = point.x;
        float pointy = point.y;
        // Corner 0 is used as the top-left, with y decreasing downward. The point must lie within
        // the width to its right and the height below it.
        if (pointx >= x && pointx <= (x + width)
            && pointy >= (y - height) && pointy <= y)
            return true;
        return false;
    }


	public void MainCityPositionUpdate(int cityId,int newPosition, bool needMove= true)
	{
		// The favourite at the old position is dropped before the city record receives the new
		// one.
		FavoriteCoordinate.Remove(ANetModulesDataAtlas.cityDic[cityId].position);
		ANetModulesDataAtlas.cityDic[cityId].position = newPosition; 
		
		ATiledMap tiledMap = ATiledMap.Instance;	
		if(myMainCastle != null)
		{
			Vector2 newtilePos = MapTool.Position2Coordinate(newPosition);
            Vector2 newWroldPos = MapTool.Tile2World(newtilePos);
            float mainCameraHeight = GetCameraDistance();
            float yOffset = mainCameraHeight * Mathf.Tan(ZaldeVexTools.GetRotationX());
            // Subtracting the tilt offset makes the tilted camera's view centre land on the new
            // tile. This is the inverse of GetCameraCenterPos, which adds it. The castle is then
            // framed 8 world units further along x.
            newWroldPos.y -= yOffset;
            newWroldPos.x += 8;
			long key1 = MapTool.MakeKey(newtilePos);
			Vector2 oldPos = myMainCastle.tilePos;
			long key2 = MapTool.MakeKey(oldPos);
			long dataKey = myMainCastle.worldObject.dataBaseId;

			if(worldObejctDic.ContainsKey(dataKey))
			{
				worldObejctDic.Remove(dataKey);
			}
			TileInfo newTileInfo = null;
			// The old castle tile is destroyed, and its footprint is freed from the obstruction
			// map using its area.
			if(tileInfoDic.ContainsKey(key2)) 
			{
				newTileInfo = tileInfoDic[key2];
				newTileInfo.Destory();
				tileInfoDic.Remove(key2);
				Vector2 area = newTileInfo.worldObject.GetArea();
				AMapPhysic.Instance.RemoveObstruction(oldPos,area);
			}
			if(myTileInfoDic.ContainsKey(key2))
			{
				myTileInfoDic.Remove(key2);
			}

			if(needMove)
			{
				Vector3 pos = Camera.main.transform.position;
				// A 0.5-second linear camera move. The map is marked dirty, and the UI shown
				// again, only after the move completes.
				tiledMap.FocusOn(new Vector3(newWroldPos.x,newWroldPos.y,pos.z),0.5f,Ease.Linear,false,false,() => {
					SetMapDirty(true);
					tiledMap.SetMapDirty();
					SetAllUIVisible(true);
				});
			}
		}
	}
	
	/// <summary>
	/// 计算主镜重头的镜腰在大地图的坐标
	/// </summary>
	public Vector3 GetCameraCenterPos()
	{
        float mainCameraHeight = GetCameraDistance();
        Vector3 pos = Camera.main.transform.position;
        pos.y += mainCameraHeight * Mathf.Tan(ZaldeVexTools.GetRotationX());
        return pos;
	}
	
  	public float GetCameraDistance()
	{
		// The absolute z gap between the camera and the map root, used as camera height in the
		// tilt formulas.
		float distance = Mathf.Abs(Camera.main.transform.position.z - ASceneManager.Instance.WorldMapRoot.transform.position.z);
		return distance;
	}



	/// <summary>
	/// Works by tile key and leaves worldObejctDic unchanged. The area is read before Destory is
	/// called.
	/// </summary>
	public void RemoveWorldObjectByKey(long key)
	{
		if(tileInfoDic.ContainsKey(key))
		{
			var tinfo = tileInfoDic[key];
			ADebug.Log("Remove " + tinfo.tilePos);
			
			Vector2 area = tinfo.worldObject.GetArea();
			Vector2 worldTilePos = tinfo.tilePos;
			AMapPhysic.Instance.RemoveObstruction(worldTilePos,area);
			
			tileInfoDic.Remove(key);
			tinfo.Destory();
		}
	}
	/// <summary>
	/// Works by database id. It destroys the linked tile, drops an OWNER-type favourite at that
	/// position, frees the obstruction and removes the tile key.
	/// </summary>
	public void RemoveWorldObject(long key)
	{
		if (worldObejctDic.ContainsKey(key))
		{
			var target = worldObejctDic[key];
			worldObejctDic.Remove(key);
			var tinfo = target.linkedTile;
			ADebug.Log("Remove " + tinfo.tilePos);
			tinfo.Destory();

            Vector2 tilePos = target.linkedTile.tilePos;
            int position = MapTool.Coordinate2Position(tilePos);
            FavoriteCoordinate favoriteCoordinate;
            FavoriteCoordinate.favoriteCoordinateDic.TryGetValue(position, out favoriteCoordinate);
            if (favoriteCoordinate != null && favoriteCoordinate.type == CoordinateType.OWNER)
                FavoriteCoordinate.Remove(position);
            Vector2 area = target.GetArea();
			AMapPhysic.Instance.RemoveObstruction(tilePos, area);
			long key2 = MapTool.MakeKey(tilePos);
			tileInfoDic.Remove(key2);
		}
	}
	
	public bool IsMyFavorite(Vector2 coordinate, out FavoriteCoordinate favoriteCoordinate)
	{
        int position = MapTool.Coordinate2Position(coordinate);
        if (FavoriteCoordinate.favoriteCoordinateDic.ContainsKey(position))
		{
            favoriteCoordinate = FavoriteCoordinate.favoriteCoordinateDic[position];
			return true;
		}
		favoriteCoordinate = null;
		return false;
	}
	
	/// <summary>
	/// Checks a square around the centre. Size 3 at (10,10) checks x and y from 9 to 11. Integer
	/// halving makes size 4 check the same 9 to 11.
	/// </summary>
	public bool CanPlaceCity(Vector2 tiledpos,int contructionSizeX = 3, int contructionSizeY = 3)
	{
		int X, Y;
		bool canBePlaced = true;
		
		int startX = (int)tiledpos.x - (contructionSizeX - 1)/2;
		
		int startY = (int)tiledpos.y - (contructionSizeY - 1)/2; 
		
		int endX = (int)tiledpos.x + ((contructionSizeX - 1)/2);
		
		int endY = (int)tiledpos.y + ((contructionSizeY - 1)/2);
		
		int dirX = 1, dirY = 1;
		
		for (X = startX; X <= endX; X += dirX)
		{
			for (Y = startY; Y <= endY; Y += dirY)
			{
                bool canPlace = AMapPhysic.Instance.IsNonePhysic(X, Y);
				// Every cell is tested even after a blocked one; the result is true only if all
				// cells are free.
				canBePlaced &= canPlace;
			}
		}
		
		return canBePlaced;
	}
	
	/// <summary>
	/// 世界坐标到逻辑格子的转换
	/// </summary>
	protected Vector2 World2Grid(Vector2 worldPoint2D)
	{
		ATiledMap tiled = ATiledMap.Instance;
		Vector2 gridCoordinate = Vector2.zero;
		float width = tiled.worldMap.tilewidth * gridRow;
		float height = tiled.worldMap.tileheight * gridCol;

        // 等轴
        gridCoordinate.x = (int)(worldPoint2D.x / width - worldPoint2D.y / height);
        gridCoordinate.y = - (int)(worldPoint2D.x / width + worldPoint2D.y / height);

        gridCoordinate.x = gridCoordinate.x - (MapTool.circleWidth ) / (float)MapTool.gridRowCount;
        gridCoordinate.y = gridCoordinate.y - (MapTool.circleWidth ) / (float)MapTool.gridRowCount;
        return gridCoordinate;
	}

    public Vector2 Grid2Tile(Vector2 gridCoordinate)
    {
        Vector2 tileCoordinate = Vector2.one;
        tileCoordinate.x = gridCoordinate.x * gridRow;
        tileCoordinate.y = gridCoordinate.y * gridCol;
        return tileCoordinate;
    }
    protected Vector2 Tile2Grid(Vector2 tileCoordinate)
    {
        Vector2 gridCoordinate = Vector2.one;
        // Division without rounding, so tile (7,9) gives grid (3.5,4.5).
        gridCoordinate.x = tileCoordinate.x / gridRow;
        gridCoordinate.y = tileCoordinate.y / gridCol;
        return gridCoordinate;
    }

	protected void DestoryLogicMap()
	{
		//清除节点
		gridDic.Clear();
	}

	#endregion

	#region refreshUI
	
	/// <summary>
	/// 切换菜单隐藏工程建筑
	/// </summary>
	public void SetAllUIVisible(bool visible)
	{
		// Needs Initialize to have created worldUIRoot first.
		this.worldUIRoot.gameObject.SetActive(visible);
		ATiledMap.Instance.SetMapDirty();
	}
	
	#endregion


	public static TileInfo CreateDummyCastle()
	{
		// Builds a tile at the current city's position. It is not added to any dictionary.
		Vector2 tilePos = MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
		var tile = new TileInfo(tilePos, new WorldPlayerCity());
		return tile;
	}

    #region network

    [NetAttribute(1, 0, 10096)]
    public static void MapRefreshHandler(NetStream reader)
    {
        ADebug.Log("MapRefreshHandler");
        // Refreshes only while the scene manager reports the world map is active; it bypasses the
        // dirty flag and sends the request at once.
        if (ASceneManager.Instance.isInWorld)
        {
            instance.UpdateDataGrid();
        }
    }
    #endregion
}
