/// <summary>
/// The colour of a union building's range border: the row of the range texture used (6 rows),
/// by whom the building belongs to (as WorldBaseObject.WorldObjectBelong).
/// </summary>
public enum RangeColor
{
    natural = 0,
    mine = 1,
    allys = 2,
    emeny = 3
}
