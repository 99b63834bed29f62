/*
 * Describes a ruins object on the world map. ReadFromNet reads the base fields and then a fixed
 * id, and GetName resolves that id through the Ruins config, so the name is available only after
 * the read. Ownership is natural, union values are empty and the footprint is 3x3.
 */
using UnityEngine;
using Framework;

public class WorldDungeon : WorldBaseObject
{
    public static readonly string WORLD_DUNGEON_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/feixu";

    //数据的key
    public string dataKey = "ruins";

    public string fixedID;

    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
        // fixedID follows the base-class fields in the stream, so the base read must come first.
        fixedID = reader.ReadString16();
    }

    public override string GetPrefabPath()
    {
        return WORLD_DUNGEON_PREFAB_PATH;
    }

    public override string GetName()
    {
        Ruins ruins = ADataAtlasManager.GetDataWithTypeById<Ruins>(fixedID);
        return RedAlertTools.GetStringContentSafe(ruins.RuinsName);
    }

    //获取图标ID
    public override string GetIconID()
    {
        return "base_ruins";
    }

    //获取等级
    public override int GetLevel()
    {
        return 0;
    }

    //获取对应Player的Unionid
    public override long GetUnionId()
    {
        return 0;
    }

    //获取对应Union的名称
    public override string GetUnionName()
    {
        return string.Empty;
    }

    //获取对应Union的简称
    public override string GetUnionShortName()
    {
        return string.Empty;
    }

    //获取联盟标志
    public override Sprite GetUnionFlag()
    {
        return null;
    }

    //获取建筑面积参数
    public override Vector2 GetArea()
    {
        // 3 * Vector2.one is (3, 3), a three-by-three tile footprint.
        return 3 * Vector2.one;
    }

    //归属
    public override WorldObjectBelong GetBelong()
    {
        return WorldObjectBelong.natural;
    }

    public override string GetWorldExplainID()
    {
        return "ruins";
    }
}
