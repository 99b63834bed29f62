/*
 * Represents a camp on the world map: NPC counts, a cure timer and build state read from the
 * server. It also provides the lookups for its prefab, description, union flag and
 * favorite-coordinate entry. ReadFromNet registers the cure timer with GameTimerManager, and also
 * the build timer for the player's own camps under construction, both keyed by dataBaseId.
 * RegisterDelegate hooks static per-second and end callbacks for CampOperation timers. These
 * callbacks find the camp again by that id in the world map's object dictionary and refresh its
 * UI.
 */
using UnityEngine;
using Framework;

/// <summary>
/// 营寨类
/// </summary>
public class WorldCamp : WorldBaseGarrison
{
    #region 属性

    //-------静态部分--------
    public static readonly string WORLD_CAMP_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/barracks";

    /// <summary>
    /// 还活着的Npc数
    /// </summary>
    public int aliveNpc = 0;

    public int maxNpcSize = 0;

    /// <summary>
    /// 医疗所治疗状态
    /// </summary>
    public bool cureStrat = false;

    /// <summary>
    /// 医疗所治疗计时器
    /// </summary>
    public BuildingTimer npcCureTime = new BuildingTimer();

    #endregion



    #region 方法

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Initialize()
    {

    }

    /// <summary>
    /// 从服务器读取数据，并进行相应储存
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        // Stream order matters: the three camp ints and the optional cure timer come before the
        // base-class fields.
        aliveNpc = reader.ReadInt32();
        maxNpcSize = reader.ReadInt32();
        // Only a value of 1 means curing. Any other value reads as not curing, and no timer data
        // is read.
        cureStrat = reader.ReadInt32() == 1 ? true : false;
        if (cureStrat)
        {
            npcCureTime.ReadFromNet(reader);
            GameTimerManager.Add(dataBaseId.ToString(), npcCureTime, GameTimerType.ModuleCampHuiFu);
        }
        base.ReadFromNet(reader);
        WorldObjectBelong belong = GetBelong();
        // Only the player's own camps that are still building get a CampOperation timer, which
        // drives UpdateEveryFrame and OnEnd.
        if (isInBuilding && belong == WorldObjectBelong.mine)
        {
            GameTimerManager.Add(dataBaseId.ToString(), buildTimer, GameTimerType.CampOperation);
        }
    }

    /// <summary>
    /// 获取归属信息
    /// </summary>
    /// <returns></returns>
    public string GetOwnerState()
    {
        WorldBaseObject.WorldObjectBelong belong = GetBelong();
        // Natural camps have no owner, so an empty string is returned.
        if (belong == WorldObjectBelong.natural)
        {
            return "";
        }

        return ownerInfo.playerName;
    }

    public override string GetPrefabPath()
    {
        return WORLD_CAMP_PREFAB_PATH;
    }

    /// <summary>
    /// 更新该大本营收藏坐标
    /// </summary>
    public override void UpdateFavoriteCoordinate()
    {
        WorldBaseObject.WorldObjectBelong belongType = GetBelong();
        // The player's own camp is added as an OWNER favorite. For any other camp, an OWNER
        // favorite at this tile is removed, while favorites of other types are kept.
        if (belongType == WorldObjectBelong.mine)
        {
            FavoriteCoordinate.AddFavoriteCoord(linkedTile, "base_camp", CoordinateType.OWNER);
        }
        else
        {
            int key = MapTool.Coordinate2Position(linkedTile.tilePos);
            FavoriteCoordinate favorite;
            FavoriteCoordinate.favoriteCoordinateDic.TryGetValue(key, out favorite);
            if (favorite != null && favorite.type == CoordinateType.OWNER)
            {
                FavoriteCoordinate.Remove(key);
            }
        }
    }

    /// <summary>
    /// 获取描述信息
    /// </summary>
    public override string GetDescription()
    {
        // All camps share the barracks building config. The description id is resolved to string
        // content, falling back to the raw id when no entry exists.
        Worldbuilding worldBuildTemp = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>("barracks");       //策划修改，都统一用barracks配置为了创建军队营寨

        Stringcontent stringContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(worldBuildTemp.buildingDescription);

        if (stringContent != null)
            return stringContent.content;
        else
            return worldBuildTemp.buildingDescription;
    }

    //获取联盟标志
    public override Sprite GetUnionFlag()
    {
        // Returns null when the owner's union icon has no icon config.
        Iconlist data = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ownerInfo.unionIcon);
        if (data != null)
            return AResource.LoadSpriteFromPrefab(data.foldername, data.uID);
        return null;
    }

    /// <summary>
    /// 获取建筑面积参数
    /// </summary>
    /// <returns></returns>
    public override Vector2 GetArea()
    {
        return Vector2.one;
    }

    //获取图标ID
    public override string GetIconID()
    {
        return "base_camp";
    }

    public override string GetWorldExplainID()
    {
        return "barracks";
    }

    //更新状态
    protected override void UpdateState()
    {
        // A camp that is still building is reported as Discard; every other camp is Completed.
        if (isInBuilding)
        {
            buildingState = WorldBuildingState.Discard;
            return;
        }
        buildingState = WorldBuildingState.Completed;
    }

    public override WorldBuildingState GetBuildingState()
    {
        return buildingState;
    }

    //注册委托
    public new static void RegisterDelegate()
    {
        // Declared new, so it hides the base class's static RegisterDelegate. Both callbacks
        // registered here handle CampOperation timers.
        GameTimerManager.AddSecondDelegateFunc(GameTimerType.CampOperation, UpdateEveryFrame);

        GameTimerManager.AddEndDelegateFunc(GameTimerType.CampOperation, OnEnd);

    }

    /// <summary>
    /// Despite its name, this runs once per second for CampOperation timers. It returns false on
    /// every path.
    /// </summary>
    public static bool UpdateEveryFrame(GameTimer timer)
    {
        if (AWorldMapLogic.instance != null)
        {
            // The timer's databaseId holds the camp's dataBaseId as text; long.Parse throws if it
            // is not numeric.
            long id = long.Parse(timer.databaseId);
            WorldBaseObject baseObject;
            AWorldMapLogic.instance.worldObejctDic.TryGetValue(id, out baseObject);
            if (baseObject != null)
            {
                WorldCamp campObject = baseObject as WorldCamp;
                if (campObject != null)
                {
                    // The UI timer is refreshed only while the camp is shown with a linked UI
                    // component.
                    if (campObject.worldUICompoent != null && campObject.worldUICompoent.linkedWorldObject != null)
                    {
                        if (campObject.dataBaseId == id)
                        {
                            campObject.worldUICompoent.RefreshGameTimer(timer);
                        }
                    }
                }
            }
        }
        return false;
    }

    public static void OnEnd(GameTimer timer)
    {
        if (AWorldMapLogic.instance != null)
        {
            long id = long.Parse(timer.databaseId);
            WorldBaseObject baseObject;
            AWorldMapLogic.instance.worldObejctDic.TryGetValue(id, out baseObject);
            if (baseObject != null)
            {
                WorldCamp campObject = baseObject as WorldCamp;
                if (campObject != null)
                {
                    // When a build timer ends, the camp's UI is refreshed, and both the world map
                    // logic and the tiled map are marked dirty.
                    campObject.RefreshUI();
                }
            }
        }
        if (AWorldMapLogic.instance != null)
        {
            AWorldMapLogic.instance.SetMapDirty(true);
            ATiledMap.Instance.SetMapDirty();
        }
    }

    #endregion
}
