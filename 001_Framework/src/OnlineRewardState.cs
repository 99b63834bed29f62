/// <summary>
/// 在线奖励的状态（invalid：还没有从服务器取到）
/// </summary>
public enum OnlineRewardState
{
    invalid
}
