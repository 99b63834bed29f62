/*
 * Union storage site. After the shared union read, it uses the building-level config to fill
 * costdic with the resource cost and to set the next level's construction time.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;
using System;
/// <summary>
/// 联盟采集点
/// </summary>
public class WorldObjectUnionStorage : WorldUnionBaseBuilding
{
    public Dictionary<string, long> costdic = new Dictionary<string, long>();//加速花费的资源
    public int nextConstuctTime=0;
    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
        costdic.Clear();
        string key = dataKey + level;
        Worldbuildinglevel wbl = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(key);
        // Only a cost list with exactly two entries is used, and only its second entry, in
        // name:amount form. For example, "wood:500" stores wood = 500. long.Parse throws if the
        // amount is not numeric.
        if (wbl.buildCostList.Count == 2)
        {
            string raw = wbl.buildCostList[1];
            string[] break_str = raw.Split(":".ToCharArray());
            if (break_str.Length == 2)
            {
                string resName = break_str[0];
                long num = long.Parse(break_str[1]);
                costdic.Add(resName, num);
            }
        }
        // For example, with maxLevel 5, level 3 reads level 4's time, while level 4 reads nothing
        // and keeps the previous value.
        if (level + 1 < maxLevel)	//存在下一等级，才取时间
        {
            string nextBuildKey = dataKey + (level + 1);
            Worldbuildinglevel wbl2 = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(nextBuildKey);
            nextConstuctTime = wbl2.time;
        }
    }

    public override Vector2 GetArea()
    {
        return Vector2.one * 3;
    }

    public override long GetUnionId()
    {
        return unionId;
    }

    public override string GetUnionName()
    {
        return unionName;
    }

    public override string GetUnionShortName()
    {
        return unionShortName;
    }

    public override int GetLevel()
    {
        return level;
    }
    public override string GetPrefabPath()
    {
        return "default/Game/Prefabs/WorldMap/Building/" + dataKey;
    }
}
