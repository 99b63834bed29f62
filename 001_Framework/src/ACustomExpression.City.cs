/*
 * Expression functions for the building actions. Each checks its arguments with
 * ProtoExpression.CheckArgCount, hands the work to a static method of ViewLevelUpLogic that acts
 * on the current building, and returns 0.
 */
using Framework;

public static partial class ACustomExpression
{
    #region Building -> level up, cancel, remove
    /// <summary>
    /// 升级当前建筑（ANetModulesDataAtlas.currentBuilding）：资源不足时先问是否用金币补足：LevelUpBuilding()
    /// </summary>
    public static object LevelUpBuilding(object[] args)
    {
        ProtoExpression.CheckArgCount("LevelUpBuilding", args);
        ViewLevelUpLogic.NormalUpgrade();
        return 0;
    }

    /// <summary>
    /// 用金币立即完成当前建筑的升级：LevelUpBuildingAtOnce()
    /// </summary>
    public static object LevelUpBuildingAtOnce(object[] args)
    {
        ProtoExpression.CheckArgCount("LevelUpBuildingAtOnce", args);
        ViewLevelUpLogic.Upgrade(1);
        return 0;
    }

    /// <summary>
    /// 取消当前建筑正在进行的建造（CREATE）或升级（LEVEL）：CancelBuildingWork()
    /// </summary>
    public static object CancelBuildingWork(object[] args)
    {
        ProtoExpression.CheckArgCount("CancelBuildingWork", args);
        BuildingInfo info = ANetModulesDataAtlas.currentBuilding;
        // The first timer of type CREATE or LEVEL decides which cancel request is sent. For
        // example, a TimerArray holding a LEVEL timer sends SendCancelUpMessage. With no building,
        // no timers, or neither type, nothing is sent.
        for (int i = 0; info != null && info.TimerArray != null && i < info.TimerArray.Length; i++)
        {
            if (info.TimerArray[i].type == ZaldeVexConst.CREATE)
            {
                ViewLevelUpLogic.SendCancelBuildMessage();
                return 0;
            }
            if (info.TimerArray[i].type == ZaldeVexConst.LEVEL)
            {
                ViewLevelUpLogic.SendCancelUpMessage();
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// 拆除当前建筑：RemoveBuilding()；取消拆除：CancelRemoveBuilding()
    /// </summary>
    public static object RemoveBuilding(object[] args)
    {
        ProtoExpression.CheckArgCount("RemoveBuilding", args);
        ViewLevelUpLogic.BuildingRemove();
        return 0;
    }

    public static object CancelRemoveBuilding(object[] args)
    {
        ProtoExpression.CheckArgCount("CancelRemoveBuilding", args);
        ViewLevelUpLogic.SendCancelBuildingRemoveMessage();
        return 0;
    }
    #endregion
}
