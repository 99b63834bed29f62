/*
 * Union detector building on the world map: decodes only the base record, loads a prefab named by
 * dataKey, and covers 3 by 3.
 */
using UnityEngine;
using Framework;

public class WorldUnionDetector : WorldUnionBaseBuilding
{
    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
    }

    public override string GetPrefabPath()
    {
        return "default/Game/Prefabs/WorldMap/Building/" + dataKey;
    }

    public override Vector2 GetArea()
    {
        return Vector2.one * 3; //以3X3出现
    }
}
