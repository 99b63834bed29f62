/// <summary>
/// 头像类型：HERO 是 Heroicon 表里的系统头像（iconType 0）
/// </summary>
public enum RANK_ICON_TYPE : byte
{
    HERO = 0
}
