/// <summary>
/// The effect on one world map tile (AMapEffect): its kind, its strength (0..1) and the fog tile drawn over it (-1: none).
/// </summary>
public class EffectCell
{
    public AMapEffect.EffectType type;
    public double param;
    public int changeTiledId = -1;
}
