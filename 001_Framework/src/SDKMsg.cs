/*
 * Receives channel SDK messages on a lazily created object that persists across scene loads. On
 * desktop it reports the default channel.
 */
using UnityEngine;

/// <summary>
/// 接收原生层（渠道 SDK）消息的对象。桌面平台没有原生层：渠道为默认渠道。
/// </summary>
public class SDKMsg : MonoBehaviour
{
    static SDKMsg _instance;

    public static SDKMsg instance
    {
        get
        {
            if (_instance == null)
            {
                // The object is created on first access and survives scene loads, so one receiver
                // stays alive for the whole game.
                GameObject go = new GameObject("SDKMsg");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SDKMsg>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Keeps "default" unless something sets it.
    /// </summary>
    public string ChannelId = "default";
    public bool isLockChannel = false;
    public string FILE_LOCKCHANNEL = string.Empty;
    public bool IsGetAllPermission = false;

    /// <summary>
    /// 把玩家的通用信息（等级等）告诉渠道 SDK
    /// </summary>
    public void SetCommon()
    {
        // Only writes the player's level to the log.
        Debug.Log("SDKMsg.SetCommon level " + ANetModulesDataAtlas.userInfo.userLevel);
    }
}
