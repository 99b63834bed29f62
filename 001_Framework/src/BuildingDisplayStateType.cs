/// <summary>
/// What a building is doing, as the screens show it (AUILogic.GetBuildingState).
/// </summary>
public enum BuildingDisplayStateType
{
    BDST_Normal = 0,
    BDST_BuildRunning = 1,
    BDST_UpdateRunning = 2
}
