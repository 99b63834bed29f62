/*
 * Keeps the player's push-notification switches and sends them to the server on each toggle. On
 * the first toggle the dictionary is seeded from the server's settings; after that, the clicked
 * item's entry is set and the whole game setting is sent.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// 推送通知开关：key 是推送项 id，值是开或关；随游戏设置（128）发给服务器
/// </summary>
public static class ANotificationManager
{
    public static Dictionary<string, bool> NotiDict = new Dictionary<string, bool>();

    /// <summary>
    /// 最后一次点击开关按钮的推送项
    /// </summary>
    public static ViewMessageNotificationCellMapper currentMapper;

    public static void ClosePush()
    {
        SetPush(false);
    }

    public static void OpenPush()
    {
        SetPush(true);
    }

    static void SetPush(bool isOn)
    {
        if (currentMapper == null || currentMapper.pushNotification == null)
        {
            return;
        }
        // Seeding happens only while the dictionary is empty, so later toggles keep local changes
        // instead of rereading the server's values.
        if (NotiDict.Count == 0)
        {
            // 服务器下发的开关，格式 "key|1"
            foreach (string item in ANetModulesDataAtlas.gameSetting.notificationSwitches)
            {
                // Entries that do not split into exactly two parts are skipped, and any value
                // other than "1" counts as off.
                string[] pair = item.Split('|');
                if (pair.Length == 2)
                {
                    NotiDict[pair[0]] = pair[1] == "1";
                }
            }
        }
        NotiDict[currentMapper.pushNotification.id.ToString()] = isOn;
        ViewGameSettingLogic.SendGameSettingToServer();
    }
}
