/// <summary>
/// Which page of the power console is shown: every building, or the buildings of one resource.
/// </summary>
public enum PowerInfoType
{
    all = 0,
    food = 1,
    metal = 2,
    oil = 3,
    alloy = 4
}
