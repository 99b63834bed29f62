/// <summary>
/// 联盟任务的种类、宝箱状态和请求的操作（SendUnionTaskMessage 的 type1）
/// </summary>
public partial class UnionTask
{
    /// <summary>
    /// 任务种类（Alliancetask.tasktype）；PART_TASK 起为需要成员参加的任务
    /// </summary>
    public enum TaskType
    {
        RESOURCE = 1,       //捐献资源
        COLLECT = 2,        //采集资源
        DEFENSE = 3,        //消灭士兵
        COLLECT_COUNT = 4,  //采集次数
        PART_TASK = 5,      //参加探险/寻宝
    }

    /// <summary>
    /// 每个进度宝箱的领取状态（gotStates）
    /// </summary>
    public enum BoxState
    {
        CAN_GET = 1,
        GOTTED = 2,
    }

    /// <summary>
    /// 联盟任务请求的操作
    /// </summary>
    public enum Action
    {
        GET_INFO = 1,   //取任务列表
        GOT_PRIZE = 2,  //领取宝箱（任务 id，宝箱序号；"0", 100 = 全部领取）
        COMPLE = 3,     //参加任务
    }
}
