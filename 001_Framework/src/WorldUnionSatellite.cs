/*
 * A union building with a 3x3 area whose overrides return the inherited union id, union names and
 * level fields directly. Its network read adds nothing beyond the base data, and its prefab path
 * is the building folder plus dataKey.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;
public class WorldUnionSatellite : WorldUnionBaseBuilding
{
    public Dictionary<string, long> costdic = new Dictionary<string, long>();
    public int nextConstuctTime = 0;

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
    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
    }
}
