/*
 * Fills a player card for either an applicant or a user picked for invitation, choosing the source
 * from ANetModulesDataAtlas.applyORinvition: 1 reads selectedApplier and 2 reads selectedUser.
 * Bind sets name, icon and fight text per DataBind key, while BindModule wires the mail and info
 * buttons to copy the chosen player's joyId into shared static selections, and shows the invite
 * button only for users without a union. A static instance is set on Awake and OnSpawn and cleared
 * on OnDeSpawn, and disabling the view resets the chat partner that the mail button stored.
 */
using System.Collections;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewInviteOrApplyUserLogic : UIViewDataBind
{
    /// <summary>
    /// Instance returns null before any Awake or OnSpawn and again after OnDeSpawn.
    /// </summary>
    private static ViewInviteOrApplyUserLogic instance = null;

    public Text playerName;

    public MyImage playerIcon;

    public Text playerFight;

    private ViewInviteOrApplyUserLogic() { }

    public static ViewInviteOrApplyUserLogic Instance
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

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Resets the partner to 0 and the name to empty, undoing what the btn_sendMail listener
        // stored, so that selection does not outlive the view.
        AChatManager.currentPredictiveChatPartner = 0;
        AChatManager.currentPredictiveChatPartnerName = "";
    }

    public override void StartBegin()
    {
    }

    /// <summary>
    /// Yields no frames, so every key finishes binding in the first step of the coroutine.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {

        switch (dataBind.key)
        {
            case "player_name":
                playerName = dataBind.GetComponent<Text>();
                // Any applyORinvition value other than 1 or 2 leaves the name text as it already
                // was.
                if (ANetModulesDataAtlas.applyORinvition == 1)
                {
                    playerName.text = ANetModulesDataAtlas.selectedApplier.name;
                }
                else if (ANetModulesDataAtlas.applyORinvition == 2)
                {
                    playerName.text = ANetModulesDataAtlas.selectedUser.name;
                }
                else
                {
                }
                break;
            case "player_pic":
                playerIcon = dataBind.GetComponent<MyImage>();

                if (ANetModulesDataAtlas.applyORinvition == 1)
                {
                    // When iconType is 0 the sprite comes from two table lookups: Heroicon by
                    // iconId, then Iconlist by its heroIcon, whose foldername and uID are passed
                    // to LoadSpriteFromPrefab. Any other icon type leaves the sprite unchanged
                    // here.
                    if (ANetModulesDataAtlas.selectedMember.iconType == 0)
                    {
                        Heroicon hic = ADataAtlasManager.GetDataWithTypeById<Heroicon>(ANetModulesDataAtlas.selectedApplier.iconId);
                        Iconlist icl = ADataAtlasManager.GetDataWithTypeById<Iconlist>(hic.heroIcon);
                        playerIcon.sprite = AResource.LoadSpriteFromPrefab(icl.foldername, icl.uID);
                    }
                    else
                    {
                        //工会图标在ANetwork_Module_Logic_2370.cs中bind

                    }
                }
                else if (ANetModulesDataAtlas.applyORinvition == 2)
                {
                    // Same two-step lookup, with both the type check and the iconId taken from
                    // selectedUser.
                    if (ANetModulesDataAtlas.selectedUser.iconType == 0)
                    {
                        Heroicon hic = ADataAtlasManager.GetDataWithTypeById<Heroicon>(ANetModulesDataAtlas.selectedUser.iconId);
                        Iconlist icl = ADataAtlasManager.GetDataWithTypeById<Iconlist>(hic.heroIcon);
                        playerIcon.sprite = AResource.LoadSpriteFromPrefab(icl.foldername,icl.uID);
                    }
                    else
                    {
                        //工会图标在ANetwork_Module_Logic_2370.cs中bind

                    }
                }
                break;
            case "player_fight":
                playerFight = dataBind.GetComponent<Text>();

                // As with the name, a mode other than 1 or 2 leaves the fight text untouched.
                if (ANetModulesDataAtlas.applyORinvition == 1)
                {
                    playerFight.text = ANetModulesDataAtlas.selectedApplier.fight.ToString();
                }
                else if (ANetModulesDataAtlas.applyORinvition == 2)
                {
                    playerFight.text = ANetModulesDataAtlas.selectedUser.fight.ToString();
                }
                break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_sendMail":
                // The delegate reads applyORinvition when clicked, not when bound, so it follows
                // whichever mode is current at press time.
                button.onClick.AddListener(delegate ()
                {
                    if (ANetModulesDataAtlas.applyORinvition == 1)
                    {
                        // The chained assignment stores the same joyId in both selectedJoyID and
                        // the chat partner.
                        ANetModulesDataAtlas.selectedJoyID = AChatManager.currentPredictiveChatPartner = ANetModulesDataAtlas.selectedApplier.joyId;
                        AChatManager.currentPredictiveChatPartnerName = ANetModulesDataAtlas.selectedApplier.name;
                    }
                    else if (ANetModulesDataAtlas.applyORinvition == 2)
                    {
                        ANetModulesDataAtlas.selectedJoyID = AChatManager.currentPredictiveChatPartner = ANetModulesDataAtlas.selectedUser.joyId;
                        AChatManager.currentPredictiveChatPartnerName = ANetModulesDataAtlas.selectedUser.name;
                    }
                });
                break;
            case "btn_invitation":
                // Visibility is decided once, at bind time. The button is hidden for applicants,
                // and for every other mode, including values other than 2, it is shown only when
                // selectedUser.unionId is 0.
                if (ANetModulesDataAtlas.applyORinvition == 1)
                {
                    button.gameObject.SetActive(false);
                }
                else
                {
                    if (ANetModulesDataAtlas.selectedUser.unionId == 0)
                    {
                        button.gameObject.SetActive(true);
                    }
                    else
                    {
                        button.gameObject.SetActive(false);
                    }
                }
                break;
            
            case "btn_info":              
                // This listener only stores the joyId in selectedJoyID and does nothing else.
                button.onClick.AddListener(delegate ()
                {
                    if (ANetModulesDataAtlas.applyORinvition == 1)
                    {
                        ANetModulesDataAtlas.selectedJoyID = ANetModulesDataAtlas.selectedApplier.joyId;
                    }
                    else if (ANetModulesDataAtlas.applyORinvition == 2)
                    {
                        ANetModulesDataAtlas.selectedJoyID = ANetModulesDataAtlas.selectedUser.joyId;
                    }
                });
                break;

        }
    }

    /*
     * 邀请
     */
    public void SendInvitation()
    {
        // Always targets selectedUser, whatever applyORinvition holds. The tip callback then
        // removes the row at selectedIndex from the invitation list and closes
        // alliancePlayerInfoView, so selectedIndex must still point at this user when the tip is
        // dismissed.
        UnionInfo.SendInviteMessage(ANetModulesDataAtlas.selectedUser.joyId);
        ACommonDialogUtils.Instance.ShowInternationalTip("invitation_msg_sent", d =>
        {
            ViewUnionInvitationLogic.Instance.listViewInstance.RemoveAtIndex(ANetModulesDataAtlas.selectedIndex);
            AUIManager.CloseDialog("alliancePlayerInfoView");
        }, null, "");
    }

    public override void OnSpawn()
    {
        // Sets the instance again on spawn because OnDeSpawn cleared it.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // After this point Instance returns null until the next Awake or OnSpawn.
        instance = null;
    }

}
