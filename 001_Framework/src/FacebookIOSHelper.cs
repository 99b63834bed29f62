/*
 * Implements the FacebookHelper operations on iOS by calling native functions linked into the app
 * binary. Each call passes this component's GameObject name and the name of one of its public
 * string-taking methods, and the native side reports back by calling that method with a string
 * response. Login chains into a profile request, and the profile callback either binds the account
 * on the game server or only looks up existing bind info. Profile results are shared through the
 * static ViewSwitchFBLogic fields. The callback method names are passed as literals, so renaming a
 * callback means changing the string at its call site too.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Framework;
using LitJson;
using UnityEngine;

public class FacebookIOSHelper : FacebookHelper
{
    /// <summary>
    /// Turns a dictionary into the key array, value array and entry count that the native
    /// event-logging function takes in place of a managed dictionary.
    /// </summary>
    private class NativeDict
    {
        /// <summary>
        /// When the dictionary is null or empty, Keys and Values stay null and NumEntries stays 0.
        /// Otherwise values are turned into text with ToString, so {"level": 3, "mode": "hard"}
        /// becomes Keys ["level","mode"], Values ["3","hard"] and NumEntries 2.
        /// </summary>
        public static NativeDict MarshallDict(Dictionary<string, object> dict)
        {
            NativeDict result = new NativeDict();
            if (dict != null && dict.Count > 0)
            {
                result.Keys = new string[dict.Count];
                result.Values = new string[dict.Count];
                // NumEntries is also the write index inside the loop, so after the loop it equals
                // dict.Count.
                result.NumEntries = 0;
                foreach (KeyValuePair<string, object> keyValuePair in dict)
                {
                    result.Keys[result.NumEntries] = keyValuePair.Key;
                    result.Values[result.NumEntries] = keyValuePair.Value.ToString();
                    result.NumEntries++;
                }
            }

            return result;
        }

        public string[] Keys { get; set; }

        public string[] Values { get; set; }

        public int NumEntries { get; set; }
    }

    /// <summary>
    /// "__Internal" makes the runtime look these entry points up in the app's own statically linked
    /// code rather than in a separate library.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "FBLoginWrapper")]
    public static extern void FBLoginWrapper(string callbackGameObject, string callbackFunc);

    [DllImport("__Internal", EntryPoint = "FBLogoutWrapper")]
    public static extern void FBLogoutWrapper(string callbackGameObject, string callbackFunc);

    /// <summary>
    /// Unlike the other wrappers, this one returns its answer directly; the callback name is still
    /// passed but is used only for logging.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "FBIsLoggedInWrapper")]
    public static extern bool FBIsLoggedInWrapper(string callbackGameObject, string callbackFunc);

    [DllImport("__Internal", EntryPoint = "FBRequestMeWrapper")]
    public static extern void FBRequestMeWrapper(string callbackGameObject, string callbackFunc);

    [DllImport("__Internal", EntryPoint = "FBRequestInvitableFriendsWrapper")]
    public static extern void FBRequestInvitableFriendsWrapper(string callbackGameObject, string callbackFunc);

    [DllImport("__Internal", EntryPoint = "FBRequestInAppFriendsWrapper")]
    public static extern void FBRequestInAppFriendsWrapper(string callbackGameObject, string callbackFunc);

    [DllImport("__Internal", EntryPoint = "FBInviteFriendsWrapper")]
    public static extern void FBInviteFriendsWrapper(string callbackGameObject, string callbackFunc);

    [DllImport("__Internal", EntryPoint = "QuitGame")]
    public static extern void QuitGame(string callbackGameObject, string callbackFunc);
    
    /// <summary>
    /// The parameters go across as a count plus two arrays of the same length, matched by index.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "FBLogAppEvent")]
    public static extern void FBLogAppEvent(string logEvent, double valueToSum, int numParams, string[] paramKeys, string[] paramVals);
    
    [DllImport("__Internal", EntryPoint = "FBCheckUserLikes")]
    public static extern void FBCheckUserLikes(string callbackGameObject, string callbackFunc);

    /// <summary>
    /// The native login reports to LoginIOSCallback, which continues with a profile request that
    /// binds the account.
    /// </summary>
    public override void Login()
    {
        base.Login();
        FBLoginWrapper(base.gameObject.name, "LoginIOSCallback");
    }

    /// <summary>
    /// When a session already exists, the native login is skipped and the profile is fetched
    /// without binding. Otherwise the login result goes to LoginCallback, which then makes the same
    /// non-binding request.
    /// </summary>
    public override void LoginButDontBind()
    {
        base.LoginButDontBind();
        if (this.IsLoggedIn())
        {
            FacebookHelper.Instance.RequestMe(false);
        }
        else
        {
            FBLoginWrapper(base.gameObject.name, "LoginCallback");
        }
    }

    public override void LogOut()
    {
        FBLogoutWrapper(base.gameObject.name, "FBLogoutCallBack");
    }

    public override bool IsLoggedIn()
    {
        bool isLoggedIn = FBIsLoggedInWrapper(base.gameObject.name, "FBIsLoggedInCallBack");
        ADebug.Log(string.Format("{0}, IS LOGGED IN :{1}", FacebookHelper.TAG, isLoggedIn), new object[0]);
        return isLoggedIn;
    }

    /// <summary>
    /// needBind only picks which callback gets the profile: FBRequestMeCallBack binds the account
    /// on the server, FBRequestMeCallBackNoBind only looks up bind info.
    /// </summary>
    public override void RequestMe(bool needBind = true)
    {
        base.RequestMe(true);
        if (needBind)
        {
            FBRequestMeWrapper(base.gameObject.name, "FBRequestMeCallBack");
        }
        else
        {
            FBRequestMeWrapper(base.gameObject.name, "FBRequestMeCallBackNoBind");
        }
    }

    /// <summary>
    /// Starts the friend chain: the invitable-friends callback requests in-app friends once it has
    /// added its entries.
    /// </summary>
    public override void RequestInvitalbeFriends()
    {
        FBRequestInvitableFriendsWrapper(base.gameObject.name, "FBRequestInvitableFriendsCallBack");
    }

    public override void RequestInAppFriends()
    {
        FBRequestInAppFriendsWrapper(base.gameObject.name, "FBRequestInAppFriendsCallBack");
    }

    public override void MobieAppInvite()
    {
        FBInviteFriendsWrapper(base.gameObject.name, "FBInviteFriendsCallBack");
    }

    /// <summary>
    /// The native like check is started only when the base check returns true; this method returns
    /// true either way.
    /// </summary>
    public override bool CheckUserLikes()
    {
        if (base.CheckUserLikes())
        {
            FBCheckUserLikes(base.gameObject.name, "FBLikeAPICallback");
        }
        return true;
    }
    
    /// <summary>
    /// A missing valueToSum is sent as 0.0, and the float is widened to the double the native
    /// signature expects.
    /// </summary>
    public override void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
    {
        double sumValue = (valueToSum == null) ? 0.0 : ((double)valueToSum.Value);
        FacebookIOSHelper.NativeDict nativeDict = FacebookIOSHelper.NativeDict.MarshallDict(parameters);
        FacebookIOSHelper.FBLogAppEvent(logEvent, sumValue, nativeDict.NumEntries, nativeDict.Keys, nativeDict.Values);
    }

    /// <summary>
    /// Receives the result of the native login started by LoginButDontBind. Only a response exactly
    /// equal to FacebookHelper.good counts as success and goes on to a non-binding profile request;
    /// any other response hides the spinner and shows the login-failed tip.
    /// </summary>
    public void LoginCallback(string response)
    {
        Debug.Log(string.Format("{0}, Login Response = {1}", FacebookHelper.TAG, response));
        if (response == FacebookHelper.good)
        {
            FacebookHelper.Instance.RequestMe(false);
        }
        else
        {
            AUIManager.SetDialogActive("SpinnerSun", false);
            ACommonDialogUtils.Instance.ShowInternationalTip("LoginFailed", null, null, string.Empty);
        }
    }

    /// <summary>
    /// Same as LoginCallback, but success leads to a binding profile request, since this is the
    /// callback Login uses.
    /// </summary>
    public void LoginIOSCallback(string response)
    {
        Debug.Log(string.Format("{0}, Login Response = {1}", FacebookHelper.TAG, response));
        if (response == FacebookHelper.good)
        {
            FacebookHelper.Instance.RequestMe(true);
        }
        else
        {
            AUIManager.SetDialogActive("SpinnerSun", false);
            ACommonDialogUtils.Instance.ShowInternationalTip("LoginFailed", null, null, string.Empty);
        }
    }

    public void FBLogoutCallBack(string response)
    {
        Debug.Log(string.Format("{0}, Logout Response = {1}", FacebookHelper.TAG, response));
    }

    public void FBIsLoggedInCallBack(string response)
    {
        Debug.Log(string.Format("{0}, IS LOGGED IN Response = {1}", FacebookHelper.TAG, response));
    }

    /// <summary>
    /// A non-empty response is read as JSON with "first_name" and "fbid" fields. Both are stored in
    /// ViewSwitchFBLogic before the bind-info lookup runs with 0 and the ID. An empty or null
    /// response shows a tip and logs out.
    /// </summary>
    public void FBRequestMeCallBackNoBind(string response)
    {
        Debug.Log(string.Format("{0}, Request Me Response = {1}", FacebookHelper.TAG, response));
        AUIManager.SetDialogActive("SpinnerSun", false);
        if (string.IsNullOrEmpty(response))
        {
            ADebug.Log("获取玩家信息失败!", new object[0]);
            ACommonDialogUtils.Instance.ShowInternationalTip("get_facebook_account_failed", null, null, string.Empty);
            this.LogOut();
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(response);
            string fbUserName = jsonData["first_name"].ToString();
            string fbUserID = jsonData["fbid"].ToString();
            ViewSwitchFBLogic.fbUserName = fbUserName;
            ViewSwitchFBLogic.fbUserID = fbUserID;
            ViewAccountManagementLogic.GetBindInfoFromWeb(0, fbUserID);
        }
    }

    /// <summary>
    /// Matches the non-binding callback, except that success sends a bind request to the game
    /// server using the stored "name" and "password" PlayerPrefs values.
    /// </summary>
    public void FBRequestMeCallBack(string response)
    {
        Debug.Log(string.Format("{0}, Request Me Response = {1}", FacebookHelper.TAG, response));
        AUIManager.SetDialogActive("SpinnerSun", false);
        if (string.IsNullOrEmpty(response))
        {
            ADebug.Log("获取玩家信息失败!", new object[0]);
            ACommonDialogUtils.Instance.ShowInternationalTip("get_facebook_account_failed", null, null, string.Empty);
            this.LogOut();
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(response);
            string fbUserName = jsonData["first_name"].ToString();
            string fbUserID = jsonData["fbid"].ToString();
            ViewSwitchFBLogic.fbUserName = fbUserName;
            ViewSwitchFBLogic.fbUserID = fbUserID;
            FriendBase.RequestBind(ANetManager.GameServerInstanceID, "FACEBOOK", fbUserName, fbUserID, PlayerPrefs.GetString("name"), PlayerPrefs.GetString("password"));
            Debug.Log(string.Format("{0}, Bind to server", FacebookHelper.TAG));
        }
    }

    /// <summary>
    /// The response is read as a JSON object keyed by the index strings "0", "1", and so on, so
    /// entry i is looked up by i.ToString(). Each entry becomes a friend of type 1, and only the
    /// first space-separated word of the name is kept, so "Ann Lee" is stored as "Ann". In-app
    /// friends are requested only on this success path, so an empty response ends the chain.
    /// </summary>
    public void FBRequestInvitableFriendsCallBack(string response)
    {
        Debug.Log(string.Format("{0}, Invitable Friends Response = {1}", FacebookHelper.TAG, response));
        if (string.IsNullOrEmpty(response))
        {
            Debug.Log("获取FACEBOOK好友列表失败");
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(response);
            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData child = jsonData[i.ToString()];
                Debug.Log("child- " + child.ToString());
                FBFriend friend = new FBFriend();
                friend.name = child["name"].ToString().Split(new char[]
                {
                    ' '
                })[0];
                friend.id = child["id"].ToString();
                friend.pictureUrl = child["picture"]["data"]["url"].ToString();
                friend.friendType = 1;
                ViewFriendsLogic.Instance.AddFacebookFriends(friend);
            }
            this.RequestInAppFriends();
        }
    }

    /// <summary>
    /// Entries are parsed the same way as invitable friends but get type 2. The friend view is
    /// refreshed only after a non-empty response, once every entry has been added.
    /// </summary>
    public void FBRequestInAppFriendsCallBack(string response)
    {
        ADebug.Log(string.Format("{0}, REQUEST InApp Friends Response = {1}", FacebookHelper.TAG, response), new object[0]);
        if (string.IsNullOrEmpty(response))
        {
            Debug.Log("获取IN-APP好友列表失败");
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(response);
            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData child = jsonData[i.ToString()];
                Debug.Log("child " + child.ToString());
                FBFriend friend = new FBFriend();
                friend.name = child["name"].ToString().Split(new char[]
                {
                    ' '
                })[0];
                friend.id = child["id"].ToString();
                friend.pictureUrl = child["picture"]["data"]["url"].ToString();
                friend.friendType = 2;
                ViewFriendsLogic.Instance.AddFacebookFriends(friend);
            }
            ViewFriendsLogic.Instance.RefreshFacebookFriends();
        }
    }

    public void FBInviteFriendsCallBack(string response)
    {
        Debug.Log(string.Format("{0}, INVITE Friends Response = {1}", FacebookHelper.TAG, response));
    }

    /// <summary>
    /// A successful response starts with FacebookHelper.good and is split on '+': field 1 is the
    /// number of IDs and fields 2 onward are the IDs. For example, fields [prefix, "2", "111",
    /// "222"] check "111" and "222" against FacebookHelper.FacebookAppID. Each match reports a like
    /// with RqeustLikeFacebook(1). When field 1 is not a number, nothing is checked.
    /// </summary>
    public void FBLikeAPICallback(string response)
    {
        Debug.Log(string.Format("{0}, Like API Response = {1}", FacebookHelper.TAG, response));
        if (response.StartsWith(FacebookHelper.good))
        {
            string[] parts = response.Split(new char[]
            {
                '+'
            });
            if (parts != null)
            {
                if (parts.Length >= 2)
                {
                    int count = 0;
                    if (int.TryParse(parts[1], out count))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            string value = parts[2 + i];
                            if (value.Equals(FacebookHelper.FacebookAppID))
                            {
                                ADebug.Log("I LIKE IT!", new object[0]);
                                FacebookHelper.RqeustLikeFacebook(1);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log("Link-API Failed");
        }
    }
}
