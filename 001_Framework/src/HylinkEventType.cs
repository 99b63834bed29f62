/// <summary>
/// 聊天文字里超链接的种类：坐标、网址，或都不是
/// </summary>
public enum HylinkEventType
{
    other,
    position,
    URL
}
