/// <summary>
/// The kind of a union building on the world map (Worldbuilding.buildingType).
/// </summary>
public enum WorldObstructionType
{
    //detector (recon centre)
    Obstruction = 1,
    //alliance storehouse
    Storehouse = 2,
    Buff = 3,
    //super resource field
    Field = 4
}
