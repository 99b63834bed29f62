/*
 * Shows whether the current player has a Facebook binding and reacts to the account lookups that
 * decide binding or switching. StartBegin registers the static instance, subscribes to
 * friend-operation notifications and sends a type 1 lookup by the player's short ID. Its reply is
 * stored in the static currentFBInfo, which StartEnd and RefreshView use to toggle the panels and
 * refill the list. Type 0 lookups by Facebook id compare their reply with currentFBInfo to choose
 * between binding, switching account and starting fresh. A spinner shows while each request runs
 * and is hidden when it completes or when its single retry fails.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Framework;
using LitJson;
using UnityEngine.UI;

public class ViewAccountManagementLogic : UIViewDataBind
{
    private const string FaceBookInfomation = "FaceBookInfomation";
    /// <summary>
    /// Limits the facebook_binding prompt to one opening per view instance.
    /// </summary>
    private bool isOpened = false;
    /// <summary>
    /// Static callbacks reach the live view through this; it is set in StartBegin.
    /// </summary>
    private static ViewAccountManagementLogic instance;

    public GameObject panelNO;
    public GameObject panelOK;
    public Text fbName;
    public AListView alistview;
    public string GetBindInfoFBTest;
    public string BindFBTestName;
    public string BindFBTestID;

    public static ViewAccountManagementLogic Instance
    {
        get { return instance; }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "btn_login":
                // Both the login and logout buttons log out and then start a Facebook login;
                // logout asks for confirmation first.
                dataBind.GetComponent<Button>().onClick.AddListener(() =>
                {
                    FacebookHelper.Instance.LogOut();
                    LoginFb();
                });
                break;
            case "btn_logout":
                dataBind.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ACommonDialogUtils.Instance.ShowYesOrNoDialog("btnName_Logout_tips", "ok", "cancel", () =>
                    {
                        FacebookHelper.Instance.LogOut();
                        LoginFb();
                    }, () => { }, "generalTips_yesORno");
                });
                break;
            case "have_fackbook":
                fbName = dataBind.GetComponent<Text>();
                break;
            case "Panel_no":
                panelNO = dataBind.gameObject;
                break;
            case "Panel_have":
                panelOK = dataBind.gameObject;
                break;
            case "playerList":
                // Searches this object and its children; if nothing is found, StartEnd and
                // RefreshView leave the panels and list alone.
                alistview = dataBind.transform.GetComponentInChildren<AListView>();
                break;
            default:
                break;
        }
        yield break;
    }

    public void OnDestroy()
    {
        // Removing the handler stops notifications from calling GetBindInfoOfMe on a destroyed
        // view.
        ANotifications.OnFriendOperationsUpdatedHandler -= GetBindInfoOfMe;
        // Closes the binding prompt that a type 1 reply may have opened.
        AUIManager.CloseDialog("facebook_binding");
    }

    public override void StartBegin()
    {
        instance = this;
        ANetModulesDataAtlas.currentBuilding = null;
        ANotifications.OnFriendOperationsUpdatedHandler += GetBindInfoOfMe;
        // Queries at once so the panels reflect the current state without waiting for a
        // notification.
        GetBindInfoOfMe();
    }

    /// <summary>
    /// Set by StartEnd. Replies that arrive earlier only update currentFBInfo, and StartEnd applies
    /// it later.
    /// </summary>
    bool isAfterEnd = false;

    public override void StartEnd()
    {
        if (alistview != null)
        {
            // The player counts as bound only when the first role's shortID is theirs. For
            // example, a first role 42 with user 42 shows panelOK, while an empty list or a first
            // role 17 shows panelNO.
            if (currentFBInfo.roleInfos.Count > 0 && currentFBInfo.roleInfos[0].shortID == ANetModulesDataAtlas.userInfo.shortID)
            {
                panelNO.SetActive(false);
                panelOK.SetActive(true);
            }
            else
            {
                panelNO.SetActive(true);
                panelOK.SetActive(false);
            }
        }
        isAfterEnd = true;
    }

    public void RefreshView()
    {
        if (alistview != null)
        {
            StartEnd();
            // The adapter is always reinitialised, but the list is refilled only when there are
            // roles.
            alistview.Adapter.Initialize();
            if (currentFBInfo.roleInfos.Count > 0)
            {
                alistview.ReFillData();
            }
        }
    }

    public void LoginFb()
    {
        FacebookHelper.Instance.LoginButDontBind();
    }

    public void GetBindInfoOfMe()
    {
        // Type 1 looks up the binding by the game player's short ID.
        GetBindInfoFromWeb(1, ANetModulesDataAtlas.userInfo.shortID.ToString());
    }

    /// <summary>
    /// Static and shared by every instance. Holds the last type 1 reply that was accepted, and the
    /// type 0 branches compare against it.
    /// </summary>
    public static FaceBookInfomation currentFBInfo = new FaceBookInfomation();
    public const string testurl = "http://accounts.example:12124/info/HttpInfo";

    public static void TESTBindInfo()
    {
        // Runs a type 0 lookup with the Facebook id typed into the inspector test field.
        GetBindInfoFromWeb(0, Instance.GetBindInfoFBTest);
    }

    public static void TestBind()
    {
        FriendBase.RequestBind(ANetManager.GameServerInstanceID, "FACEBOOK", Instance.BindFBTestName, Instance.BindFBTestID, PlayerPrefs.GetString("name"), PlayerPrefs.GetString("password"));
    }


    public static void GetBindInfoFromWeb(byte type, string id)
    {
        Debug.Log(string.Format("FB请求绑定信息 {0}  {1}", type, id));
        // Declared before assignment so the failure callback can re-queue this same request.
        WebHttp webHttp = null;
        // Captured by the failure callback, which allows exactly one retry.
        bool retried = false;
        webHttp = new WebHttp(GetUrl(type, id)).SetCompleteCallback(wParam =>
        {
            Debug.Log("FB回调成功");
            AUIManager.SetDialogActive("SpinnerSun", false);
            // A null parse result is swapped for an empty object, so the role checks below see no
            // roles.
            FaceBookInfomation accounts = JsonMapper.ToObject<FaceBookInfomation>(wParam.Text);
            if (accounts == null)
            {
                accounts = new FaceBookInfomation();
            }
            if (type == 1)
            {
                // The binding prompt opens only when the reply has no roles, a view exists, the
                // dialog isn't already open, this instance hasn't opened it and no roles were
                // stored earlier.
                if (accounts.roleInfos.Count == 0)
                {
                    if (instance != null)
                    {
                        if (!AUIManager.openedDialogs.ContainsKey("facebook_binding") && !instance.isOpened && currentFBInfo.roleInfos.Count == 0)
                        {
                            View data = ADataAtlasManager.GetDataWithTypeById<View>("facebook_binding");
                            var dialog = AUIManager.OpenDialog(data.path + data.uID);
                            instance.isOpened = true;
                        }
                    }
                }
                // The reply is accepted only if it is empty or its first role is the current
                // player; a reply led by another player's role leaves currentFBInfo unchanged.
                if (accounts.roleInfos.Count == 0 || accounts.roleInfos[0].shortID == ANetModulesDataAtlas.userInfo.shortID)
                {
                    currentFBInfo = accounts;
                    if (instance != null && instance.isAfterEnd)
                    {
                        instance.RefreshView();
                    }
                }
            }
            else
            {
                Debug.Log("FB开始判断");
                Debug.Log(string.Format("FB判断 {0}  {1}", accounts.roleInfos.Count, currentFBInfo.roleInfos.Count));
                // Neither the Facebook id nor the current player has roles, so this game account
                // is bound to the Facebook id with the saved credentials.
                if (accounts.roleInfos.Count == 0 && currentFBInfo.roleInfos.Count == 0)
                {
                    FriendBase.RequestBind(ANetManager.GameServerInstanceID, "FACEBOOK", ViewSwitchFBLogic.fbUserName, ViewSwitchFBLogic.fbUserID, PlayerPrefs.GetString("name"), PlayerPrefs.GetString("password"));
                }
                else if (currentFBInfo.roleInfos.Count == 0 && accounts.roleInfos.Count > 0 && accounts.roleInfos[0].shortID != ANetModulesDataAtlas.userInfo.shortID)
                {
                    // The Facebook id belongs to another player and the current player is unbound.
                    // "New" closes the dialog and logs out; "old" switches to that player's
                    // account.
                    ViewAccountScheduleLogic.OpenDialog(() =>
                    {
                        AUIManager.CloseDialog("accounttips_gameSchedule");
                        FacebookHelper.Instance.LogOut();
                    }, () =>
                    {
                        // Copies the first role's credentials into the login fields and prefs
                        // before going back to login, so the next login uses that account.
                        ViewLoginLogic.accountText = accounts.roleInfos[0].account;
                        ViewLoginLogic.passwordText = accounts.roleInfos[0].password;
                        PlayerPrefs.SetString("name", ViewLoginLogic.accountText);
                        PlayerPrefs.SetString("password", ViewLoginLogic.passwordText);
                        Global.instance.GoBackLogin();
                    }, accounts.roleInfos);
                }
                else if (accounts.roleInfos.Count == 0 && currentFBInfo.roleInfos.Count > 0 && currentFBInfo.roleInfos[0].shortID == ANetModulesDataAtlas.userInfo.shortID)
                {
                    // The Facebook id has no roles but the current player is bound. On confirm,
                    // saved credentials are wiped and isNeedbind is set before going back to
                    // login.
                    ACommonDialogUtils.Instance.ShowYesOrNoDialog("new_acctips_yn", "ok", "cancel", () =>
                    {
                        ViewLoginLogic.accountText = string.Empty;
                        ViewLoginLogic.passwordText = string.Empty;
                        PlayerPrefs.DeleteKey("name");
                        PlayerPrefs.DeleteKey("password");
                        ViewSoldierProductItemsAdapter.ClearProductPlayerPrefs();
                        Global.instance.isNeedbind = true;
                        Global.instance.GoBackLogin();
                    }, () => { }, "generalTips_yesORno");
                }
                else if (accounts.roleInfos.Count > 0 && accounts.roleInfos[0].shortID != ANetModulesDataAtlas.userInfo.shortID && currentFBInfo.roleInfos.Count > 0 && currentFBInfo.roleInfos[0].shortID == ANetModulesDataAtlas.userInfo.shortID)
                {
                    // The Facebook id belongs to another player while the current player is bound,
                    // so confirming switches to that player's account.
                    ACommonDialogUtils.Instance.ShowYesOrNoDialog("new_acctips_yn2", "ok", "cancel", () =>
                    {
                        ViewLoginLogic.accountText = accounts.roleInfos[0].account;
                        ViewLoginLogic.passwordText = accounts.roleInfos[0].password;
                        PlayerPrefs.SetString("name", ViewLoginLogic.accountText);
                        PlayerPrefs.SetString("password", ViewLoginLogic.passwordText);

                        ViewSoldierProductItemsAdapter.ClearProductPlayerPrefs();
                        Global.instance.GoBackLogin();
                    }, () => { }, "generalTips_yesORno");
                }
            }
        }).SetFailedCallback(wParam =>
        {
            Debug.Log("FB回调失败");
            // The first failure queues a copy of this request and leaves the spinner showing; a
            // second failure hides it.
            if (!retried)
            {
                retried = true;
                Singleton<WebHttpManager>.Instance.AddRequest(WebHttp.Create(webHttp));
                return;
            }
            AUIManager.SetDialogActive("SpinnerSun", false);
        }).SetUseAsync(true);
        // The spinner is shown before queuing and is hidden by whichever callback ends the
        // attempt.
        AUIManager.SetDialogActive("SpinnerSun", true);
        Singleton<WebHttpManager>.Instance.AddRequest(webHttp);
        Debug.Log(string.Format("FB请求地址{0}", GetUrl(type, id).ToString()));
    }

    static string GetUrl(byte type, string id)
    {
        // The base address comes from config key httpFBInfoGet, with an empty default, and is
        // merged with the logic name, type, id (as fbIdOrJoyId) and the current language nick.
        string url = GameUtils.MergeHttpParam(ANetConfig.GetStrValue("httpFBInfoGet", ""), "logic", "HttpPlayerAccounts", "type", type.ToString(),
                                                                                           "fbIdOrJoyId", id,
                                                                                           "language", ALocalizeManager.Instance.CurrentLanguageNick);
        return url;
    }

    public static string ChangeServerId(long uid, int serverId)
    {
        // Builds the change-server address from config key httpChangeServer with the user id and
        // target server id; the server list cell queues it.
        string url = GameUtils.MergeHttpParam(ANetConfig.GetStrValue("httpChangeServer", ""), "logic", "HttpChangeServer", "uid", uid.ToString(), "serverId", serverId.ToString());
        return url;
    }
}
