/// <summary>
/// 引导中等待的网络操作
/// </summary>
public enum NetOperateType
{
    /// <summary>
    /// Values count up from zero in declaration order, so buildingLevelup is 0.
    /// </summary>
    buildingLevelup,
    freeBuilding,
    trainingacc,
    armyCollect,
    repairFence,
    getTaskReward,
}
