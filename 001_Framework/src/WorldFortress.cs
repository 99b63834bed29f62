/*
 * Keeps the client-side state of one fortress on the world map, plus level-up tables shared by all
 * fortresses. ReadFromNet reads the NPC counts and an optional cure countdown, then passes the
 * rest of the stream to the base class. UpdateState turns the leader troop's countdown into a
 * construction state and registers it with GameTimerManager. RegisterDelegate sends those
 * FortressOperation timers to static per-second and end callbacks, which find the fortress by
 * database id and refresh its UI. Initalize fills the static level lists, so it has to run before
 * the static level lookups.
 */
using System.Collections.Generic;
using Framework;
using System;
using UnityEngine;
using LitJson;

public class WorldFortress : WorldBaseGarrison
{
    /// <summary>
    /// Set from a stream int where only 1 means true; when it is false, npcCureTime is not read and
    /// keeps its previous contents.
    /// </summary>
    public bool cureStrat = false;
    public BuildingTimer npcCureTime = new BuildingTimer();
    public int aliveNpc;//剩余的野人数量
    /// <summary>
    /// Fortress fields are read before the base reader runs, so the stream must carry aliveNpc,
    /// maxNpcSize, the cure flag and, only when the flag is 1, the cure timer, all ahead of the
    /// base object's data.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        aliveNpc = reader.ReadInt32();
        maxNpcSize = reader.ReadInt32();

