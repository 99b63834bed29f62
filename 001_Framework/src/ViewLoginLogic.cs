/*
 * Drives the login dialog. The account and password live in static strings that outlive the view:
 * they are seeded from PlayerPrefs and kept current by the input fields' change listeners, so
 * reopening the dialog shows what was last typed. The server label shows the chosen server's name
 * from the server list. The buttons open the server or register dialog by View table id, or start
 * the game through LoginManager. StartEnd requests the server list when none is loaded yet.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 登录界面：帐号、密码、选服、注册、登录
/// </summary>
public class ViewLoginLogic : UIViewDataBind
{
    public static ViewLoginLogic instance;

    public static string accountText = string.Empty;
    public static string passwordText = string.Empty;

    public InputField account;
    public InputField password;

    public override void Awake()
    {
        instance = this;
        // PlayerPrefs is read only while the account is empty, so text already kept in the statics
        // is not overwritten on a later open.
        if (string.IsNullOrEmpty(accountText))
        {
            accountText = PlayerPrefs.GetString("name", string.Empty);
            passwordText = PlayerPrefs.GetString("password", string.Empty);
        }
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "input_account":
                account = dataBind.GetComponent<InputField>();
                account.text = accountText;
                account.onValueChanged.AddListener((str) => { accountText = str; });
                break;
            case "input_password":
                password = dataBind.GetComponent<InputField>();
                password.text = passwordText;
                password.onValueChanged.AddListener((str) => { passwordText = str; });
                break;
            case "text_server":
                // The label stays blank until the server list has arrived and contains the chosen
                // id.
                if (ViewServerLogic.ServerListInfo != null && ViewServerInfoAdapter.serverID != null
                    && ViewServerLogic.ServerListInfo.ContainsKey(ViewServerInfoAdapter.serverID))
                {
                    dataBind.Text.text = ViewServerLogic.ServerListInfo[ViewServerInfoAdapter.serverID].name;
                }
                else
                {
                    dataBind.Text.text = string.Empty;
                }
                break;
            case "btn_server":
                dataBind.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OpenView("serverView");
                });
                break;
            case "btn_register":
                dataBind.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OpenView("registered_view");
                });
                break;
            case "btn_login":
                dataBind.GetComponent<Button>().onClick.AddListener(() =>
                {
                    LoginManager.StartGame();
                });
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        if (ViewServerLogic.ServerListInfo == null)
        {
            LoginManager.RequestServerList(null);
        }
    }

    static void OpenView(string viewId)
    {
        View view = ADataAtlasManager.GetDataWithTypeById<View>(viewId);
        // The dialog path is the View row's path followed by its uID.
        AUIManager.OpenDialog(view.path + view.uID);
    }

    void OnDestroy()
    {
        // The static is cleared only if it still points here, so a newer instance set in Awake is
        // kept.
        if (instance == this)
        {
            instance = null;
        }
    }
}
