/// <summary>
/// 添加成员列表的分组标题：已在群里的成员 / 搜索结果
/// </summary>
public enum TitleType
{
    AlreadyIn,
    SearchResult
}