        cureStrat = (reader.ReadInt32() == 1 ? true : false);
        if (cureStrat)
        {
            npcCureTime.ReadFromNet(reader);
            //记录要倒计时的要塞日常治疗时间。
            GameTimerManager.Add(this.dataBaseId.ToString(), npcCureTime, GameTimerType.ModuleCampHuiFu, null);
        }
        base.ReadFromNet(reader);
    }

    #region 静态接口
    /// <summary>
    /// Loads config levels fortress1 through fortress5 into three parallel static lists, so index 0
    /// holds level 1 data and index 4 holds level 5. The lists are appended to here and never
    /// cleared.
    /// </summary>
    public static void Initalize()
    {
        for (int i = 1; i <= 5; i++)
        {
            Worldbuildinglevel datainfo = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>("fortress" + i);
            levelupTimes.Add((int)datainfo.time);

            List<string> temparchCostinfoList = datainfo.buildCostList;
            Dictionary<string, long> archCostList = new Dictionary<string, long>();
            for (int j = 0; j < temparchCostinfoList.Count; j++)
            {
                string acstr = temparchCostinfoList[j];
                // Each cost entry is expected as name:amount, so "stone:500" becomes key stone
                // with value 500. Entries that do not split into exactly two parts are skipped; a
                // non-numeric amount makes int.Parse throw, and a repeated name makes
                // Dictionary.Add throw.
                string[] acs = acstr.Split(":".ToCharArray());
                if (acs.Length == 2)
                {
                    string a = acs[0];
                    int b = int.Parse(acs[1]);
                    archCostList.Add(a, b);
                }
            }
            levelupDetail.Add(archCostList);
            levelupNeedBuildingIDList.Add(datainfo.needBuildingIDList);
        }

        // The name counter is kept across restarts in PlayerPrefs and starts at 1 when nothing is
        // stored.
        fortressNameIndex = PlayerPrefs.GetInt("fortressNameIndex", 1);
    }
    /// <summary>
    /// Returns null for any index at or past the number of loaded levels, so callers must handle
    /// null after the last level.
    /// </summary>
    public static Dictionary<string, long> getLevelupDetail(int level)
    {
        if (level < levelupDetail.Count)
        {
            return levelupDetail[level];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Indexes the list directly, so an index outside the loaded range throws
    /// ArgumentOutOfRangeException instead of returning a default.
    /// </summary>
    public static List<string> GetLevelUpNeedBuildingIDList(int level)
    {
        return levelupNeedBuildingIDList[level];
    }
    /// <summary>
    /// Out-of-range indexes yield 0 instead of throwing; with five loaded levels, GetLevelUpTime(5)
    /// returns 0.
    /// </summary>
    public static int GetLevelUpTime(int level)
    {
        if (level < 0 || level >= levelupTimes.Count)
        {
            return 0;
        }
        else
        {
            return levelupTimes[level];
        }
    }

    #endregion

    public int maxNpcSize;

    public string GetOwnerState()
    {

        WorldObjectBelong w = GetBelong();
        if (w == WorldObjectBelong.natural)
        {
            return "";
        }
        else
        {
            return ownerInfo.playerName;
        }
    }

    /// <summary>
    /// Does nothing unless a leader troop exists. A CREATE countdown on the troop replaces
    /// buildTimer. Otherwise isInBuilding keeps the current buildTimer running, and when neither
    /// holds, the timer is dropped and the fortress counts as completed. Timers are registered only
    /// for the player's own or allied fortresses, so only those get per-second UI updates and the
    /// end callback.
    /// </summary>
    protected override void UpdateState()
    {
        if (leaderTroop != null)
        {
            if (leaderTroop.countdownInfo.type == "CREATE")
            {
                buildTimer = leaderTroop.countdownInfo;
                buildingState = WorldBuildingState.Construction;
                if (GetBelong() == WorldObjectBelong.mine || GetBelong() == WorldObjectBelong.allys)
                    GameTimerManager.Add(this.dataBaseId.ToString(), leaderTroop.countdownInfo, GameTimerType.FortressOperation, this);
            }
            else
            {
                if (isInBuilding)
                {
                    buildingState = WorldBuildingState.Construction;
                    if (GetBelong() == WorldObjectBelong.mine || GetBelong() == WorldObjectBelong.allys)
                        GameTimerManager.Add(this.dataBaseId.ToString(), buildTimer, GameTimerType.FortressOperation, this);

                }
                else
                {
                    buildTimer = null;
                    buildingState = WorldBuildingState.Completed;
                }
            }
        }
    }
    public override string GetPrefabPath()
    {
        return WORLD_FORTRESS_PREFAB_PATH;
    }


    /// <summary>
    /// Keeps an owner bookmark for the player's own fortress. For any other owner, the bookmark at
    /// this tile is removed only if its type is OWNER, so bookmarks of other types stay in place.
    /// </summary>
    public override void UpdateFavoriteCoordinate()
    {
        WorldObjectBelong w = GetBelong();
        if (w == WorldObjectBelong.mine)
        {
            FavoriteCoordinate.AddFavoriteCoord(linkedTile, "base_fortress", CoordinateType.OWNER);
        }
        else
        {
            int tilePosition = MapTool.Coordinate2Position(linkedTile.tilePos);
            FavoriteCoordinate tempInfo;
            FavoriteCoordinate.favoriteCoordinateDic.TryGetValue(tilePosition, out tempInfo);
            if (tempInfo != null)
            {
                if (tempInfo.type == CoordinateType.OWNER)
                {
                    FavoriteCoordinate.Remove(tilePosition);
                }

            }
        }
    }

    /// <summary>
    /// The description key from the fortress config is looked up in the string table; when there is
    /// no entry, the raw key is shown.
    /// </summary>
    public override string GetDescription()
    {
        Worldbuilding archdata = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>("fortress");
        Stringcontent tempInfo = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(archdata.buildingDescription);
        if (tempInfo == null)
        {
            return archdata.buildingDescription;
        }
        else
        {
            return tempInfo.content;
        }
    }

    public override string GetIconID()
    {
        return "base_fortress";
    }

    /// <summary>
    /// Returns null when the owner's union icon has no icon config entry.
    /// </summary>
    public override Sprite GetUnionFlag()
    {
        Iconlist info = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ownerInfo.unionIcon);

        if (info != null)
        {
            return AResource.LoadSpriteFromPrefab(info.foldername, info.uID);
        }
        else
        {
            return null;
        }

    }

    public override Vector2 GetArea()
    {
        return Vector2.one;
    }

    #region 事件逻辑
    /// <summary>
    /// Connects the FortressOperation timers that UpdateState registers to the two callbacks below;
    /// without this call those timers tick and end without touching the fortress.
    /// </summary>
    public static void RegisterDelegate()
    {
        GameTimerManager.AddSecondDelegateFunc(GameTimerType.FortressOperation, UpdateEveryFrame);
        GameTimerManager.AddEndDelegateFunc(GameTimerType.FortressOperation, OnEnd);
    }

    /// <summary>
    /// Runs on each tick of a FortressOperation timer. The timer's databaseId is parsed as a long,
    /// so a non-numeric id throws. The UI is refreshed only if the object is still on the map as a
    /// WorldFortress with a UI component. Returns false in every case.
    /// </summary>
    public static bool UpdateEveryFrame(GameTimer timer)
    {
        if (AWorldMapLogic.instance != null)
        {
            long key = long.Parse(timer.databaseId);
            WorldBaseObject wBaseObj;
            AWorldMapLogic.instance.worldObejctDic.TryGetValue(key, out wBaseObj);
            if (wBaseObj != null)
            {
                WorldFortress info = wBaseObj as WorldFortress;
                if (info != null)
                {
                    if (info.worldUICompoent != null && info.dataBaseId == key)
                    {
                        info.worldUICompoent.RefreshGameTimer(timer);
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Marks the fortress completed and refreshes its UI, then flags both map layers for redraw
    /// whenever the map logic exists, even if the fortress is no longer found.
    /// </summary>
    public static void OnEnd(GameTimer timer)
    {
        if (AWorldMapLogic.instance != null)
        {
            long key = long.Parse(timer.databaseId);
            WorldBaseObject wBaseObj;
            AWorldMapLogic.instance.worldObejctDic.TryGetValue(key, out wBaseObj);
            if (wBaseObj != null)
            {
                WorldFortress info = wBaseObj as WorldFortress;
                if (info != null)
                {
                    info.buildingState = WorldBuildingState.Completed;
                    info.RefreshUI();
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
    public override string GetWorldExplainID()
    {
        return "fortress";
    }

    #region 静态属性

    /// <summary>
    /// Per-level tables filled by Initalize; index i holds the data for config level fortress(i+1).
    /// </summary>
    protected  static List<Dictionary<string, long>> levelupDetail = new List<Dictionary<string, long>>();
    protected  static List<int> levelupTimes = new List<int>();
    protected  static List<List<string>> levelupNeedBuildingIDList = new List<List<string>>();
    public static int fortressNameIndex=1;
    public static readonly string WORLD_FORTRESS_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/fortressbuild";
    #endregion
}
