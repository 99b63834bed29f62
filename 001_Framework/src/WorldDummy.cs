/*
 * Stands in for a map cell with no real object. It has the dummy type, a tile linked back to
 * itself, no prefab path, natural ownership, a 1x1 area, and zero or empty union and level values.
 */
using UnityEngine;
using Framework;

public class WorldDummy : WorldBaseObject
{
    public WorldDummy(Vector2 coordinate)
    {
        objectType = WorldObjectType.MAP_CELL_TYPE_DUMMY;
        // The TileInfo receives this object, so the tile and the dummy point at each other.
        linkedTile = new TileInfo(coordinate, this);
    }

    public override string GetPrefabPath()
    {
        return string.Empty;
    }

    public override string GetName()
    {
        return "dummy";
    }

    //归属
    public override WorldObjectBelong GetBelong()
    {
        return WorldObjectBelong.natural;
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

    //获取等级
    public override int GetLevel()
    {
        return 0;
    }

    //获取建筑面积参数
    public override Vector2 GetArea()
    {
        return Vector2.one;
    }

    //获取图标ID
    public override string GetIconID()
    {
        return "";
    }
}
