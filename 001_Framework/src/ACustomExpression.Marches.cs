/*
 * Script-callable handlers for the march screens. Each one passes its argument array to
 * ProtoExpression.CheckArgCount, then either hands off to ViewConfirmExpeditionLogic or reads the
 * selected world object in ANetModulesDataAtlas.
 */
using Framework;

public static partial class ACustomExpression
{
    /// <summary>
    /// 出征详情（enemyInfo）的出征按钮：按选中的部队与出征类型向目标出发：Expedition()
    /// </summary>
    public static object Expedition(object[] args)
    {
        ProtoExpression.CheckArgCount("Expedition", args);
        ViewConfirmExpeditionLogic.Expedition();
        return 0;
    }

    /// <summary>
    /// 当前地块上是否有我的部队（驻留采集等）：ExistMyTroops()
    /// </summary>
    public static object ExistMyTroops(object[] args)
    {
        ProtoExpression.CheckArgCount("ExistMyTroops", args);
        return ANetModulesDataAtlas.currentWorldObject.ExistMyTroops;
    }
}
