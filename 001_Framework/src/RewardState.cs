/// <summary>
/// 奖励领取状态（服务器以 Int32 下发）
/// </summary>
public enum RewardState
{
    notAchieve = 0,   //未达成
    canReceive = 1,   //可领取
    received = 2,     //已领取
    special = 3,      //特殊
}
