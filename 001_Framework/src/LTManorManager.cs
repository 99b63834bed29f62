/*
 * Keeps manor data decoded from a network stream in a singleton: player cities, manors and
 * resource output records. Each Read method clears its list, reads an Int32 count and then decodes
 * that many records, so a call replaces the list rather than appending to it. Player cities and
 * manors share the ManorBaseInfo layout, with a string read first. The level queries look up each
 * manor's Id in the Resourcefield config data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Framework;
using System.Linq;

class LTManorManager : Framework.Singleton<LTManorManager>
{

    public List<PlayerCityInfo> PlayerCityInfoList = new List<PlayerCityInfo>();
    public List<ManorInfo> ManorInfoList = new List<ManorInfo>();
    public List<ResOutInfo> ResOutInfoList = new List<ResOutInfo>();

    public void Clear()
    {
        PlayerCityInfoList.Clear();
        ManorInfoList.Clear();
        ResOutInfoList.Clear();
    }

    public void ReadPlayerInfo(NetStream stream)
    {
        // Clearing first means a count of zero leaves the list empty.
        PlayerCityInfoList.Clear();
        int size = stream.ReadInt32();
        for (int i = 0; i < size; i++)
        {
            PlayerCityInfo playerInfo = new PlayerCityInfo();
            playerInfo.Initalize(stream);
            PlayerCityInfoList.Add(playerInfo);
        }
    }
    public void ReadManorInfo(NetStream stream)
    {
        ManorInfoList.Clear();
        int size = stream.ReadInt32();
        for (int i = 0; i < size; i++)
        {
            ManorInfo info = new ManorInfo();
            info.Initalize(stream);
            ManorInfoList.Add(info);
        }
    }

    public void ReadResOutInfo(NetStream stream)
    {
        ResOutInfoList.Clear();
        int size = stream.ReadInt32();
        for (int i = 0; i < size; i++)
        {
            ResOutInfoList.Add(ResOutInfo.Create(stream));
        }
    }

    /// <summary>
    /// Ascending integer order for the level list, held in a static field so each sort reuses one
    /// delegate.
    /// </summary>
    private static Comparison<int> cbv = (int l, int r) => l.CompareTo(r);

    public List<ManorInfo> GetManorListByLevel(int level)
    {
        List<ManorInfo> ret = new List<ManorInfo>();

        for (int i = 0; i < ManorInfoList.Count; ++i)
        {
            Resourcefield resFName = ADataAtlasManager.GetDataWithTypeById<Resourcefield>(ManorInfoList[i].Id);
            // A manor whose Id has no Resourcefield entry is skipped, so it matches no level.
            if (resFName == null || level != resFName.level)
            {
                continue;
            }

            ret.Add(ManorInfoList[i]);
        }

        return ret;
    }

    public List<int> GetManorLevelList()
    {
        List<int> ret = new List<int>();

        for (int i = 0; i < ManorInfoList.Count; ++i)
        {
            Resourcefield resFName = ADataAtlasManager.GetDataWithTypeById<Resourcefield>(ManorInfoList[i].Id);
            // Contains keeps each level once: manors at levels 3, 1 and 3 give [3, 1], which the
            // sort turns into [1, 3].
            if (resFName == null || ret.Contains(resFName.level))
            {
                continue;
            }

            ret.Add(resFName.level);
        }

        ret.Sort(cbv);

        return ret;
    }
}

/// <summary>
/// 基础信息
/// </summary>
public class ManorBaseInfo
{
    //xy坐标
    public int X;
    public int Y;
    //当前持久值
    public int CurDurability;
    //最大持久值
    public int MaxDurability;
    public virtual void Initalize(NetStream stream)
    {
        X = stream.ReadInt32();
        Y = stream.ReadInt32();
        CurDurability = stream.ReadInt32();
        MaxDurability = stream.ReadInt32();
    }
}

public class PlayerCityInfo : ManorBaseInfo
{
    //名字
    public string Name;
    /// <summary>
    /// Name comes before the base fields on the wire, so the order is name, X, Y, current
    /// durability and max durability. Swapping these calls would misread every field.
    /// </summary>
    public override void Initalize(NetStream stream)
    {
        Name = stream.ReadString16();
        base.Initalize(stream);
    }
}

public class ManorInfo : ManorBaseInfo
{
    //Resourcefield表存放的配置ID
    public string Id;
    public override void Initalize(NetStream stream)
    {
        // The Id is read before the shared fields, just as Name is for player cities.
        Id = stream.ReadString16();
        base.Initalize(stream);
    }
}

public class ResOutInfo
{
    public byte Type;
    public Int64 Food;
    public Int64 Metal;
    public Int64 Oil;
    public Int64 Alloy;

    public static ResOutInfo Create(NetStream stream)
    {
        ResOutInfo info = new ResOutInfo();
        
        // Fields are read as one byte, then food, metal, oil and alloy as Int64 values, and must
        // keep that order.
        info.Type = stream.ReadByte();
        info.Food = stream.ReadInt64();
        info.Metal = stream.ReadInt64();
        info.Oil = stream.ReadInt64();
        info.Alloy = stream.ReadInt64();

        return info;
    }
}
