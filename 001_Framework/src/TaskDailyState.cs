/// <summary>
/// 每日任务是否开启/完成
/// </summary>
public enum TaskDailyState
{
    Closed = 0,
    Opened = 1
}
