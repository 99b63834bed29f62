/*
 * Special union building with a 3x3 footprint; its prefab is chosen by dataKey and its name comes
 * from its level record.
 */
using Framework;
using UnityEngine;
/// <summary>
/// 特殊联盟建筑
/// </summary>
public class WorldObjectUnionSpecial : WorldUnionBaseBuilding
{
    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
        ClassifyTroops();
    }

    public override string GetName()
    {
        // The level record key is dataKey followed by level, so "tower" at level 2 gives "tower2".
        // That record's buildingID is then used as a string key, with a fixed fallback name.
        string key = dataKey + level;
        Worldbuildinglevel wbl = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(key);
        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(wbl.buildingID);
        if(stringcontent!=null) {
            return stringcontent.content;
        }
        return "特殊建筑";
    }

    public override Vector2 GetArea()
    {
        return Vector2.one * 3;
    }

    public override string GetPrefabPath()
    {
        return "default/Game/Prefabs/WorldMap/Building/" + dataKey;
    }
}
