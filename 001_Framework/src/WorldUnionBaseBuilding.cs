/*
 * Shared base for union buildings. ReadFromNet parses union identity, level, config keys and troop
 * counts, and registers any rebirth or build timer with GameTimerManager. It looks up the
 * building's level cap in the city config, then lets the base read the rest and classifies troops.
 * Name, icon and state come from config tables keyed by dataKey and level. Static handlers, hooked
 * up by RegisterDelegate, refresh a tile's on-map timer UI each frame and hide it when the timer
 * ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Framework;
/// <summary>
/// 服务器:ProtocolSnapshot中的WorldObjectUnionBase抽象类
/// </summary>
public abstract class WorldUnionBaseBuilding : WorldBaseObject
{
    public long unionId;
    public string unionName;
    public string unionShortName;
    public string unionIcon;
    public int level;
    public string dataKey;
    public string cityKey;
    public int aliveTroops;
    public int maxTroops;
    public BuildingTimer rebirthTimer;
    /// <summary>
    /// Set from the city config during ReadFromNet; it keeps its previous value when no matching
    /// Architecture entry is found.
    /// </summary>
    public int maxLevel;
    /// <summary>
    /// Field order must match the sender. The part read by the base class comes after both optional
    /// timers, so it must stay last.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        unionId = reader.ReadInt64();
        unionName = reader.ReadString16();
        unionShortName = reader.ReadString16();
        unionIcon = reader.ReadString16();
        // Level travels as a single byte, so it ranges from 0 to 255.
        level = reader.ReadByte();
        dataKey = reader.ReadString16();
        cityKey = reader.ReadString16();
        aliveTroops = reader.ReadInt32();
        maxTroops = reader.ReadInt32();
        int DONOT_NEED_REBIRTH=reader.ReadInt32();
        // Only the value 1 carries a rebirth timer, registered under the building's database id.
        // For any other value nothing more is read here, and rebirthTimer keeps what it held.
        if (DONOT_NEED_REBIRTH == 1)
        {
            rebirthTimer = new BuildingTimer();
            rebirthTimer.ReadFromNet(reader);
            GameTimerManager.Add(dataBaseId.ToString(), rebirthTimer, GameTimerType.ModuleUnionBuildingHuiFu, this);
        }
        
        // Scans the Npccity records for the one whose id equals cityKey and stops after it,
        // whether or not an entry matched.
        Dictionary< string, Npccity> dic = ADataAtlasManager.GetDataWithType<Npccity>();
        var enumerator = dic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Npccity data = enumerator.Current.Value;
            if (data.id == cityKey)
            {
                List<string> list = data.Architecture;
                for (int i = 0;i < list.Count; i++)
                {
                    string raw = list[i];
                    string[] break_str = raw.Split(":".ToCharArray());
                    // Entries have the form key:level:max. For example, "storage:5:10" with
                    // dataKey storage sets maxLevel to 5. The first match ends the scan, and
                    // int.Parse throws on non-numeric parts.
                    if (break_str.Length == 3)
                    {
                        string key = break_str[0];
                        int buildLev = int.Parse(break_str[1]);
                        int maxLev = int.Parse(break_str[2]);
                        if (dataKey == key)
                        {
                            maxLevel = buildLev;
                            break;
                        }
                    }
                }
                break;
            }
        }

        int FINISHED = reader.ReadInt32();
        // The value 1 carries a build timer, registered under the tile key as text, which the
        // UnionBuild handlers parse back. Otherwise buildTimer is cleared, so GetBuildingState
        // reports Completed.
        if (FINISHED == 1)
        {
            buildTimer = new BuildingTimer();
            buildTimer.ReadFromNet(reader);
            long key = MapTool.MakeKey(linkedTile.tilePos);
            GameTimerManager.Add(key.ToString(), buildTimer, GameTimerType.UnionBuild, this);
        }
        else
        {
            buildTimer = null;
            long key = MapTool.MakeKey(linkedTile.tilePos);
        }
        base.ReadFromNet(reader);
        ClassifyTroops();
    }

    public override string GetName()
    {
        Worldbuilding wb = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(dataKey);
        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(wb.buildingName);
        if(stringcontent!=null) {
            return stringcontent.content;
        }
        return "联盟建筑";

    }

    public override long GetUnionId()
    {
        return unionId;
    }

    public override string GetUnionName()
    {
        return unionName;
    }

    /// <summary>
    /// Wraps a non-empty short name in brackets, so ABC becomes [ABC]. An empty string stays empty,
    /// and null yields [].
    /// </summary>
    public override string GetUnionShortName()
    {
        if(unionShortName==""){
            return "";
        }
        return "["+unionShortName+"]";
    }

    public override UnityEngine.Sprite GetUnionFlag()
    {
        Iconlist ic  = ADataAtlasManager.GetDataWithTypeById<Iconlist>(unionIcon);
        if(ic!=null){
            return AResource.LoadSpriteFromPrefab(ic.foldername, ic.uID);
        }
        return null;
    }

    public override int GetLevel()
    {
        return level;
    }
    /// <summary>
    /// The key is dataKey plus the level text, so key storage at level 3 reads storage3.
    /// </summary>
    public override string GetIconID()
    {
        string key = dataKey + GetLevel().ToString();
        Worldbuildinglevel wbl = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(key);
        return wbl.buildingIconID;
    }

    /// <summary>
    /// Never returns mine: a nonzero union equal to the user's is allys, and every other case,
    /// union 0 included, is emeny.
    /// </summary>
    public override WorldBaseObject.WorldObjectBelong GetBelong()
    {
        UserInfo userInfo = ANetModulesDataAtlas.userInfo;
        if (unionId != 0)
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

    /// <summary>
    /// Maps the type string of buildTimer: LEVEL, CREATE and REMOVE become level-up, construction
    /// and discard. No timer, or any other type, counts as completed.
    /// </summary>
    public override WorldBuildingState GetBuildingState()
    {
        if(buildTimer!=null){
            if(buildTimer.type=="LEVEL"){
                return WorldBuildingState.LevelUp;
            }else if(buildTimer.type=="CREATE"){
                return WorldBuildingState.Construction;
            }else if(buildTimer.type=="REMOVE"){
                return WorldBuildingState.Discard;
            }
        }
        return WorldBuildingState.Completed;
    }
    /// <summary>
    /// Binds UpdateEveryFrame and UpdateOnEnd to the UnionBuild timer type, the type ReadFromNet
    /// uses for build timers.
    /// </summary>
    public static void RegisterDelegate() {
        GameTimerManager.AddFrameDelegateFunc(GameTimerType.UnionBuild, new GameTimerManager.OnFrameDelegate(UpdateEveryFrame));
        GameTimerManager.AddEndDelegateFunc(GameTimerType.UnionBuild, new GameTimerManager.OnEndDelegate(UpdateOnEnd));
    }
    /// <summary>
    /// Finds the building on the tile whose key is timer.databaseId and hides its TimeTag element.
    /// Nothing happens if the map, tile, union building or its UI is missing, and long.Parse throws
    /// if databaseId is not numeric.
    /// </summary>
    static void UpdateOnEnd(GameTimer timer)
    {
        if (AWorldMapLogic.instance != null)
        {
            long key = long.Parse(timer.databaseId);
            TileInfo tileInfo;
            AWorldMapLogic.instance.tileInfoDic.TryGetValue(key, out tileInfo);
            if (tileInfo != null)
            {
                WorldUnionBaseBuilding storage = tileInfo.worldObject as WorldUnionBaseBuilding;
                if (storage != null)
                {
                    if (storage.worldUICompoent != null)
                    {
                        DataBind bind = storage.worldUICompoent.GetDataBind("TimeTag");
                        bind.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same tile lookup as UpdateOnEnd. It refreshes the building's timer label and, while the
    /// building is levelling, being built or being discarded, also refreshes the open level-up
    /// view. It returns false on every path.
    /// </summary>
    public static bool UpdateEveryFrame(GameTimer timer)
    {
        if (AWorldMapLogic.instance != null)
        {
            long key = long.Parse(timer.databaseId);
            TileInfo tileInfo;
            AWorldMapLogic.instance.tileInfoDic.TryGetValue(key, out tileInfo);
            if (tileInfo != null)
            {
                WorldUnionBaseBuilding storage = tileInfo.worldObject as WorldUnionBaseBuilding;
                if (storage != null)
                {
                    if (storage.worldUICompoent != null)
                    {
                        storage.worldUICompoent.RefreshGameTimer(timer);
                        WorldBuildingState state = storage.GetBuildingState();
                        bool needRefresh = state == WorldBuildingState.Discard || state == WorldBuildingState.Construction || state == WorldBuildingState.LevelUp;
                        if (needRefresh)
                        {
                            if (ViewUnionStorageLevelUpLogic.Instance != null)
                            {
                                ViewUnionStorageLevelUpLogic.Instance.UpdateLabelTime();
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    public override string GetWorldExplainID()
    {
        return dataKey;
    }
    /// <summary>
    /// 默认预制体,
    /// </summary>
    public override string GetPrefabPath()
    {
        return "default/Game/Prefabs/WorldMap/Building/" + dataKey;
    }

}
