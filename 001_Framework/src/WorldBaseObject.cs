/*
 * Base for every tile-bound world-map object: it holds a type-to-factory registry built in the
 * static constructor, troop data decoded from the network, and the link between the object and its
 * pooled scene visuals. ReadFromNet fills troopList and calls ClassifyTroops, which sorts troops
 * into stationed, garrison, collection, creation and ruins slots by countdown type and picks a
 * leader. Update calls UpdateBufferTransform, which decides visibility from the camera corners or
 * from the local user's troops. UpdateCellInView then fetches a buffer cell on first view, wires
 * the label and event components and refreshes the UI. Destory destroys the linked scene objects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Framework;
using DG.Tweening;

/// <summary>
/// The debugger display reads linkedTile, so it shows an error while no tile is linked.
/// </summary>
[System.Diagnostics.DebuggerDisplayAttribute("{linkedTile.tilePos.x}-{linkedTile.tilePos.y}")]
public abstract class WorldBaseObject
{


    public  static readonly string WORLD_MONSTER_PREFAB_PATH="default/Game/Prefabs/WorldMap/Building/monster";
    public long dataBaseId;
    public WorldObjectType objectType;
    /// <summary>
    /// The pooled visual cell is fetched in UpdateCellInView. It stays null until the object is
    /// first in view, and it also stays null while GetPrefabPath returns an empty string.
    /// </summary>
    public WorldBufferCell objectBufferCell;
    /// <summary>
    /// Taken from the buffer cell's object transform and nulled by Destory after the object is
    /// destroyed.
    /// </summary>
    public Transform linkedTransform;
    public TileInfo linkedTile;
    public  bool isProtectionOn=false;
    public ViewOccupationLabelLogic worldUICompoent;
    protected WorldObjectCommonEventLogic worldCommonEvent;
    protected MeshRenderer meshRender;
    /// <summary>
    /// Holds every troop from the latest ReadFromNet. ClassifyTroops rebuilds the category fields
    /// below from this list.
    /// </summary>
    protected List<WorldTroop> troopList = new List<WorldTroop>();
    protected WorldTroop leaderTroop;
    /// <summary>
    /// True when any troop here belongs to the local user. In that case the object counts as in
    /// view wherever the camera is.
    /// </summary>
    private bool existMyTroops = false;
    /// <summary>
    /// Changed by AddAttack and ReduceAttack, and never lower than zero.
    /// </summary>
    protected int attackCount = 0;
    /// <summary>
    /// These lists are subsets of troopList filled by ClassifyTroops: MAPSTATION troops here,
    /// MAPGARRISON, GRID_TRAIN and GRID_TUNDEN troops in the next list, and MAPCOLLECT troops in
    /// collectionTroops.
    /// </summary>
    protected List<WorldTroop> zhuZhaTroopList = new List<WorldTroop>();
    protected List<WorldTroop> zhuFangTroopList = new List<WorldTroop>();
 protected List<WorldTroop> collectionTroops = new List<WorldTroop>();
    /// <summary>
    /// The creation and ruins slots each keep the last matching troop in list order, and both are
    /// reset on every classification.
    /// </summary>
    protected WorldTroop creationTroop;
    protected WorldTroop ruinsTroop;

    protected bool hasMonster = false;
    protected Monster monster;
    public string monsterId = string.Empty;

    public bool HasMonster {
        get { return hasMonster; }
    }
   
    public Monster Monster {
        get { return monster; }
    }


    private bool beCovered = false;
	
    public bool BeCovered
    {
        get
        {
            return beCovered;
        }
        set{
            beCovered = value;
        }
    }
    public enum LandBelongType
    {
        none,
        mine,
        allys,
        emeny
    }

    public delegate WorldBaseObject GetNewInstance();

    /// <summary>
    /// Maps each object type to a delegate that builds a new instance. Registration uses the
    /// indexer, so a second entry for the same type replaces the first.
    /// </summary>
    public static Dictionary<WorldObjectType, GetNewInstance> worldObjectType2Instance = new Dictionary<WorldObjectType, GetNewInstance>();
    /// <summary>
    /// The static constructor runs once before the class is first used, so the registry is filled
    /// before any lookup.
    /// </summary>
    static WorldBaseObject()
    {
        AddInstanceMap<WorldEmptyLand>(WorldObjectType.MAP_CELL_TYPE_EMPTY_LAND);
        AddInstanceMap<WorldPlayerCity>(WorldObjectType.MAP_CELL_TYPE_ROLE_CITY);
        AddInstanceMap<WorldStrongHold>(WorldObjectType.MAP_CELL_GARRISON);
        AddInstanceMap<WorldResourceField>(WorldObjectType.MAP_CELL_TYPE_RESOURCE);
        AddInstanceMap<WorldMonster>(WorldObjectType.MAP_CELL_TYPE_MONSTER);
        AddInstanceMap<WorldMovingCity>(WorldObjectType.MAP_CELL_TYPE_CITY_MOVE);
        AddInstanceMap<WorldFortress>(WorldObjectType.MAP_CELL_TYPE_FORTRESS);
        AddInstanceMap<WorldCamp>(WorldObjectType.MAP_CELL_TYPE_CAMP);
        AddInstanceMap<WorldUnionCity>(WorldObjectType.MAP_CELL_TYPE_UNION_CITY);
        AddInstanceMap<WorldObjectUnionStorage>(WorldObjectType.MAP_CELL_TYPE_UINON_WAREHOUSE);
        AddInstanceMap<WorldUnionResourceField>(WorldObjectType.MAP_CELL_TYPE_UINON_RESOURCE);
        AddInstanceMap<WorldUnionDefenseBuilding>(WorldObjectType.MAP_CELL_TYPE_UINON_TOWER);
        AddInstanceMap<WorldUnionSatellite>(WorldObjectType.MAP_CELL_TYPE_UINON_SATELLITE);
        AddInstanceMap<WorldUnionNuclearSilo>(WorldObjectType.MAP_CELL_TYPE_UINON_NUCLEARSILO);
        AddInstanceMap<WorldObjectUnionOther>(WorldObjectType.MAP_CELL_TYPE_UINON_OTHER);
        AddInstanceMap<WorldDungeon>(WorldObjectType.MAP_CELL_TYPE_ECTYPE);
        AddInstanceMap<WorldUnionDetector>(WorldObjectType.MAP_CELL_TYPE_UNION_DETECTOR);

        // Covered tiles reuse the resource-field class, so this type and MAP_CELL_TYPE_RESOURCE
        // both produce WorldResourceField objects.
        AddInstanceMap<WorldResourceField>(WorldObjectType.MAP_CELL_TYPE_COVERED_TILE);
    }
    /// <summary>
    /// The new() constraint lets the delegate construct T directly, and every call returns a new
    /// instance.
    /// </summary>
    private static void AddInstanceMap<T>(WorldObjectType type) where T : WorldBaseObject,new()
    {
        worldObjectType2Instance[type] = new WorldBaseObject.GetNewInstance(() =>
        {
            return new T();
        });
    }
    /// <summary>
    /// 对外公用接口
    /// </summary>
    #region 外部接口
    public abstract long GetUnionId();
    public abstract string GetUnionName();
	public abstract string GetUnionShortName();
	public abstract Sprite GetUnionFlag();
    public abstract string GetName();
    public abstract string GetPrefabPath();
    public abstract int GetLevel();
    public abstract WorldObjectBelong GetBelong();
    public abstract Vector2 GetArea();
    protected WorldObjectBelong landBelong;

    /// <summary>
    /// Either reference can be null before the object has been in view, so each one is toggled
    /// separately.
    /// </summary>
    public virtual void SetActive(bool state)
    {
        if (linkedTransform != null)
        {
            linkedTransform.gameObject.SetActive(state);
        }
        if (worldUICompoent!=null)
        {
            worldUICompoent.gameObject.SetActive(state);
        }
    }

    public virtual void SetOutlook()
    {

    }

    /// <summary>
    ///  是否是点击后在弹出的面板
    /// </summary>
    public virtual List<string> GetModuleList()
    {
        return new List<string>();
    }

    public virtual void UpdateFavoriteCoordinate()
    {

    }

    public virtual string GetDescription()
    {
        return GetName();
    }

    public virtual string GetMonsterPrefabPath()
    {
        return "";
    }
   public virtual bool NeedLoadUI()
    {
        return false;
    }
    public virtual Timer AbandonTimer()
    {
        return null;
    }

    public virtual Timer CollectTimer()
    {
        return null;
    }
    #endregion
    #region PlayerSetting
    public virtual string GetFlag()
    {
        return "";
    }

    public virtual string MonsterName()
    {
        return "";
    }
    public virtual string MonsterUIIcon()
    {
        return "";
    }
    public virtual string MonsterAnimation()
    {

        return "";

    }
    public virtual string GetIconID()
    {
        return "icon_foodicon";
    }
    public virtual string FavoriteIconID()
    {
        return "WBI_kongdi";

    }

    public virtual string GetWorldExplainID()
    {
        return string.Empty;
    }

    #endregion
    /// <summary>
    /// Reads a count followed by that many troops. troopList is cleared first, so the read replaces
    /// the old troops instead of appending to them. existMyTroops is reset and then set if any
    /// troop's player joyId matches the local user.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        troopList.Clear();
        existMyTroops = false;
        int troopCount = reader.ReadInt32();
        for (int i = 0; i < troopCount; i++)
        {
            WorldTroop worldTroop = new WorldTroop();
            worldTroop.ReadFromNet(reader, this);
            if (worldTroop.playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                existMyTroops = true;
            }
            troopList.Add(worldTroop);
        }
        // Classification runs after the whole list is read, because the choice of leader depends
        // on every troop.
        ClassifyTroops();
        UpdateFavoriteCoordinate();
    }

    public virtual bool IsInState(int state)
    {
        return true;
    }

    public bool ExistMyTroops
    {
        get { return existMyTroops; }
    }

    /// <summary>
    /// Runs every frame. While the label is active and the transform exists, the label sits 20
    /// units below the object's projected UI position.
    /// </summary>
    public void Update()
    {
        UpdateBufferTransform();
        if (worldUICompoent != null)
        {
            if (worldUICompoent.gameObject.activeSelf)
            {
                if (linkedTransform != null)
                    worldUICompoent.transform.position = ZaldeVexTools.WorldToUI(linkedTransform.position) - new Vector3(0, 20, 0);
            }
        }
    }
	public virtual void Destory()
	{
		
		// Nulling the references after destruction keeps Update, SetActive and RefreshUI from
		// touching destroyed objects.
		if (linkedTransform!=null)
		{
			UnityEngine.Object.Destroy( linkedTransform.gameObject);
			linkedTransform = null;
		}
		if (worldUICompoent!=null)
		{
			UnityEngine.Object.Destroy(worldUICompoent.gameObject);
			worldUICompoent = null;
		}
		
	}
    public void RefreshUI()
    {
        if (worldUICompoent != null)
        {
            worldUICompoent.RefreshDataBind();
            worldUICompoent.StartEnd();
        }
        if (worldCommonEvent!=null)
        {
            worldCommonEvent.RefreshDataBind();
            worldCommonEvent.StartEnd();
        }
    }
    /// <summary>
    /// Refreshes only the named binding. Unlike the overload above, it does not call StartEnd.
    /// </summary>
    public void RefreshUI(string key)
    {
        if (worldUICompoent != null)
        {
            worldUICompoent.RefreshDataBind(key);
        }
        if (worldCommonEvent != null)
        {
            worldCommonEvent.RefreshDataBind(key);
        }
    }

    private bool _isInView = false;
    public bool IsInView
    {
        get { return _isInView; }
    }

    /// <summary>
    /// The object is in view when its tile's world position lies in the box between corners 0 and 3
    /// of ATiledMap.cCorners, with corner 0 as the minimum and corner 3 as the maximum. Example:
    /// with corners (0,0) and (10,8), a tile at (5,9) is out of view unless the local user has
    /// troops on it.
    /// </summary>
    public void UpdateBufferTransform()
    {
      

        _isInView = false;
        if (linkedTile.worldObject.objectType==WorldObjectType.MAP_CELL_TYPE_PATH)
        {
            ADebug.Log("catch");
        }
        Vector2 tilePos = linkedTile.worldPosition;
        Vector3[] vcCorners = ATiledMap.cCorners;
        
        if (tilePos.x >= vcCorners[0].x
            && tilePos.x <= vcCorners[3].x
            && tilePos.y >= vcCorners[0].y
            && tilePos.y <= vcCorners[3].y)
        {
            _isInView = true;
        }
        if (existMyTroops)
        {
            _isInView = true;
        }
        if (_isInView)
        {
            UpdateCellInView();
        }
        else
        {
            // Out-of-view objects keep their cell. If the cell is linked to another object, an
            // error is logged and the link is set back to this one.
            if (objectBufferCell!=null)
            {
                if (objectBufferCell.linkedWorldObject != this)
                {
                   ADebug.LogError("objectBufferCell.linkedWorldObject != this");
                   objectBufferCell.linkedWorldObject = this;
                }
            }
        }
    }
    /// <summary>
    /// The cell, transform, event component and renderer are fetched only once, on the first call
    /// with a non-empty prefab path. Later calls only refresh the UI and the label.
    /// </summary>
    public void UpdateCellInView()
    {
        if (objectBufferCell == null)
        {
            string buildingPrefab = GetPrefabPath();
            if (buildingPrefab!= string.Empty)
            {
                objectBufferCell = WorldBufferManager.Instance.GetBufferCell(buildingPrefab,this);
                // When the pooled cell already carries a UI label, its label component is reused.
                if (objectBufferCell.loadUI)
                {
                    worldUICompoent = objectBufferCell.UITransform.GetComponent<ViewOccupationLabelLogic>();
                }
                int tileX = (int)linkedTile.tilePos.x;
                int tileY = (int)linkedTile.tilePos.y;
                GameObject objectPiece = objectBufferCell.objectTranform.gameObject;
                linkedTransform = objectPiece.transform;
                worldCommonEvent = objectPiece.GetComponent<WorldObjectCommonEventLogic>();
                if (worldCommonEvent!=null)
                {
                    worldCommonEvent.linkBaseObj = this;
                    worldCommonEvent.RefreshDataBind();
                    worldCommonEvent.StartEnd();
                }
                // Names the pooled piece after the tile, so tile (12,7) gives "<12-7>".
                objectPiece.name = "<" + tileX.ToString() + "-" + tileY.ToString() + ">";
                meshRender = linkedTransform.GetComponent<MeshRenderer>();
                objectBufferCell.linkedWorldObject.SetOutlook();
            }
        }
        RefreshUI();
        LoadUI();
    }
    /// <summary>
    /// Creates the label from a prefab when needed and places it at the tile position plus
    /// WorldBufferCell.offset. The base NeedLoadUI returns false, so the base class destroys any
    /// existing label instead.
    /// </summary>
    private void LoadUI()
    {
        if (objectBufferCell == null)
        {
            return;
        }

        bool needLoadUI=NeedLoadUI();

        if (needLoadUI)
        {
            if (objectBufferCell.UITransform == null)
            {
                GameObject uiPrefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/OccupationLabel");
                GameObject uiPieceObject = GameObject.Instantiate(uiPrefab) as GameObject;
                objectBufferCell.UITransform = uiPieceObject.transform;
                objectBufferCell.UITransform.SetParent(WorldBufferCell.uiLabelRoot.transform);
                objectBufferCell.UITransform.localScale = Vector3.one;
            }
            Vector3 positionXZ = linkedTile.worldPosition + WorldBufferCell.offset;
            // z is set to 0 before projection, so only the x and y of the offset position affect
            // where the label lands.
            positionXZ = new Vector3(positionXZ.x, positionXZ.y, 0);
            objectBufferCell.UITransform.localPosition=ZaldeVexTools.WorldToUI(positionXZ);

            ViewOccupationLabelLogic uiLogic = objectBufferCell.UITransform.GetComponent<ViewOccupationLabelLogic>();
            uiLogic.linkedWorldObject = this;
            uiLogic.RefreshDataBind();
            uiLogic.StartEnd();
            objectBufferCell.UITransform.gameObject.SetActive(true);
        }
        else
        {
            if (objectBufferCell.UITransform != null)
            {
                UnityEngine.Object.Destroy(objectBufferCell.UITransform.gameObject);
            }
        }
    }

	/// <summary>
	/// 驻守
	/// </summary>
    public System.Collections.Generic.List<WorldTroop> GetGarrissonInfoList()
    {
       
        // Returns the internal list itself, which every ReadFromNet clears and refills.
        return troopList;
    }
	/// <summary>
	/// 驻扎
	/// </summary>
    public System.Collections.Generic.List<WorldTroop> GetGarrisonInfoListZhuZha()
    {
		
        return zhuZhaTroopList;
    }
	public WorldTroop GetRuinsTroop(){
		return ruinsTroop;
	}
	
    public System.Collections.Generic.List<WorldTroop> GetGarrisonInfoCollect()
    {
        return collectionTroops;
    }
    public WorldTroop GetGarrisonInfoConstruction()
    {
        return creationTroop;
    }

    /// <summary>
    /// 驻守
    /// </summary>
    public List<WorldTroop> GetGarrisonInfoListZhuFang()
    {

        return zhuFangTroopList;
    }
    /// <summary>
    /// 驻守扩展
    /// </summary>
    public List<WorldTroop> GetGarrisonInfoListZhuFang(ViewConfirmExpeditionLogic.ExpeditionType expeditionType)
    {
        // Builds a new list of garrison troops whose current state matches the expedition kind.
        // Any other expedition type gives an empty list. Order follows the viewPriority sort from
        // ClassifyTroops.
        List<WorldTroop> troops = new List<WorldTroop>();
        for (int i = 0; i < zhuFangTroopList.Count; i++)
        {
            WorldTroop troop = zhuFangTroopList[i];
            if(expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Collect)
            {
                if(troop.GetState() == WorldTroop.GarrisonInfoType.Collected)
                {
                    troops.Add(troop);
                }
            }else if(expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Train)
            {
                if (troop.GetState() == WorldTroop.GarrisonInfoType.Train)
                {
                    troops.Add(troop);
                }
            }
            else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Garrison)
            {
                if (troop.GetState() == WorldTroop.GarrisonInfoType.ZhuFang)
                {
                    troops.Add(troop);
                }
            }
        }
        return troops;
    }

    /// <summary>
    /// 领头军队
    /// </summary>
    public WorldTroop GetLeaderTroop()
    {
        return leaderTroop;
    }

    /// <summary>
    /// 驻守基类属性
    /// </summary>
    public bool KeepSafe { get; set; }
    public bool Garrisoned { get; set; }
    public bool Abandoned { get; set; }
    public bool CollectedOrTrained { get; set; }
    public enum WorldObjectBelong
    {
        none = -1,
        natural =0,
        mine = 1,//自己的
        emeny = 3,//敌方
        allys = 2,//同盟
    }

    public enum WorldBuildingState
    {
        None,
        Construction,
        Completed,
        LevelUp,
        Discard,
        CanOccupy
    }
    protected void SetUIVisible(bool visible)
    {
        if (worldUICompoent != null)
        {
            GameObject uiold = worldUICompoent.transform.gameObject;
            uiold.SetActive(visible);
        }
    }

    public virtual void SetVisible(bool visible)
    {
        if (linkedTransform != null)
        {
            linkedTransform.gameObject.SetActive(visible);
        }
		SetUIVisible(visible);
    }

    public BuildingTimer abandonTime = new BuildingTimer();
    public List<BuildingTimer> collectTimes = new List<BuildingTimer>();

    /// <summary>
    /// Completed by default. UpdateState, and subclasses that override GetBuildingState, decide
    /// what is reported.
    /// </summary>
    protected WorldBuildingState buildingState = WorldBuildingState.Completed;
    public virtual WorldBuildingState GetBuildingState()
    {
        return buildingState;
    }

    /// <summary>
    /// Starts as an empty timer, but subclasses may set it to null. UpdateState replaces it with
    /// the leader's countdown during construction.
    /// </summary>
    protected BuildingTimer buildTimer = new BuildingTimer();
    public BuildingTimer GetBuildTimer()
    {
        return buildTimer;
    }

    // 自动更新Buliding
    protected virtual void UpdateState()
    {

        // Only a leader with a CREATE countdown gives Construction, and any other leader gives
        // Completed. With no leader, the earlier state and timer stay as they were.
        if(leaderTroop != null)
        {
            if (leaderTroop.countdownInfo.type == "CREATE")
            {
                buildTimer = leaderTroop.countdownInfo;
                buildingState = WorldBuildingState.Construction;
            }
            else
            {
                buildingState = WorldBuildingState.Completed;
            }
        }
    }
	/// <summary>
	/// Resets every category and then scans the troops in list order. Later matches overwrite
	/// leaderTroop, so the last CREATE, MAPSTATION or resource-field MAPCOLLECT troop becomes
	/// leader. Example: [CREATE A, MAPSTATION B] gives creation A and leader B.
	/// </summary>
	protected virtual void ClassifyTroops()
    {
        zhuZhaTroopList.Clear();
        zhuFangTroopList.Clear();
        collectionTroops.Clear();
        leaderTroop = null;
        creationTroop = null;
        ruinsTroop = null;

        // With no troops, every slot stays empty and leaderTroop stays null, which
        // WorldBaseGarrison then replaces with a blank troop.
        if (troopList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < troopList.Count; i++)
        {
            WorldTroop worldTroop = troopList[i];
            if (worldTroop.countdownInfo.type == "CREATE")
            {
                creationTroop = worldTroop;
                leaderTroop = worldTroop;
                if (creationTroop.playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                {
                    // The HUD creation timer is registered only for the local user's own troop,
                    // keyed by its database id.
                    GameTimerManager.Add(creationTroop.dataBaseId.ToString(), creationTroop.countdownInfo, GameTimerType.HUDCreation);
                }
            }
            if (worldTroop.countdownInfo.type == "MAPSTATION")
            {
                zhuZhaTroopList.Add(worldTroop);
                leaderTroop = worldTroop;
            }
            if (worldTroop.countdownInfo.type == "MAPGARRISON"
                || worldTroop.countdownInfo.type == "GRID_TRAIN"
                || worldTroop.countdownInfo.type == "GRID_TUNDEN")
            {
                zhuFangTroopList.Add(worldTroop);
            }

            if (worldTroop.countdownInfo.type == "AT_ECTYPE")
            {
                if (worldTroop.playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                {
                    ruinsTroop = worldTroop;
                }
            }

            if (worldTroop.countdownInfo.type == "MAPCOLLECT")
            {
                collectionTroops.Add(worldTroop);
                if (objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
                {
                    leaderTroop = worldTroop;
                    WorldResourceField res = this as WorldResourceField;
                    // delta is the whole seconds between the client clock and the server's now
                    // converted to client time. The cast truncates, so a 5.8-second gap gives 5.
                    res.delta = (int)(System.DateTime.Now - ZaldeVexTools.ServerTime2ClientTime( worldTroop.countdownInfo.now)).TotalSeconds;
                    
                    // Resource fields register module and gathering timers for every collecting
                    // troop, but the HUD timer only for the local user's troop.
                    GameTimerManager.Add(worldTroop.dataBaseId.ToString(), worldTroop.countdownInfo, GameTimerType.ModuleCollection);
                    GameTimerManager.Add(worldTroop.dataBaseId.ToString(), worldTroop.countdownInfo, GameTimerType.GatheringCollection);

                    if (worldTroop.playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                    {
                        GameTimerManager.Add(worldTroop.dataBaseId.ToString(), worldTroop.countdownInfo, GameTimerType.HUDCollection);
                    }
                }
                else if (objectType == WorldObjectType.MAP_CELL_TYPE_UINON_RESOURCE)
                {
                    // On a union resource field, only the local user's troop sets delta and a HUD
                    // timer. Every collecting troop gets the module timer, and the gathering timer
                    // is added only when the field belongs to the local user's union.
                    if (worldTroop.playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                    {
                        WorldUnionResourceField res = this as WorldUnionResourceField;
                        res.delta = (int)(System.DateTime.Now - ZaldeVexTools.ServerTime2ClientTime(worldTroop.countdownInfo.now)).TotalSeconds;
                        GameTimerManager.Add(worldTroop.dataBaseId.ToString(), worldTroop.countdownInfo, GameTimerType.HUDCollection);
                    }
                    GameTimerManager.Add(worldTroop.dataBaseId.ToString(), worldTroop.countdownInfo, GameTimerType.ModuleUnionCollection);
                    WorldBaseObject.WorldObjectBelong belong = GetBelong();
                    if (belong == WorldBaseObject.WorldObjectBelong.allys)
                    {
                        GameTimerManager.Add(worldTroop.dataBaseId.ToString(), worldTroop.countdownInfo, GameTimerType.GatheringUnionCollection);
                    }
                }
            }
        }
        // Sorts garrison troops by ascending viewPriority, using subtraction as the comparer.
        zhuFangTroopList.Sort((WorldTroop a, WorldTroop b) => { return a.viewPriority - b.viewPriority; });
    }

    public int GetAttackCount()
    {
        return attackCount;
    }

    public void AddAttack()
    {
        ++attackCount;
        // Refreshes only the fight panel binding, not the whole UI.
        RefreshUI("Panel_fight");
        Framework.ADebug.Log("AddAttack" + linkedTile.tilePos.ToString());
    }

    public void ReduceAttack()
    {
        --attackCount;
        // The clamp keeps the count from going below zero when there are more reductions than
        // additions.
        if (attackCount < 0)
        {
            attackCount = 0;
        }
        RefreshUI("Panel_fight");
        Framework.ADebug.Log("ReduceAttack" + linkedTile.tilePos.ToString());
    }
}
