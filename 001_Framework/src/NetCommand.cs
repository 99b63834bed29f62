/// <summary>
/// The building requests (ids as the requests write them).
/// </summary>
public enum NetCommand
{
    BuildingLevelUp = 4,
    CancelBuildingConstruction = 24,
    CancelBuildingLevelUp = 25,
    CancelDelBuilding = 83
}
