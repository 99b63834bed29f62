/// <summary>
/// Holds a system chat message's content text and its parameter string.
/// </summary>
public class SystemMesseage
{
    public string systemChatContent;//系统消息内容
    public string systemChatPara;//系统消息参数
}
