/*
 * Drives the external-account binding view: Bind caches the Facebook button and the two label
 * texts by key, and StartEnd then calls UpdateButton, which sets the labels and the Facebook click
 * handler from the current binding state. The static instance points to the live view from Awake
 * or OnSpawn until OnDeSpawn clears it, so other code can call UpdateButton after the binding
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewBindExternalAccountLogic : UIViewDataBind {
    private static ViewBindExternalAccountLogic instance;
    private Button fbButton;
    private Text fbButtonText;
    private Text gpButtonText;
    private ViewBindExternalAccountLogic() {
    }

    public static ViewBindExternalAccountLogic Instance {
        get { return instance; }
    }

    public override void Awake() {
        instance = this;
        base.Awake();
    }

    public override void OnEnable() {
        base.OnEnable();
    }

    public override void OnDisable() {
        base.OnDisable();
    }

    /// <summary>
    /// Only caches components: the coroutine yields no values and ends at once. UpdateButton needs
    /// the btn_facebook and both text keys to have been seen first.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind) {
        switch (dataBind.key) {
        case "btn_facebook_text":
            fbButtonText = dataBind.GetComponent<Text>();
            break;
        case "btn_google_text":
            gpButtonText = dataBind.GetComponent<Text>();
            break;
        case "btn_facebook":
            fbButton = dataBind.GetComponent<Button>();
            break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button) {
        switch (dataBind.key) {
        case "btn_switchaccount":
            break;
        case "btn_newgame":
            break;
        }
    }

    public override void StartEnd() {
        UpdateButton();
    }

    public void UpdateButton() {
        // Cleared first so that repeated calls to UpdateButton do not stack a second BindFB
        // listener.
        fbButton.onClick.RemoveAllListeners();
        if (!ExternalAccount.IsFaceBookBinded()) {
            SoldierHelper.SetI18NName(fbButtonText, "bangdingzhanghao");
            SoldierHelper.SetI18NName(gpButtonText, "bangdingzhanghao");
            fbButton.onClick.AddListener(() => { FacebookUnityHelper.BindFB(); });
        } else {
            // Once bound, only the Facebook label changes, and the button is left with no
            // listener.
            SoldierHelper.SetI18NName(fbButtonText, "already_bind");
        }
    }

    private void Logout() {
        FacebookHelper.Instance.LogOut();
        ADebug.Log("已登出");
        FacebookHelper.Instance.Login();
    }

    public override void OnSpawn() {
        instance = this;

        base.OnSpawn();
    }

    public override void OnDeSpawn() {
        base.OnDeSpawn();
        instance = null;
    }
}
