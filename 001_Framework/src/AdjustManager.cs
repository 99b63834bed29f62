using UnityEngine;

/// <summary>
/// 统计（Adjust）入口。本平台没有 Adjust SDK：只记录事件。
/// </summary>
public static class AdjustManager
{
    public static void TrackEvent(string eventToken)
    {
        Debug.Log("Adjust event: " + eventToken);
    }
}
