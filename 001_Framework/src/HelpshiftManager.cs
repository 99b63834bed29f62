/*
 * Each call only writes a Unity log line, so the user id and the conversation and FAQ requests
 * have no other effect on this platform.
 */
using UnityEngine;

/// <summary>
/// 客服（Helpshift）入口。本平台没有 Helpshift SDK：只记录调用。
/// </summary>
public static class HelpshiftManager
{
    public static void SetUserIdentifier(string userId)
    {
        Debug.Log("Helpshift user: " + userId);
    }

    public static void ShowConversation()
    {
        Debug.Log("Helpshift: conversation is not available on this platform");
    }

    public static void ShowFAQs()
    {
        Debug.Log("Helpshift: FAQs are not available on this platform");
    }
}
