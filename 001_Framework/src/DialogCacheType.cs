/// <summary>
/// 窗口缓存方式（DialogManager），可按位组合
/// </summary>
[System.Flags]
public enum DialogCacheType
{
    /// <summary>
    /// This value is zero, so test for it by equality, because a bitwise AND with it is always
    /// zero.
    /// </summary>
    AutoCache = 0,
    AlwaysCache = 1,
    CacheInCity = 2,
    CacheInWorld = 4,
    CacheInUserUsing = 8,
    CommonCacheInCity = 16,
    CommonCacheInWorld = 32
}
