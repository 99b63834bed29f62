/*
 * Describes an empty land cell whose type and self-linked tile are set in the constructor.
 * ReadFromNet adds the ownership and a monster flag after the base fields. Unlike other natural
 * objects, ownership comes from the server instead of being fixed, while union, level and flag
 * values stay empty.
 */
using UnityEngine;
using Framework;

/// <summary>
/// 空地类，会在构造函数里初始化tile
/// </summary>
public class WorldEmptyLand : WorldBaseObject
{
    public TheMonster LandDefender
    {
        get
        {
            return landDefender;
        }
    }

    /// <summary>
    /// 防守的部队
    /// </summary>
    protected TheMonster landDefender;

    /// <summary>
    /// 构造函数时初始化tile
    /// </summary>
    public WorldEmptyLand()
        : this(Vector2.one)
    {

    }

    /// <summary>
    /// The parameterless constructor passes (1, 1) here as the coordinate.
    /// </summary>
    public WorldEmptyLand(Vector2 coordinate)
    {
        objectType = WorldObjectType.MAP_CELL_TYPE_EMPTY_LAND;
        linkedTile = new TileInfo(coordinate, this);
    }

    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
        byte landBelongValue = reader.ReadByte();
        // The byte is cast straight to WorldObjectBelong, so it must equal the numeric value of an
        // enum member.
        landBelong = (WorldObjectBelong)landBelongValue;


        byte hasMonsterValue = reader.ReadByte();
        // Only a value of 1 sets hasMonster; 0 or any other value clears it.
        hasMonster = hasMonsterValue == 1;
    }

    public override string GetPrefabPath()
    {
        return string.Empty;
    }

    public override string GetName()
    {
        return RedAlertTools.GetStringContentSafe("clearing");
    }

    //归属
    public override WorldObjectBelong GetBelong()
    {
        return landBelong;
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
        return "base_openspace";
    }
}
