/*
 * Handles message 10202 with two handlers. The Self handler reads the reply into
 * dailyOnlineRewardInfo. The Other handler starts a coroutine that checks every half second until
 * CityMapManager.instance exists, then starts the in-city reward display coroutine.
 */
using System.Collections.Generic;
using Framework;
using MovementEffects;

/// <summary>
/// 在线奖励的推送：登录后与每次领取后，服务器发来当前的在线奖励（DailyOnlineRewardInfo.ReadFromNet）；
/// 进城后，城内的在线奖励点显示其倒计时或可领取的气泡（ViewDailyOnlineLogic.SetDailyOnlineRewardCor）
/// </summary>
public static class DailyOnlineRewardNet
{
    public const int SC_DAILY_ONLINE_REWARD = 10202;

    [Net(1, NetRoleType.Self, SC_DAILY_ONLINE_REWARD)]
    static void DailyOnlineRewardInfoHandler(NetStream reader)
    {
        ANetModulesDataAtlas.dailyOnlineRewardInfo.ReadFromNet(reader);
    }

    [Net(1, NetRoleType.Other, SC_DAILY_ONLINE_REWARD)]
    static void DailyOnlineRewardInfoDoEvent(NetStream reader)
    {
        Timing.RunCoroutine(WaitForCity());
    }

    static IEnumerator<float> WaitForCity()
    {
        // Outside the city this loop keeps waiting, so the display starts only after the city map
        // exists.
        while (CityMapManager.instance == null)
        {
            yield return Timing.WaitForSeconds(0.5f);
        }
        Timing.RunCoroutine(ViewDailyOnlineLogic.SetDailyOnlineRewardCor());
    }
}
