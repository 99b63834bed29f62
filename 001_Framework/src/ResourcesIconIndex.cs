/// <summary>
/// The page of the resource props dialog (ViewResPropsMainLogic.toggleIndex) for each resource.
/// </summary>
public enum ResourcesIconIndex
{
    food = 0,
    steel = 1,
    oil = 2,
    alloy = 3
}
