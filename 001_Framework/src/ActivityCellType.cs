/// <summary>
/// 活动详情列表中的格子类型（服务器以 Int32 下发）
/// </summary>
public enum ActivityCellType
{
    /// <summary>
    /// The values are explicit because the server's Int32 is cast straight to this enum, so
    /// renumbering would change its meaning.
    /// </summary>
    ACDesc = 0,
    ACTitle = 1,
    ACMyScore = 2,
    ACScoreNoRank = 3,
    ACMyRewardRace = 4,
    ACMyRewardRush = 5,
    ACScoreType = 6,
    ACRankReward = 7,
    ACUnionScore = 8,
    ACOccupyWorld = 9,
    ACGroupBuy = 10,
    ACCharge = 11,
    ACExchange = 12,
}
