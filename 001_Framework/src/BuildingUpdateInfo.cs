/// <summary>
/// 建筑升级信息：升级提示按建筑的服务器状态分类
/// </summary>
public class BuildingUpdateInfo
{
    public enum LogType
    {
        Building = 1,
    }
}
