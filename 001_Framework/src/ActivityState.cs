/// <summary>
/// 活动状态（服务器以 Int32 下发）
/// </summary>
public enum ActivityState
{
    prepare = 0,   //未开始
    running = 1,   //进行中
    end = 2,       //已结束
}
