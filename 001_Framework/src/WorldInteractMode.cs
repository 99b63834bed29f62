/// <summary>
/// 世界地图的点选方式：一次选一个
/// </summary>
public enum WorldInteractMode
{
    Single,
}
