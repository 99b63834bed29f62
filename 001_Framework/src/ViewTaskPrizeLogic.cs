/*
 * Static state of the reward preview dialog, set by whoever opens it.
 */
using Framework;

/// <summary>
/// 奖励预览界面的状态：宝箱图标、能否领取、七日冲刺的第几档奖励
/// </summary>
public class ViewTaskPrizeLogic : UIViewDataBind
{
    public static string boxIconId;
    public static bool isPrizeReady = false;
    public static int activityRushRewardIndex;
}
