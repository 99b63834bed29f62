/// <summary>
/// Facebook 好友；friendType 1 = 可邀请好友，2 = 已在游戏中的好友
/// </summary>
public class FBFriend
{
    public string id;
    public string name;
    public string pictureUrl;
    public int friendType;
}
