/// <summary>
/// 服务器状态（与选服列表的状态标签对应）
/// </summary>
public enum ServerState
{
    /// <summary>
    /// Numeric values as the server sends them.
    /// </summary>
    stop = 0,
    New = 1,
    maintain = 2,
    normal = 3,
    busy = 4,
    full = 5,
    Old = 6,
    xinfu = 7,
}
