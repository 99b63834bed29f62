/// <summary>
/// BGuide 是新手引导的旧名字：BGuide.cs/BGuide.CGSteps.cs 的代码就是 TaskGuide 的一部分，
/// BGuide.Instance 就是 TaskGuide 的那个对象
/// </summary>
public static class BGuide
{
    /// <summary>
    /// Instance and instance both return TaskGuide.Instance.
    /// </summary>
    public static TaskGuide Instance
    {
        get { return TaskGuide.Instance; }
    }

    public static TaskGuide instance
    {
        get { return TaskGuide.Instance; }
    }
}
