/// <summary>
/// 引导的状态（业务上的状态，和引导步骤 GuideStep 分开）
/// </summary>
public enum GuideState
{
    none,
    start,
    running,
    hangup,
    complete
}
