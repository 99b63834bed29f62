/*
 * Impassable map cell built on the client for a coordinate. Its name depends on the terrain type
 * at that tile, and it has no prefab, union or level.
 */
using UnityEngine;
using Framework;
/// <summary>
/// 服务器:ProtocolSnapshot中的WorldObstruction
/// </summary>
public class WorldObstruction : WorldBaseObject
{

    public WorldObstruction(Vector2 coordinate)
    {
        objectType = WorldObjectType.MAP_CELL_TYPE_RESIST;
        linkedTile = new TileInfo(coordinate, this);
    }

    public override string GetPrefabPath()
    {
        return string.Empty;
    }

    /// <summary>
    /// Maps the physics block type at the tile to a string key: hills, trees, water and pyramids
    /// each have one, and any other type keeps the initial key. When no string record is found, the
    /// literal WorldObstruction is returned.
    /// </summary>
    public override string GetName()
    {
        string morenmingzi = "";
        // Tile coordinates are cast to int before the physics lookup, so (12.0, 7.0) queries cell
        // 12, 7.
        int posx = (int)linkedTile.tilePos.x;
        int posy = (int)linkedTile.tilePos.y;
        switch (AMapPhysic.Instance.GetPhysicType(posx, posy))
        {
            case AMapPhysic.BLOCK_INFO.Hill:
                morenmingzi = "map_hillside";
                break;
            case AMapPhysic.BLOCK_INFO.Tree:
                morenmingzi = "map_forest";
                break;
            case AMapPhysic.BLOCK_INFO.Water:
                morenmingzi = "map_lake";
                break;
            case AMapPhysic.BLOCK_INFO.Pyramid:
                morenmingzi = "map_pyramid";
                break;
        }
        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(morenmingzi);
        if(stringcontent==null) {
            return "WorldObstruction";
        }
        return stringcontent.content;
    }

    public override WorldBaseObject.WorldObjectBelong GetBelong()
    {
        return WorldObjectBelong.natural;
    }

    public override long GetUnionId()
    {
        return 0;
    }

    public override string GetUnionName()
    {
        return string.Empty;
    }

    public override string GetUnionShortName()
    {
        return string.Empty;
    }

    public override Sprite GetUnionFlag()
    {
        return null;
    }

    public override int GetLevel()
    {
        return 0;
    }
    public override Vector2 GetArea()
    {
        return Vector2.one;
    }

    
}
