/*
 * Models union buildings, either decoded from the stream or built locally for the construction
 * menu, and the union land plots that hold them. Static data comes from the world building level
 * table, keyed by name plus level, and sets the type, defense footprint, icon, model and score
 * cost. The server's state byte is mapped onto UBuildingState, with idle state 0 resolved by
 * building type. UnionLandInfo reads a plot with its buildings and registers each unfinished build
 * timer with GameTimerManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class UnionBuilding
{
    public enum UBuildingType
    {
        Depot = 6,
        SuperMine = 7,
        DefenseBuilding = 8,
        SpecialBuilding = 9,
    }

    public enum UBuildingState
    {
        Lock = 0,
        Saving = 1, //存储状态
        Resfresh = 2, //刷新状态 ,核弹井
        Gathering = 3, //采集状态
        Defense = 4, //防御
        LevelUp = 5,
        Construction = 6, // 施工
        DisCard = 7, //拆除
        CanBuild = 8, //有资格建造
        Using = 9,  //使用状态
    }

    public string id;
    public string fixedID;
    public string name;
    public UBuildingType buildType;
    public UBuildingState buildState;
    public int maxLevel;
    public int level;
    public int position = -1;
    public BuildingTimer timer;
    public int rangeX; // 防御建筑占用格子长宽
    public int rangeY;
    public int costScores;

    //UI 建造界面用到的属性
    public string icon;
    public int constructionSize;
    public string contructionPrefab;

    public void ReadFromNet(NetStream reader)
    {
        //等级
        level = reader.ReadInt32();
        //建筑名字
        name = reader.ReadString16();
        // The name from the stream serves as both id and fixedID, and the table key appends the
        // level, so level 3 gives the name followed by "3".
        fixedID = name;
        id = name;
        //地点
        position = reader.ReadInt32();
        //建筑物的数据
        Worldbuildinglevel wbl = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(name + level.ToString());
        // A missing table row is only logged, and reading continues so the remaining fields are
        // still consumed from the stream. In that case buildType and the footprint keep their
        // previous values.
        if (wbl == null)
        {
            ADebug.Log("Worldbuildinglevel" + name + level.ToString(), new object[0]);
        }
        if (wbl != null)
        {
            this.buildType = (UBuildingType)wbl.type;
        }
        if (wbl != null && buildType == UBuildingType.DefenseBuilding)
        {
            int len = wbl.paramList.Count;
            // For defense buildings, the last two table parameters give the footprint width and
            // height, so a list ending "2","3" gives rangeX 2 and rangeY 3.
            rangeX = int.Parse(wbl.paramList[len - 2]);

            rangeY = int.Parse(wbl.paramList[len - 1]);
        }

        int state = reader.ReadByte();
        // State 0 means idle, so the state comes from the building type, and a special building
        // with id "NuclearSilo" gets Resfresh. States 1–3 map to Construction, LevelUp and
        // DisCard, and any other value leaves buildState unchanged.
        if (state == 0)
        {
            switch (buildType)
            { 
                case UBuildingType.DefenseBuilding:
                    buildState = UBuildingState.Defense;
                break;
                case UBuildingType.Depot:
                    buildState = UBuildingState.Saving;
                break;
                case UBuildingType.SuperMine:
                    buildState = UBuildingState.Gathering;
                break;
                case UBuildingType.SpecialBuilding:
                    if (id == "NuclearSilo")
                    {
                        buildState = UBuildingState.Resfresh;
                    }
                    else
                    {
                        buildState = UBuildingState.Using;
                    }
                break;
            }
           
        }
        else if (state == 1)
        {
            buildState = UBuildingState.Construction;
        }
        else if (state == 2)
        {
            buildState = UBuildingState.LevelUp;
        }
        else if (state == 3)
        {
            buildState = UBuildingState.DisCard;
        }

        //建筑icon
        if (wbl != null)
        {
            icon = wbl.buildingIconID;
        }

        int hasTimer = reader.ReadInt32();
        if (hasTimer == 1)
        {
            timer = new BuildingTimer();
            timer.ReadFromNet(reader);
        }
        else
        {
            timer = null;
        }

        if (wbl == null)
        {
            // The early return comes after the timer because the timer is the last value this
            // record reads from the stream.
            return;
        }

        this.contructionPrefab = wbl.buildingmodelID;

        // The score cost is the number after the first colon of the second cost entry, so an entry
        // "x:200" gives 200.
        int scores = int.Parse(wbl.buildCostList[1].Split(":".ToCharArray())[1]);
        this.costScores = scores;
    }


    public void ReadFormLocal(string buildid, Worldbuildinglevel buildLevel, int mLevel)
    {
        // A local entry is not placed on the map: it gets position 0, state CanBuild, and both
        // level and maxLevel set to mLevel whatever its type.
        this.fixedID = buildid + mLevel.ToString();
        this.id = buildid;
        Worldbuilding wb = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(buildid);
        this.name = wb.buildingName;
        this.position = 0;
        this.buildType = (UBuildingType)buildLevel.type;
        this.buildState = UBuildingState.CanBuild;
        
        if (buildType == UBuildingType.DefenseBuilding)
        {
            this.level = this.maxLevel = mLevel;
        }
        else
        { 
            this.level = this.maxLevel = mLevel;
        }
        //建筑icon
        icon = buildLevel.buildingIconID;

        this.constructionSize = wb.size;

        this.contructionPrefab = buildLevel.buildingmodelID;

        int scores = int.Parse(buildLevel.buildCostList[1].Split(":".ToCharArray())[1]);
        this.costScores = scores;
    }
}


public class UnionLandInfo
{
    public bool isMain = false;
    public List<UnionBuilding> unionBuildList = new List<UnionBuilding>();
    public int position;
    public string dataKey;

    public void ReadFromNet(NetStream reader)
    {
        //地块位置
        position = reader.ReadInt32();
        //地块构成
        dataKey = reader.ReadString16();

        int mainvalue = reader.ReadByte();
        // Only a main-flag byte of 2 marks the main plot.
        isMain = (mainvalue == 2);

        unionBuildList.Clear();
        int size = reader.ReadInt32();
        for (int i = 0; i < size; i++)
        {
            UnionBuilding record = new UnionBuilding();
            record.ReadFromNet(reader);
            unionBuildList.Add(record);
            //建造计时开始
            if (record.timer != null && record.timer.isEnd == false)
            { 
                // Only unfinished timers are registered, keyed by the building position as text
                // and carrying the building itself.
                GameTimerManager.Add(record.position.ToString(), record.timer, GameTimerType.UnionBuildUI, record);
            }
        }
    }
}
