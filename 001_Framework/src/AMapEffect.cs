using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map's effects: the fog of war (sightsCellDic: the tiles in sight, set from the union's cities' view ranges),
/// the colouring of tiles hit by an effect (effectCellDic, e.g. a nuclear strike) and the belong-colour bottom layer.
/// Tiles are keyed by MapTool.MakeKey(x, y).
/// </summary>
public class AMapEffect
{
    public enum EffectType
    {
        None = 0,
        Nuclear = 1
    }

    //fog tile id of a tile in sight: no tile (see ATiledMap.UpdateEffectDraw)
    public const int SIGHT_TILE_ID = 0;

    private static AMapEffect instance;

    public static AMapEffect Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AMapEffect();
            }
            return instance;
        }
    }

    public bool openFog = false;
    public bool openBelongBottom = false;
    public Dictionary<long, EffectCell> sightsCellDic = new Dictionary<long, EffectCell>();
    public Dictionary<long, EffectCell> effectCellDic = new Dictionary<long, EffectCell>();

    public bool IsHaveEffect()
    {
        return effectCellDic.Count > 0;
    }

    /// <summary>
    /// Adds the tiles (world positions) to those in sight.
    /// </summary>
    public void SetWorldSights(List<int> positions)
    {
        for (int i = 0; i < positions.Count; i++)
        {
            Vector2 coordinate = MapTool.Position2Coordinate(positions[i]);
            long key = MapTool.MakeKey(coordinate);
            if (!sightsCellDic.ContainsKey(key))
            {
                EffectCell cell = new EffectCell();
                cell.changeTiledId = SIGHT_TILE_ID;
                sightsCellDic.Add(key, cell);
            }
        }
    }

    /// <summary>
    /// Whether the tile can be seen: always without fog, else when it is in sight.
    /// </summary>
    public bool CoordinateVisable(Vector2 coordinate)
    {
        if (!openFog)
        {
            return true;
        }
        return sightsCellDic.ContainsKey(MapTool.MakeKey(coordinate));
    }
}
