/*
 * Decodes one world-map tile: its owner, pending operation, monster lifetime, protection period,
 * defender state, resource collections, remaining training and durability. Each optional section
 * is preceded by a flag byte and is read only when that flag is 1. Each timer read is also
 * registered with TimerManager under a fixed type name. The three timer getters fetch timers back
 * by those same names, so they depend on ReadFromNet having run with the matching flag set.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class TileDetailInfo
{

    /// <summary>
    /// One resource entry collected on the tile, given as a type name and an amount.
    /// </summary>
    public class ResourceCollectionInfo
    {
        public string resourceType;
        public int count;

        public ResourceCollectionInfo(string resourceType, int count)
        {
            this.resourceType = resourceType;
            this.count = count;
        }

    }

    /// <summary>
    /// Pending operation on the tile. The raw byte is cast directly, so values outside 0–2 are kept
    /// as unnamed OpeType values.
    /// </summary>
    public enum OpeType
    {
        none,
        abandon,//放弃
        cancel,//取消
    }

    //城市持有者信息
    public bool haveOwner;
    public PlayerInfo ownerInfo = new PlayerInfo();

    public OpeType opeType;

    //城市上怪物存续时间
    public bool hasMonster;
    public BuildingTimer monsterExistTimer = new BuildingTimer();

    //城市上的保护时间
    public bool safe;
    public BuildingTimer safeTimer = new BuildingTimer();

    //城市上的驻军信息
    public string defenderId;
    public Monster defender;
    public bool defenderRecovering;
    public BuildingTimer defenderRecoverTimer = new BuildingTimer();

    //城市上的采集数据
    public List<TileDetailInfo.ResourceCollectionInfo> resourceCollectionInfo = new List<TileDetailInfo.ResourceCollectionInfo>();

    //城市训练营剩余训练
    public int trainExp;

    //城市当前的耐久度
    public int currentDurability;
    public int maxDurability;

    public virtual void ReadFromNet(NetStream reader)
    {
        //所有者信息
        byte haveOwnerbyte = reader.ReadByte();
        haveOwner = haveOwnerbyte == 1;
        if (haveOwner)
        {
            ownerInfo.ReadFromNet(reader);
        }
        //操作信息
        byte opef = reader.ReadByte();
        opeType = (OpeType)opef;
        //怪物存续时间
        byte havemonster = reader.ReadByte();
        hasMonster = havemonster == 1;
        if (hasMonster)
        {
            monsterExistTimer.ReadFromNet(reader);
            TimerManager.SetNoBuildingTimer(monsterExistTimer, "monsterExist");
        }
        //城市保护时间
        byte havesafe = reader.ReadByte();
        safe = havesafe == 1;
        if (safe)
        {
            safeTimer.ReadFromNet(reader);
            TimerManager.SetNoBuildingTimer(safeTimer, "castleSafe");
        }

        //城市防御信息
        defenderId = reader.ReadString16();
        // The defender id is looked up in the Monster table, and the recovery flag byte that
        // follows is read whether or not the lookup matched.
        defender = ADataAtlasManager.GetDataWithTypeById<Monster>(defenderId);
        byte havedefender = reader.ReadByte();
        defenderRecovering = havedefender == 1;
        if (defenderRecovering)
        {
            defenderRecoverTimer.ReadFromNet(reader);
            TimerManager.SetNoBuildingTimer(defenderRecoverTimer, "defenderReconver");
        }

        int resourceCollectCount = reader.ReadInt32();
        // The list is cleared before refilling, so a repeated read replaces the entries instead of
        // appending, and a count of zero leaves it empty.
        resourceCollectionInfo.Clear();
        for(int i = 0; i < resourceCollectCount; i++)
        {
            string resourceType = reader.ReadString16();
            int count = reader.ReadInt32();
            resourceCollectionInfo.Add(new ResourceCollectionInfo(resourceType, count));
        }
        //社区 剩余训练量
        trainExp = reader.ReadInt32();
        currentDurability = reader.ReadInt32();
        maxDurability = reader.ReadInt32();
       
    }


    public string GetUnionName()
    {
        // With no union name the generic ownership text is returned; otherwise the name is
        // formatted into the tips string.
        if (string.IsNullOrEmpty(ownerInfo.unionName) == true)
        {
            return ZaldeVexTools.GetStringContentFormat("alliance_ascription");
        }
        else    
        {
            return ZaldeVexTools.GetStringContentFormat("alliance_name_tips", new object[] { ownerInfo.unionName });
        }
    }

    /// <summary>
    /// Returns the registered timer only while the recovering flag from the last read is set, and
    /// null otherwise.
    /// </summary>
    public Timer DefenderRecoverTimer()
    {
        if(this.defenderRecovering)
        {
            return TimerManager.GetTimerWithType("defenderReconver");
        }
        return null;
    }

    public Timer CastleSafeTimer()
    {
        if (this.safe)
        {
            return TimerManager.GetTimerWithType("castleSafe");
        }
        return null;
    }

    public Timer MonsterExistTimer()
    {
        if(this.hasMonster)
        {
            return TimerManager.GetTimerWithType("monsterExist");
        }
        return null;
    }
}
