/*
 * Fills ASceneEventManager.EventsMap with the open count of each event type from the server. Then
 * it asks the scene event manager, if one exists, to start events from those counts.
 */
using Framework;

/// <summary>
/// 城内随机事件的推送：登录后与领取后，服务器发来各类事件（ASceneEventManager 的 event.case / event.bubble / event.aircraft）
/// 的开启数量（ASceneEventManager.EventsMap），城内据此放出宝箱等
/// </summary>
public static class SceneEventNet
{
    public const int SC_SCENE_EVENTS = 10204;

    /// <summary>
    /// Int32 数量，然后每类：String16 事件类型, Int32 数量
    /// </summary>
    [Net(1, NetRoleType.Self, SC_SCENE_EVENTS)]
    static void SceneEventsHandler(NetStream reader)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string type = reader.ReadString16();
            // Each type in the push overwrites its count. Types not in the push keep their earlier
            // value, because the map is never cleared.
            ASceneEventManager.EventsMap[type] = reader.ReadInt32();
        }
    }

    [Net(1, NetRoleType.Other, SC_SCENE_EVENTS)]
    static void SceneEventsDoEvent(NetStream reader)
    {
        if (ASceneEventManager.instance != null)
        {
            // Skipped when no scene event manager exists. The counts still stay in EventsMap for
            // later use.
            ASceneEventManager.instance.CheckStartState();
        }
    }
}
