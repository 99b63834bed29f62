/// <summary>
/// 任务引导的阶段
/// </summary>
public enum TaskStep
{
    prepare,
    going,
    hangup,
    rewarWaiting,
    rewarded,
    allDone,
}
