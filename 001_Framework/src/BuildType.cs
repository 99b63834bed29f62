/// <summary>
/// The building work whose state AUILogic.GetBuildingState is asked for:
/// building a new one (store), upgrading (troop), and removing (sweep).
/// </summary>
public enum BuildType
{
    BUILDING_STORE = 0,
    BUILDING_TROOP = 1,
    BUILDING_SWEEP = 2
}
