/*
 * Shows a Facebook invitation dialog whose join button opens the Facebook binding dialog and
 * closes this one afterward, while a static Instance tracks the live view between spawn and
 * despawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using UnityEngine.EventSystems;

public class ViewFacebookInvitation : UIViewDataBind
{
    private static ViewFacebookInvitation instance;
    private Button bindButton;


    private ViewFacebookInvitation()
    {
    }

    public static ViewFacebookInvitation Instance
    {
        get
        {
            return instance;
        }
    }
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "joinBtn":
                bindButton = dataBind.GetComponent<Button>();
                // Clearing listeners stops rebinding from adding duplicate handlers.
                bindButton.onClick.RemoveAllListeners();
                bindButton.onClick.AddListener(() => {
                    // The View record "facebook_binding" supplies the prefab path plus uID passed
                    // to OpenDialog, and the invitation dialog is closed from the callback given
                    // to OpenDialog, not right after the call.
                    var facebookBinding = ADataAtlasManager.GetDataWithTypeById<View>("facebook_binding");
                    var binding = AUIManager.OpenDialog(facebookBinding.path + facebookBinding.uID, null, (Dialog d) => {             
                       AUIManager.CloseDialog("facebook_Invitation"); }); });
                break;
            default:
                break;
        }

        yield break;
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
