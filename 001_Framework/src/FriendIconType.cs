/// <summary>
/// 好友头像的种类：系统头像或自定义头像
/// </summary>
public enum FriendIconType
{
    NOT_CUSTOM = 0,
}
