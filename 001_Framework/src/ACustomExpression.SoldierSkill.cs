/*
 * Soldier skill tree handlers that pass unlock and reset requests to ViewSoldierSkillLearnLogic.
 */
using System;
using Framework;

public static partial class ACustomExpression
{
    /// <summary>
    /// 士兵详情的解锁按钮：解锁当前建筑技能树里的该士兵，UnlockSoldier()
    /// </summary>
    public static object UnlockSoldier(object[] args)
    {
        ProtoExpression.CheckArgCount("UnlockSoldier", args);
        ViewSoldierSkillLearnLogic.UnlockSoldier();
        return 0;
    }

    /// <summary>
    /// 士兵技能树的重置：ResetSoldierPoints(0) 用重置道具，ResetSoldierPoints(1) 用金币
    /// </summary>
    public static object ResetSoldierPoints(object[] args)
    {
        ProtoExpression.CheckArgCount("ResetSoldierPoints", args, "state");
        // Convert.ToInt32 accepts a boxed number or a numeric string, so both 1 and "1" give 1;
        // other text throws FormatException.
        ViewSoldierSkillLearnLogic.ResetSoldierPoints(Convert.ToInt32(args[0]));
        return 0;
    }
}
