/*
 * A map cell outside the player's sight, built on the client for a coordinate rather than read
 * from the network. It has no prefab, belongs to nature, has no union, and has level 0 and a
 * one-tile area.
 */
using UnityEngine;
using Framework;
public class WorldMysteryLand : WorldBaseObject
{

    public WorldMysteryLand(Vector2 coordinate)
    {
        objectType = WorldObjectType.MAP_CELL_TYPE_MYSTERY_LAND;
        linkedTile = new TileInfo(coordinate, this);
    }

    public override string GetPrefabPath()
    {
        return string.Empty;
    }

    public override string GetName()
    {
        // The displayed name comes from the NOT_IN_SIGHT string record; a fixed placeholder text
        // is returned when that record is absent.
        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("NOT_IN_SIGHT");
        if(stringcontent==null) {
            return "策划未填表";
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
    public override string GetIconID()
    {
        return "";
    }

}
