/// <summary>
/// 全局变量
/// </summary>
public class GlobalVariable
{
    /// <summary>
    /// 服务器当前时间（秒）
    /// </summary>
    public static long serverSecond
    {
        get { return Global.serverTimeJava; }
    }
}
