/*
 * Expression functions for the daily task, achievement, ranking, lucky-wheel and seven-day-rush
 * buttons. Each takes no arguments, reads the selection stored by its view, calls that view's
 * static request method and returns 0.
 */
using Framework;

public static partial class ACustomExpression
{
    /// <summary>
    /// 每日任务：领取所选的宝箱（ViewTaskDailyLogic.selectedTreasureBox，奖励预览界面的领取按钮）
    /// </summary>
    public static object GetDailyTaskReward(object[] args)
    {
        // The empty name list means the expression takes no arguments.
        ProtoExpression.CheckArgCount("GetDailyTaskReward", args, new string[0]);
        ViewTaskDailyLogic.GetDailyTaskReward();
        return 0;
    }

    /// <summary>
    /// 成就：请求荣誉墙（回复后打开成就界面）
    /// </summary>
    public static object ShowAchievement(object[] args)
    {
        ProtoExpression.CheckArgCount("ShowAchievement", args, new string[0]);
        ViewAchievementLogic.SendHonorWallMessage();
        return 0;
    }

    /// <summary>
    /// 排行榜：请求所选的排行榜（ViewHeroInfoRanwLogic.currentRank，回复后打开排行榜界面）
    /// </summary>
    public static object GetRankList(object[] args)
    {
        ProtoExpression.CheckArgCount("GetRankList", args, new string[0]);
        Rankinglist rank = ViewHeroInfoRanwLogic.currentRank;
        // The ranking row's id is stored as text and parsed to the numeric ranking id; it is sent
        // with the row's default list length.
        ViewHeroInfoRanwLogic.SendRankGetMessage(int.Parse(rank.id), rank.listLengthDefault);
        return 0;
    }

    /// <summary>
    /// 幸运转盘：转一次（转盘界面的开始按钮）
    /// </summary>
    public static object TurnStart(object[] args)
    {
        ProtoExpression.CheckArgCount("TurnStart", args, new string[0]);
        ViewLuckyTurnTabelLogic.SendTurnStartMessage();
        return 0;
    }

    /// <summary>
    /// 七日冲刺：领取所选那天的礼包（ViewTaskPrizeLogic.activityRushRewardIndex，礼包预览界面的领取按钮）
    /// </summary>
    public static object GetActivityRushReward(object[] args)
    {
        ProtoExpression.CheckArgCount("GetActivityRushReward", args, new string[0]);
        ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, ViewTaskPrizeLogic.activityRushRewardIndex);
        // The prize preview is closed right after the claim request is sent, without waiting for a
        // reply.
        AUIManager.CloseDialog("activityRushPrize");
        return 0;
    }
}
