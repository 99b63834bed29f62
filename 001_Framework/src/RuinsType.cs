/// <summary>
/// 遗迹请求（138）的操作：挑战、重置、领取通关奖励
/// </summary>
public enum RuinsType : byte
{
    RELIC_CHALLENGE = 0,
    ERLIC_RESET = 1,
    GET_FINISH_REWARD = 2
}
