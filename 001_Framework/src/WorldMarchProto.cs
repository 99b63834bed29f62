/*
 * Handles the march pushes. For the user's marches, it reads the troop list and, under each
 * troop's id, swaps the HUD collection timer for an expedition timer. The handler with role 1 for
 * that id then fires the expedition notice and rebuilds the HUD troop list if it is shown. For a
 * march end, it removes the troop's expedition timer and ends its expedition.
 */
using Framework;

/// <summary>
/// 行军的推送：10170 我的部队（出征 16、撤回 41 之后；刷新HUD的外出部队列表），10171 一支部队到达（路线结束）
/// </summary>
class WorldMarchProto
{
    [Net(1, 0, 10170)]
    public static void ReceiveMyMarches(NetStream reader)
    {
        WorldExpeditionTroop.ReadMyInfluencedExpeditionTroops(reader);
        foreach (WorldExpeditionTroop troop in WorldExpeditionTroop.myExpeditionTroopList)
        {
            // 在路上的部队不再采集（它留在地块上时的采集计时与行军计时同名，都写HUD的同一格）
            GameTimerManager.Remove(GameTimerType.HUDCollection, troop.troopDataBaseId.ToString());
            GameTimerManager.Add(troop.troopDataBaseId.ToString(), troop.countdownInfo, GameTimerType.HUDExpedition, null);
        }
    }

    [Net(1, 1, 10170)]
    public static void ReceiveMyMarches_Event(NetStream reader)
    {
        ANotifications.OnExpeditionStarted();
        if (ViewHUDExpeditionTroopsAdapter.instance != null && ViewHUDExpeditionTroopsAdapter.instance.listview != null)
        {
            ViewHUDExpeditionTroopsAdapter.instance.Initialize();
            ViewHUDExpeditionTroopsAdapter.instance.listview.RefreshData(null);
        }
    }

    [Net(1, 0, 10171)]
    public static void ReceiveMarchEnded(NetStream reader)
    {
        long troopDataBaseId = reader.ReadInt64();
        // The timer key is the same id string used when the timer was added, and the timer is
        // removed before OnEndExpedition runs.
        GameTimerManager.Remove(GameTimerType.HUDExpedition, troopDataBaseId.ToString());
        WorldExpeditionTroop.OnEndExpedition(troopDataBaseId);
    }
}
