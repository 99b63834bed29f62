/*
 * Runs the alliance management panel. As the data-bind framework hands over UI elements by key, it
 * stores the flag image, the flag effect container, the application counter and the action
 * buttons. Its click handlers write the chosen alliance or action mode into shared
 * ANetModulesDataAtlas fields. StartEnd then hides buttons by the player's rank, so it relies on
 * those buttons having been bound first. While enabled it listens to UnionInfo events: an exit
 * result shows a tip and closes the alliance dialogs, and a union data update re-runs the
 * "apply_num" binding.
 */
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ViewManageUnionLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so it is null while the panel is
    /// despawned.
    /// </summary>
    private static ViewManageUnionLogic instance = null;
    public static ViewManageUnionLogic Instance { get { return instance; } }

    //UI组件
    public MyImage myFlag;
    public Text applyNumber;
    Button settingButton;
    Button manageApplyButton;
    Button exitButton;
    Button dismissButton;
    Button upgradeButton;
    Button flagButton;
    Button mailButton;
    public GameObject myFlagParticle;

    private ViewManageUnionLogic()
    {
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();

    }

    public override void OnEnable()
    {
        base.OnEnable();
        // These subscriptions are undone in OnDisable, so the static UnionInfo events reach this
        // panel only while it is enabled.
        UnionInfo.OnExitUnionFunc += OnDismissUnionComplete;
        UnionInfo.OnUserUnionInfoDataUpdate += OnUserUnionUpdate;
        // Re-runs the counter binding each time the panel is shown, so the badge matches the
        // current application list.
        RefreshDataBind("apply_num");
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnExitUnionFunc -= OnDismissUnionComplete;
        UnionInfo.OnUserUnionInfoDataUpdate -= OnUserUnionUpdate;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "alliance_flag":
                myFlag = dataBind.GetComponent<MyImage>();
                break;
            case "panel_flagEffect":
                myFlagParticle = dataBind.gameObject;
                break;
            case "apply_num":
                applyNumber = dataBind.GetComponent<Text>();
                // The count of pending applications drives the badge. Zero hides the counter's
                // parent object; for example, 3 shows it with the text "3".
                int applyNum = UnionInfo.UserUnion.applyInfoList.Count;
                if (applyNum == 0)
                {
                    applyNumber.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    applyNumber.transform.parent.gameObject.SetActive(true);
                    applyNumber.text = applyNum.ToString();
                }
                break;

        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
                #region 联盟设置相关按钮

            case "btn_checkFlag":
                flagButton = button;
                break;
            case "btn_myAlliance":
                ((Button.ButtonClickedEvent)button.onClick).AddListener(() =>
                {
                    // The brief is built when the button is clicked, so it reflects the union data
                    // at that moment, not at bind time.
                    UnionBriefInfo union = UnionInfo.UserUnion.ToUnionBriefInfo();
                    ANetModulesDataAtlas.selectedUnion = union;
                    ViewUnionInfoLogic.searchUnionID = union.unionId;
                });
                break;
            case "btn_allianceSet": //联盟设置
                settingButton = button;
                break;
            case "Btn_allianceAllMail": //全员信件
                mailButton = button;
                // A member whose own entry lacks authority "15" gets no all-member mail button.
                if (!UnionInfo.UserUnion.GetUserSelf().HasAuthority("15"))
                {
                    DisableButton(mailButton);
                }
                break;
            case "Btn_allianceInvite": //联盟邀请
                // Hides the invite button when the player's rank number is above 3. Ranks 1 to 3
                // keep it; rank 4 or 5 loses it.
                SetButtonState(button, 3);
                ((Button.ButtonClickedEvent)button.onClick).AddListener(() =>
                    {
                        UnionBriefInfo union = UnionInfo.UserUnion.ToUnionBriefInfo();
                        ANetModulesDataAtlas.selectedUnion = union;
                        // Mode 2 marks an invitation; the apply button sets the same shared field
                        // to 1.
                        ANetModulesDataAtlas.applyORinvition = 2;
                    });
                break;
            case "btn_apply":
                manageApplyButton = button;
                ((Button.ButtonClickedEvent)manageApplyButton.onClick).AddListener(() =>
                {
                    ANetModulesDataAtlas.applyORinvition = 1;
                });
                break;
            case "btn_quit":
                exitButton = button;
                ((Button.ButtonClickedEvent)exitButton.onClick).AddListener(() =>
                {
                    // Mode 1 means quitting. OnDismissUnionComplete reads this field to choose the
                    // quit tip, and secondConfirm carries the union name for the confirmation
                    // text.
                    ANetModulesDataAtlas.dismissORquit = 1;
                    ANetModulesDataAtlas.secondConfirm = new string[]{ UnionInfo.UserUnion.unionName };
                });
                break;
            case "dismiss":
                dismissButton = button;
                ((Button.ButtonClickedEvent)dismissButton.onClick).AddListener(() =>
                    {
                        // Mode 2 means dissolving. Any value other than 1 makes
                        // OnDismissUnionComplete show the dissolution tip.
                        ANetModulesDataAtlas.dismissORquit = 2;
                    });
                break;
            case "btn_upgrade":
                upgradeButton = button;
                // The upgrade button is hidden unless the player's own entry has authority "1".
                if (!UnionInfo.UserUnion.GetUserSelf().HasAuthority("1"))
                {
                    DisableButton(upgradeButton);
                }
                break;  
                #endregion

            default:
                break;
        }
    }

    public override void StartEnd()
    {
        // Runs after binding and needs myFlag and myFlagParticle to have been bound by their keys.
        RefreshFlag(UnionInfo.UserUnion.flagIcon);

        //设置留言、审核按钮
        UnionMemberInfo userInfo = UnionInfo.UserUnion.GetUserSelf();
        // Each rank hides a different set of buttons. Rank 1 hides only quit; rank 2 hides
        // dismiss; rank 3 hides dismiss and flag; rank 4 also hides settings. Any other rank hides
        // settings, apply management, dismiss and flag. DisableButton dereferences each button, so
        // every button named here must have been bound.
        if (userInfo.rank == 1)
        {
            //可以设置按钮全部打开
            DisableButton(exitButton);
        }
        else if (userInfo.rank == 2)
        {
            //打开 设置 留言 审核
            //disable 解散
            DisableButton(dismissButton);
        }
        else if (userInfo.rank == 3)
        {
            //打开 留言审核 解散
            //disable 设置 旗帜
            DisableButton(dismissButton);
            DisableButton(flagButton);
        }
        else if (userInfo.rank == 4)
        {
            //打开 留言审核
            //disable 设置 解散 旗帜
            DisableButton(settingButton);
            DisableButton(dismissButton);
            DisableButton(flagButton);
        }
        else
        {
            //disable 按钮
            DisableButton(settingButton);
            DisableButton(manageApplyButton);
            DisableButton(dismissButton);
            DisableButton(flagButton);
        }
    }

    void SetButtonState(Button button, int leastRank)
    {
        UnionMemberInfo userInfo = UnionInfo.UserUnion.GetUserSelf();
        // The button is hidden when the rank number exceeds leastRank; a rank equal to leastRank
        // keeps it.
        if (userInfo.rank > leastRank)
        {
            DisableButton(button);
        }
    }

    public void RefreshFlag(String flagID)
    {
        // Looks up the icon entry by id and loads its sprite from that entry's folder and uID. The
        // loop then destroys every child of the effect container, walking the indices from last to
        // first.
        var iconData = ADataAtlasManager.GetDataWithTypeById<Iconlist>(flagID);
        myFlag.sprite = AResource.LoadSpriteFromPrefab(iconData.foldername, iconData.uID);
        for (int i = myFlagParticle.transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(myFlagParticle.transform.GetChild(i).gameObject); 
        }
    }

    void DisableButton(Button button)
    {
        // Hides the button's parent, so the button and its surrounding container disappear
        // together.
        button.transform.parent.gameObject.SetActive(false);
    }

    //点击解散或退出，打开构造提示框
    public bool OnCheckDismissUnion()
    {
        //唯一成员才可以直接退出联盟
        List<UnionMemberInfo> leaderList = UnionInfo.UserUnion.GetLeader(1, false);
        // Returns true only when the first entry from GetLeader(1, false) has the current user's
        // name and the union has at most one member.
        if (leaderList[0].name == ANetModulesDataAtlas.userInfo.userName && UnionInfo.UserUnion.memberList.Count <= 1)
        {
            return true;
        }

        return false;
    }

    //点击二级确认框确定
    public void OnDismissUnion()
    {
        // Stores the union name for the tip, then sends the exit request. The result comes back
        // through OnExitUnionFunc to OnDismissUnionComplete.
        ANetModulesDataAtlas.generalTip = new string[] { UnionInfo.UserUnion.unionName };
        UnionInfo.SendExitUnionMessage();
    }

    public void OnDismissUnionComplete()
    {
        // Hides the spinner dialog and picks the tip key from dismissORquit. When the tip's
        // callback runs, it closes both the management dialog and the alliance dialog.
        AUIManager.SetDialogActive("SpinnerSun", false);

        string tip = "";
        if (ANetModulesDataAtlas.dismissORquit == 1)
        {
            tip = "alliance_quit_success";
        }
        else { tip = "alliance_dissolution_success"; }

        ACommonDialogUtils.Instance.ShowInternationalTip(tip, delegate(Dialog d)
        {
            AUIManager.CloseDialog("allianceManageView");
            AUIManager.CloseDialog("allianceView");
        }, null,"");
    }

    public void OnUserUnionUpdate()
    {
        // Re-running the binding recounts the applications and shows or hides the badge.
        RefreshDataBind("apply_num");
    }

    public override void OnSpawn()
    {
        // Pooled reuse re-registers this panel as the static instance.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
