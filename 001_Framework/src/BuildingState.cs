/// <summary>
/// 建筑在服务器上的状态（BuildingInfo.serverState）
/// </summary>
public enum BuildingState
{
    IN_CONSTRUCT = 1,
}
