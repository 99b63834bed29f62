/// <summary>
/// 任务列表单元格类型：分类标题或任务
/// </summary>
public enum CellType
{
    title,
    task,
}
