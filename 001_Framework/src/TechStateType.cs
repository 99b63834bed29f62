/// <summary>
/// 研究所的状态（Research.state）：1 = 正在研究
/// </summary>
public enum TechStateType
{
    researching = 1,
}
