/*
 * Drives the external account dialog. Bind shows the bound Facebook account's name and keeps the
 * bind and unbind buttons, and StartEnd then wires them. Only one of the two buttons is shown,
 * chosen by whether the account is bound. UpdateButtons is public so it can run again after the
 * binding changes. The static instance is set on Awake and on spawn, and cleared on despawn.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 外部账号界面：显示已绑定的 Facebook 账号，未绑定时可以绑定，已绑定时可以解绑
/// </summary>
public class ViewExternalAccountLogic : UIViewDataBind
{
    private static ViewExternalAccountLogic instance;

    public static ViewExternalAccountLogic Instance
    {
        get { return instance; }
    }

    private Button bindButton;

    private Button unbindButton;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "facebook_name":
                string[] account = ExternalAccount.GetFaceBookAccount();
                // Element 2 of the returned array is shown as the name; a null result shows an
                // empty string.
                dataBind.GetComponent<Text>().text = account != null ? account[2] : string.Empty;
                break;
            case "btn_bind":
                bindButton = dataBind.GetComponent<Button>();
                break;
            case "btn_unbind":
                unbindButton = dataBind.GetComponent<Button>();
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        // Wires whichever buttons Bind captured; a button never bound is skipped.
        UpdateButtons();
    }

    public void UpdateButtons()
    {
        bool binded = ExternalAccount.IsFaceBookBinded();
        if (bindButton != null)
        {
            // Listeners are replaced rather than added, so repeated calls leave one handler per
            // button.
            bindButton.onClick.RemoveAllListeners();
            bindButton.onClick.AddListener(() => { FacebookUnityHelper.BindFB(); });
            bindButton.gameObject.SetActive(!binded);
        }
        if (unbindButton != null)
        {
            unbindButton.onClick.RemoveAllListeners();
            unbindButton.onClick.AddListener(() => { FacebookUnityHelper.UnbindFB(); });
            unbindButton.gameObject.SetActive(binded);
        }
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
