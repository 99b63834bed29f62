/// <summary>
/// 服务器回复的结果码
/// </summary>
public enum ErrorCode
{
    NoAnyError = 0,
}
