/*
 * Handlers for the ore purifier building. Unlocking a slot and accelerating both go through
 * ConfirmGold, which opens a second-confirm dialog showing AUILogic.cost and passes the given
 * action as the confirm callback. Removing a gem sends its message directly, with no dialog.
 * ConfirmGold only reads AUILogic.cost and never sets it, so the price must already be stored
 * there before these handlers run.
 */
using System;
using Framework;

public static partial class ACustomExpression
{
    #region Building -> OrePurifier
    /// <summary>
    /// 晶矿净化机：解锁一个槽位（按钮已把价格放进 AUILogic.cost），确认后发 19：BuyGemGrid()
    /// </summary>
    public static object BuyGemGrid(object[] args)
    {
        ProtoExpression.CheckArgCount("BuyGemGrid", args);
        ConfirmGold("gem_unlock", ViewOrePurifierLogic.instance.BuyGemGridMessage);
        return 0;
    }

    /// <summary>
    /// 晶矿净化机：移除所选槽位（removeGenIndex）里等待的矿石（20）：RemoveGem()
    /// </summary>
    public static object RemoveGem(object[] args)
    {
        ProtoExpression.CheckArgCount("RemoveGem", args);
        ViewOrePurifierLogic.instance.RemoveGemMessage();
        return 0;
    }

    /// <summary>
    /// 晶矿净化机：用金币（AUILogic.cost）立即完成正在提纯的矿石，确认后发 9：AccelerateGem()
    /// </summary>
    public static object AccelerateGem(object[] args)
    {
        ProtoExpression.CheckArgCount("AccelerateGem", args);
        ConfirmGold("gem_accelerate", ViewLevelUpLogic.SendAccGoldMessage);
        return 0;
    }

    // 二次确认框，显示要花的金币 AUILogic.cost
    static void ConfirmGold(string contentId, Action onConfirm)
    {
        // The gold panel is filled after the dialog is created, so the price shown is whatever
        // AUILogic.cost holds at this moment.
        Dialog dialog = ZaldeVexTools.ShowSeconConfirm(RedAlertTools.GetStringContentSafe(contentId), onConfirm);
        ViewSecondConfirmMapper mapper = dialog.GetComponent<ViewSecondConfirmMapper>();
        mapper.panelGold.SetActive(true);
        mapper.value.text = AUILogic.cost.ToString();
    }
    #endregion
}
