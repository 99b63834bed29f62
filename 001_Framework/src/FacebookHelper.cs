/*
 * Base class of the Facebook integration. Instance creates a persistent GameObject on first use
 * and adds FacebookIOSHelper on iPhone or FacebookUnityHelper on every other platform, and those
 * subclasses override the virtual methods. The base versions show the SpinnerSun dialog for login
 * and profile requests, and otherwise do nothing or return false. Settings come from ANetConfig
 * with empty strings as defaults. The fans-page like flag is kept in PlayerPrefs.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// Facebook 接入的基类：iOS 用原生插件（FacebookIOSHelper），其他平台用 Facebook Unity SDK（FacebookUnityHelper）
/// </summary>
public class FacebookHelper : MonoBehaviour
{
    public const string TAG = "FacebookHelper";

    /// <summary>
    /// 原生插件回调成功时的回复
    /// </summary>
    public const string good = "good";

    protected const string fbToken = "fbToken";

    const string fbLikeKey = "fbLike";

    /// <summary>
    /// Read on every access, while ANetConfig loads its file only once.
    /// </summary>
    public static string FacebookAppID
    {
        get { return ANetConfig.GetStrValue("FacebookAppID", string.Empty); }
    }

    public static string FacebookAppLinkUrl
    {
        get { return ANetConfig.GetStrValue("FacebookAppLinkUrl", string.Empty); }
    }

    public static string FacebookPreviewImageUrl
    {
        get { return ANetConfig.GetStrValue("FacebookPreviewImageUrl", string.Empty); }
    }

    public static string FacebookFansUrl
    {
        get { return ANetConfig.GetStrValue("FacebookFansUrl", string.Empty); }
    }

    public static string FacebookFansUrlForAndroid
    {
        get { return ANetConfig.GetStrValue("FacebookFansUrlForAndroid", string.Empty); }
    }

    private static FacebookHelper instance;

    public static FacebookHelper Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("FacebookHelper");
                // DontDestroyOnLoad keeps the helper alive across scene loads, so Instance does
                // not build a second one after a scene change.
                DontDestroyOnLoad(go);
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    instance = go.AddComponent<FacebookIOSHelper>();
                }
                else
                {
                    instance = go.AddComponent<FacebookUnityHelper>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// 安卓上是否装了某个应用（粉丝页用 Facebook 应用打开）；只有安卓能查
    /// </summary>
    public static bool CheckPackageAppIsPresent(string packageName)
    {
        // The base version always returns false and makes no package lookup.
        return false;
    }

    /// <summary>
    /// 记下玩家是否点过粉丝页的赞（1 = 点过）
    /// </summary>
    public static void RqeustLikeFacebook(int like)
    {
        PlayerPrefs.SetInt(fbLikeKey, like);
        // Save writes the flag to disk immediately so it survives the app being killed.
        PlayerPrefs.Save();
    }

    public virtual string getFacebookFansUrl()
    {
        return FacebookFansUrl;
    }

    public virtual void Login()
    {
        AUIManager.SetDialogActive("SpinnerSun", true);
    }

    public virtual void LoginButDontBind()
    {
        AUIManager.SetDialogActive("SpinnerSun", true);
    }

    public virtual void LogOut()
    {
    }

    public virtual bool IsLoggedIn()
    {
        return false;
    }

    public virtual void RequestMe(bool needBind = true)
    {
        AUIManager.SetDialogActive("SpinnerSun", true);
    }

    public virtual void RequestInvitalbeFriends()
    {
    }

    public virtual void RequestInAppFriends()
    {
    }

    public virtual void MobieAppInvite()
    {
    }

    /// <summary>
    /// 还没点过赞时才需要去查
    /// </summary>
    public virtual bool CheckUserLikes()
    {
        // A missing key reads as 0, so a new player gets checked. Any stored value other than 1
        // also counts as not liked.
        return PlayerPrefs.GetInt(fbLikeKey, 0) != 1;
    }

    public virtual void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
    {
    }
}
