/*
 * Generic union building: it reads like any union building and then classifies troops, occupies
 * 3x3 tiles, and loads its prefab by dataKey.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
/// <summary>
/// 联盟其他建筑
/// </summary>
public class WorldObjectUnionOther : WorldUnionBaseBuilding
{
    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
        ClassifyTroops();
    }
    public override Vector2 GetArea()
    {
        return Vector2.one*3;
    }
    public override string GetPrefabPath()
    {
        return "default/Game/Prefabs/WorldMap/Building/" + dataKey;
    }
}
