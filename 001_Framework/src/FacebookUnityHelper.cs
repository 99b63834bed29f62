/*
 * Implements the FacebookHelper operations with the Facebook Unity SDK's FB class, and adds static
 * helpers for SDK initialization, app activation, and binding or unbinding the account on the game
 * server. Login asks for four read permissions and, depending on the entry point, continues with a
 * /me Graph request that either binds the account or only looks up existing bind info; profile
 * data is shared through ViewSwitchFBLogic's static fields. Graph responses are parsed with
 * MiniJSON into nested dictionaries and lists. Friend loading is a chain: the invitable-friends
 * callback always requests in-app friends, and the in-app callback refreshes the friend view. In
 * the scene manager's test mode, bind and unbind use a fixed name and ID and do not contact the
 * SDK.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using Framework;
using UnityEngine;

public class FacebookUnityHelper : FacebookHelper
{
    /// <summary>
    /// Passed to FB.Init as the hide-Unity handler; it takes no action when the SDK reports a
    /// visibility change.
    /// </summary>
    public static void OnHideUnity(bool isGameShown)
    {
    }

    public const string EVENT_NAME_LOGIN = "EVENT_NAME_LOGIN";

    public const string EVENT_NAME_INVITES = "EVENT_NAME_INVITES";

    public const string EVENT_NAME_SHARE = "EVENT_NAME_SHARE";

    /// <summary>
    /// When the SDK is not yet initialized, FB.Init runs and OnInitComplete finishes the work; when
    /// it already is, the app is activated right away.
    /// </summary>
    public static void InitFB()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(new InitDelegate(FacebookUnityHelper.OnInitComplete), new HideUnityDelegate(OnHideUnity), null);
        }
        else
        {
            Debug.Log("FB初始化成功！");
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Only the already-initialized path also starts the like check; the init path activates the
    /// app from an inline callback and skips it.
    /// </summary>
    public static void ActiveFB()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            FacebookHelper.Instance.CheckUserLikes();
        }
        else
        {
            FB.Init(delegate ()
            {
                FB.ActivateApp();
            }, null, null);
        }
    }

    /// <summary>
    /// The app is activated only when the SDK reports that initialization succeeded; otherwise a
    /// failure is logged.
    /// </summary>
    public static void OnInitComplete()
    {
        Debug.Log(string.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FacebookHelper.Instance.IsLoggedIn(), FB.IsInitialized));
        if (!FB.IsInitialized)
        {
            Debug.Log("FB初始化失败！");
        }
        else
        {
            Debug.Log("FB初始化成功！");
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Outside test mode, the stored Facebook account is read with index 2 as the name and index 1
    /// as the ID, copied into ViewSwitchFBLogic, and sent in the unbind request. When no stored
    /// account exists, nothing is sent.
    /// </summary>
    public static void UnbindFB()
    {
        if (ASceneManager.Instance.TestMode)
        {
            string name = "QQWERTY";
            string externalUserID = "654321";
            FriendBase.RequestUnbind(ANetManager.GameServerInstanceID, "FACEBOOK", name, externalUserID);
        }
        else
        {
            string[] faceBookAccount = ExternalAccount.GetFaceBookAccount();
            if (faceBookAccount != null)
            {
                ViewSwitchFBLogic.fbUserName = faceBookAccount[2];
                ViewSwitchFBLogic.fbUserID = faceBookAccount[1];
                FriendBase.RequestUnbind(ANetManager.GameServerInstanceID, "FACEBOOK", ViewSwitchFBLogic.fbUserName, ViewSwitchFBLogic.fbUserID);
            }
        }
    }

    /// <summary>
    /// Outside test mode, a logged-out user goes through Login, whose callback requests the profile
    /// and binds. A logged-in user goes straight to the binding profile request.
    /// </summary>
    public static void BindFB()
    {
        if (ASceneManager.Instance.TestMode)
        {
            string name = "QQWERTY";
            string externalUserID = "654321";
            ViewSwitchFBLogic.fbUserName = name;
            ViewSwitchFBLogic.fbUserID = externalUserID;
            string userName = PlayerPrefs.GetString("name");
            string password = PlayerPrefs.GetString("password");
            FriendBase.RequestBind(ANetManager.GameServerInstanceID, "FACEBOOK", name, externalUserID, userName, password);
        }
        else if (!FacebookHelper.Instance.IsLoggedIn())
        {
            FacebookHelper.Instance.Login();
        }
        else
        {
            FacebookHelper.Instance.RequestMe(true);
        }
    }

    /// <summary>
    /// The Android fan-page URL is returned only on Android and only when the named package is
    /// installed; every other case gets the general URL.
    /// </summary>
    public override string getFacebookFansUrl()
    {
        if (Application.platform == RuntimePlatform.Android && FacebookHelper.CheckPackageAppIsPresent("com.facebook.katana"))
        {
            return FacebookHelper.FacebookFansUrlForAndroid;
        }
        return FacebookHelper.FacebookFansUrl;
    }

    /// <summary>
    /// The result goes to Login4BindCallback, which continues with a binding profile request.
    /// </summary>
    public override void Login()
    {
        base.Login();
        List<string> list = new List<string>();
        list.Add("public_profile");
        list.Add("email");
        list.Add("user_friends");
        list.Add("user_likes");
        FB.LogInWithReadPermissions(list, new FacebookDelegate<ILoginResult>(Login4BindCallback));
    }

    /// <summary>
    /// With an existing session, the profile is fetched without binding. Otherwise login runs with
    /// the same four permissions, and the result goes to LoginCallback.
    /// </summary>
    public override void LoginButDontBind()
    {
        base.LoginButDontBind();
        if (FB.IsLoggedIn)
        {
            ADebug.Log("FB已登录", new object[0]);
            this.RequestMe(false);
        }
        else
        {
            ADebug.Log("FB未登录，执行登录", new object[0]);
            List<string> list = new List<string>();
            list.Add("public_profile");
            list.Add("email");
            list.Add("user_friends");
            list.Add("user_likes");
            FB.LogInWithReadPermissions(list, new FacebookDelegate<ILoginResult>(LoginCallback));
        }
    }

    public override void LogOut()
    {
        FB.LogOut();
        ADebug.Log("FB注销", new object[0]);
    }

    public override bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// Both branches request /me; needBind only picks whether the profile callback binds the
    /// account or looks up bind info.
    /// </summary>
    public override void RequestMe(bool needBind = true)
    {
        base.RequestMe(true);
        if (needBind)
        {
            FB.API("/me", HttpMethod.GET, new FacebookDelegate<IGraphResult>(FBRequestMeCallBack), null);
        }
        else
        {
            FB.API("/me", HttpMethod.GET, new FacebookDelegate<IGraphResult>(FBRequestMeCallBackNoBind), null);
        }
    }

    /// <summary>
    /// Asks for name, ID and a 170 by 170 picture per friend. The callback reads the picture URL
    /// from the nested picture.data.url fields.
    /// </summary>
    public override void RequestInvitalbeFriends()
    {
        FB.API("/me/invitable_friends?fields=name,id,picture.width(170).height(170)", HttpMethod.GET, new FacebookDelegate<IGraphResult>(RequestInvitalbeFriendsCallBack), null);
    }

    public override void RequestInAppFriends()
    {
        FB.API("/me/friends?fields=name,id,picture.width(170).height(170)", HttpMethod.GET, new FacebookDelegate<IGraphResult>(RequestInAppFriendsCallback), null);
    }

    public override void MobieAppInvite()
    {
        FB.Mobile.AppInvite(new Uri(FacebookHelper.FacebookAppLinkUrl), new Uri(FacebookHelper.FacebookPreviewImageUrl), new FacebookDelegate<IAppInviteResult>(MobieAppInviteCallback));
    }

    public override bool CheckUserLikes()
    {
        if (base.CheckUserLikes())
        {
            FB.API("/me/likes", HttpMethod.GET, new FacebookDelegate<IGraphResult>(LikeAPICallback), null);
        }
        return true;
    }

    /// <summary>
    /// The SDK takes the nullable value and dictionary directly, so no conversion happens here.
    /// </summary>
    public override void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
    {
        FB.LogAppEvent(logEvent, valueToSum, parameters);
    }
    
    /// <summary>
    /// The spinner is hidden first in every case. A cancel is only logged. Success requires no
    /// error and a non-empty RawResult; it saves FB.ClientToken under the fbToken key and then
    /// requests the profile without binding. An error or an empty result shows the login-failed tip
    /// and logs both fields.
    /// </summary>
    public void LoginCallback(IResult result)
    {
        AUIManager.SetDialogActive("SpinnerSun", false);
        if (string.IsNullOrEmpty(result.Error))
        {
            if (result.Cancelled)
            {
                ADebug.Log("登录已取消！", new object[0]);
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                ADebug.Log("登录成功!开始请求玩家信息!", new object[0]);
                PlayerPrefs.SetString(fbToken, FB.ClientToken);
                this.RequestMe(false);
            }
            else
            {
                ADebug.Log("登录失败！", new object[0]);
                ACommonDialogUtils.Instance.ShowInternationalTip("LoginFailed", null, null, string.Empty);
                ADebug.LogError(result.Error, new object[0]);
                ADebug.LogError(result.RawResult, new object[0]);
            }
        }
        else
        {
            ADebug.Log("登录失败！", new object[0]);
            ACommonDialogUtils.Instance.ShowInternationalTip("LoginFailed", null, null, string.Empty);
            ADebug.LogError(result.Error, new object[0]);
            ADebug.LogError(result.RawResult, new object[0]);
        }
    }

    /// <summary>
    /// Same decisions as LoginCallback, but success requests the profile with binding, and no token
    /// is saved or error logged.
    /// </summary>
    public void Login4BindCallback(IResult result)
    {
        AUIManager.SetDialogActive("SpinnerSun", false);
        if (string.IsNullOrEmpty(result.Error))
        {
            if (result.Cancelled)
            {
                ADebug.Log("登录已取消！", new object[0]);
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                ADebug.Log("登录成功!开始请求玩家信息!", new object[0]);
                this.RequestMe(true);
            }
            else
            {
                ACommonDialogUtils.Instance.ShowInternationalTip("LoginFailed", null, null, string.Empty);
            }
        }
        else
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("LoginFailed", null, null, string.Empty);
        }
    }

    /// <summary>
    /// Expects a top-level JSON object whose "name" and "id" are strings; they go into
    /// ViewSwitchFBLogic before the bind-info lookup with 0 and the ID. On a Graph error, the tip
    /// is shown and the session is logged out.
    /// </summary>
    public void FBRequestMeCallBackNoBind(IGraphResult result)
    {
        AUIManager.SetDialogActive("SpinnerSun", false);
        if (string.IsNullOrEmpty(result.Error))
        {
            ADebug.Log("成功获取到玩家信息!", new object[0]);
            Dictionary<string, object> dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            string fbUserName = (string)dictionary["name"];
            string fbUserID = (string)dictionary["id"];
            ViewSwitchFBLogic.fbUserName = fbUserName;
            ViewSwitchFBLogic.fbUserID = fbUserID;
            ViewAccountManagementLogic.GetBindInfoFromWeb(0, fbUserID);
        }
        else
        {
            ADebug.Log("获取玩家信息失败!", new object[0]);
            ACommonDialogUtils.Instance.ShowInternationalTip("get_facebook_account_failed", null, null, string.Empty);
            this.LogOut();
        }
    }

    /// <summary>
    /// Same parsing as the non-binding callback; success sends a bind request with the stored
    /// "name" and "password" PlayerPrefs values.
    /// </summary>
    public void FBRequestMeCallBack(IGraphResult result)
    {
        AUIManager.SetDialogActive("SpinnerSun", false);
        if (string.IsNullOrEmpty(result.Error))
        {
            ADebug.Log("成功获取到玩家信息!", new object[0]);
            Dictionary<string, object> dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            string fbUserName = (string)dictionary["name"];
            string fbUserID = (string)dictionary["id"];
            ViewSwitchFBLogic.fbUserName = fbUserName;
            ViewSwitchFBLogic.fbUserID = fbUserID;
            FriendBase.RequestBind(ANetManager.GameServerInstanceID, "FACEBOOK", fbUserName, fbUserID, PlayerPrefs.GetString("name"), PlayerPrefs.GetString("password"));
        }
        else
        {
            ADebug.Log("获取玩家信息失败!", new object[0]);
            ACommonDialogUtils.Instance.ShowInternationalTip("get_facebook_account_failed", null, null, string.Empty);
            this.LogOut();
        }
    }

    /// <summary>
    /// The response is expected to be an object whose "data" list holds friends shaped like
    /// {"name":"Ann Lee","id":"1","picture":{"data":{"url":"u"}}}. Each entry becomes a type 1
    /// friend with the full name kept. A response without "data" adds nothing.
    /// </summary>
    private void RequestInvitalbeFriendsCallBack(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            ADebug.Log("获取FACEBOOK好友列表成功", new object[0]);
            Dictionary<string, object> dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            if (dictionary.ContainsKey("data"))
            {
                List<object> list = (List<object>)dictionary["data"];
                foreach (object item in list)
                {
                    Dictionary<string, object> friendData = item as Dictionary<string, object>;
                    FBFriend fbfriend = new FBFriend();
                    fbfriend.name = (string)friendData["name"];
                    fbfriend.id = (string)friendData["id"];
                    fbfriend.friendType = 1;
                    Dictionary<string, object> picture = friendData["picture"] as Dictionary<string, object>;
                    Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
                    fbfriend.pictureUrl = (string)pictureData["url"];
                    ViewFriendsLogic.Instance.AddFacebookFriends(fbfriend);
                }
            }
        }
        else
        {
            ADebug.Log("获取FACEBOOK好友列表失败" + result.Error, new object[0]);
        }
        // Runs after both success and error, so in-app friends still load when the invitable list
        // fails.
        this.RequestInAppFriends();
    }

    /// <summary>
    /// Adds type 2 friends in the same way. The view is refreshed on any error-free response, even
    /// one without a "data" list, and not refreshed on error.
    /// </summary>
    private void RequestInAppFriendsCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            ADebug.Log("获取IN-APP好友列表成功", new object[0]);
            Dictionary<string, object> dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            if (dictionary.ContainsKey("data"))
            {
                List<object> list = (List<object>)dictionary["data"];
                foreach (object item in list)
                {
                    Dictionary<string, object> friendData = item as Dictionary<string, object>;
                    FBFriend fbfriend = new FBFriend();
                    fbfriend.name = (string)friendData["name"];
                    fbfriend.id = (string)friendData["id"];
                    fbfriend.friendType = 2;
                    Dictionary<string, object> picture = friendData["picture"] as Dictionary<string, object>;
                    Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
                    fbfriend.pictureUrl = (string)pictureData["url"];
                    ViewFriendsLogic.Instance.AddFacebookFriends(fbfriend);
                }
            }
            ViewFriendsLogic.Instance.RefreshFacebookFriends();
        }
        else
        {
            ADebug.Log("获取IN-APP好友列表失败" + result.Error, new object[0]);
        }
    }

    /// <summary>
    /// A null result is ignored. Otherwise the logged message is chosen in this order: error, then
    /// cancel, then a non-empty raw result, then an empty-response note.
    /// </summary>
    public void MobieAppInviteCallback(IResult result)
    {
        if (result == null)
        {
            return;
        }
        string message;
        if (!string.IsNullOrEmpty(result.Error))
        {
            message = "Error Response:\n" + result.Error;
        }
        else if (result.Cancelled)
        {
            message = "Cancelled Response:\n" + result.RawResult;
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            message = "Success Response:\n" + result.RawResult;
        }
        else
        {
            message = "Empty Response\n";
        }
        ADebug.Log(message, new object[0]);
    }
    
    /// <summary>
    /// Reads the "data" list of the /me/likes response and compares each entry's "id" with
    /// FB.AppId. RqeustLikeFacebook(1) is called once for every matching entry, and an error is
    /// only logged.
    /// </summary>
    private void LikeAPICallback(IGraphResult result)
    {
        ADebug.Log(">>>>>>" + result.RawResult, new object[0]);
        if (string.IsNullOrEmpty(result.Error))
        {
            ADebug.Log("成功获取到like信息!", new object[0]);
            Dictionary<string, object> dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            if (dictionary.ContainsKey("data"))
            {
                List<object> list = (List<object>)dictionary["data"];
                foreach (object item in list)
                {
                    Dictionary<string, object> likeData = item as Dictionary<string, object>;
                    string text = (string)likeData["id"];
                    if (text.Equals(FB.AppId))
                    {
                        ADebug.Log("I LIKE IT!", new object[0]);
                        FacebookHelper.RqeustLikeFacebook(1);
                    }
                }
            }
        }
        else
        {
            ADebug.Log("获取like信息失败!", new object[0]);
        }
    }
}
