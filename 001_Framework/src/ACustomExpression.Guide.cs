using Framework;

public static partial class ACustomExpression
{
    /// <summary>
    /// 游荡引导（Guide 表 weak 为 2）的一步：对话，关掉后箭头指着 HUD 的任务按钮，点了这段游荡引导就完成
    /// </summary>
    public static object GuideWander(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideWander", args, new string[] { "prefabName", "name", "content", "headIcon" });
        WanderGuide.Instance.GuideWander(args[0] as string, args[1] as string, args[2] as string, args[3] as string);
        return 0;
    }
}
