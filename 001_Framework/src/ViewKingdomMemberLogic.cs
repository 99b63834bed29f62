/*
 * Shows one kingdom post and the member holding it (or an empty seat), and lets the viewer
 * appoint, revoke, open player info or start a mail. The static fields are set by callers before
 * the view starts, and StartEnd calls Fill to read them. Bind and BindModule first capture the
 * bound widgets and hook button listeners, which read the static fields when clicked. Awake and
 * OnSpawn publish the live instance through Instance, and OnDeSpawn clears it.
 */
using System;
using Framework;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 查看国家成员信息
/// </summary>
public class ViewKingdomMemberLogic:UIViewDataBind
{
    /// <summary>
    /// When true, Fill paints every buff line red.
    /// </summary>
    public static bool isSlave = false;
    /// <summary>
    /// When true, Fill hides both appoint and revoke buttons, whatever kingdomOperationType says.
    /// </summary>
    public static bool isKing = false;

    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null while no view is
    /// spawned.
    /// </summary>
    static ViewKingdomMemberLogic instance;
    public Text post, member_name;
    public MyImage heroHead;
    public GameObject noIcon, noIconBG;
    /// <summary>
    /// 任命按钮
    /// </summary>
    public Button appointButton;
    
    /// <summary>
    /// 罢免按钮
    /// </summary>
    public Button disappointButton;
    
    /// <summary>
    /// 邮件按钮
    /// </summary>
    public Button mailButton;
    /// <summary>
    /// 查看角色信息
    /// </summary>
    public Button playerInfoButton;

    /// <summary>
    /// Three Text slots filled by Bind from text_property1 to text_property3; Fill casts each back
    /// to Text.
    /// </summary>
    public object[] buffs = new object[3];
        

    /// <summary>
    /// Passed to Kingdom.Request by both the appoint and revoke listeners.
    /// </summary>
    public static long joyID;
    /// <summary>
    /// Also used by Fill as the id for looking up the Governmentpost row.
    /// </summary>
    public static string postName;
    /// <summary>
    /// Null means the post is vacant; Fill then shows the placeholder icon and hides the info, mail
    /// and revoke buttons.
    /// </summary>
    public static KingdomMember kingdomMember;
    public static KingdomOperationType kingdomOperationType;

    private ViewKingdomMemberLogic()
    {
    }

    public static ViewKingdomMemberLogic Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Publishes this object as the static instance before running the base setup.
    /// </summary>
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// Matches each bound element's key to a field; keys that are not listed are ignored. Fill
    /// needs every one of these keys to have been bound, since it uses the fields without null
    /// checks.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                post = dataBind.GetComponent<Text>();
                break;
            case "member_pic":
                heroHead = dataBind.GetComponent<MyImage>();
                break;
            case "iconbg_official":
                noIcon = dataBind.gameObject;
                break;
            case "panel_no1":
                noIconBG = dataBind.gameObject;
                break;
            case "member_name":
                member_name = dataBind.GetComponent<Text>();
                break;
            case "text_property1":
                buffs[0] = dataBind.GetComponent<Text>();
                break;
            case "text_property2":
                buffs[1] = dataBind.GetComponent<Text>();
                break;
            case "text_property3":
                buffs[2] = dataBind.GetComponent<Text>();
                break;
            case "btn_appoint":
                appointButton = dataBind.GetComponent<Button>();
                appointButton.onClick.AddListener(delegate() {
                    // The appoint listener sends 1 and the revoke listener below sends 2, each
                    // with the static joyID and postName read at click time. Both then close the
                    // two kingdom dialogs.
                    Kingdom.Request(ANetModulesDataAtlas.userInfo.unionId, 1, joyID, postName);
                    AUIManager.CloseDialog("kingdomInfoView");
                    AUIManager.CloseDialog("kingdomOfficialAppointView");
                });
                break;
            case "btn_revocation":
                disappointButton = dataBind.GetComponent<Button>();
                disappointButton.onClick.AddListener(delegate() {
                    Kingdom.Request(ANetModulesDataAtlas.userInfo.unionId, 2, joyID, postName);
                    AUIManager.CloseDialog("kingdomInfoView");
                    AUIManager.CloseDialog("kingdomOfficialAppointView");
                });
                break;
        }
        yield break;
    }

    /// <summary>
    /// Binds the info and mail buttons, which arrive already resolved as a Button rather than
    /// through GetComponent.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_memberInfo":
                playerInfoButton = button;
                playerInfoButton.onClick.AddListener(delegate()
                {
                    // Reads kingdomMember at click time; Fill hides this button when kingdomMember
                    // is null.
                    ANetModulesDataAtlas.selectedJoyID = kingdomMember.playerID;
                });
                break;
            case "btn_sendMail":
                mailButton = button;
                mailButton.onClick.AddListener(delegate()
                {
                    AChatManager.currentPredictiveChatPartner = kingdomMember.playerID;
                    AChatManager.currentPredictiveChatPartnerName = kingdomMember.playerName;
                });
                break;
        }
    }

    /// <summary>
    /// Runs Fill once binding is done, so the static fields must be set before this point.
    /// </summary>
    public override void StartEnd()
    {
        Fill();
    }

    void Fill()
    {
        if (kingdomMember == null)
        {
            playerInfoButton.gameObject.SetActive(false);
            mailButton.gameObject.SetActive(false);
        }
        else
        {
            playerInfoButton.gameObject.SetActive(true);
            mailButton.gameObject.SetActive(true);
        }

        // An operation type other than these three leaves both buttons in their current state.
        if (kingdomOperationType == KingdomOperationType.ReadOnly)
        {
            appointButton.gameObject.SetActive(false);
            disappointButton.gameObject.SetActive(false);
        }
        else if (kingdomOperationType == KingdomOperationType.Appoint)
        {
            appointButton.gameObject.SetActive(true);
            disappointButton.gameObject.SetActive(false);
        }
        else if (kingdomOperationType == KingdomOperationType.Disappoint)
        {
            appointButton.gameObject.SetActive(false);
            disappointButton.gameObject.SetActive(true);
        }

        // Must come after the operation-type branch, because it overrides that branch's result.
        if (isKing)
        {
            appointButton.gameObject.SetActive(false);
            disappointButton.gameObject.SetActive(false);
        }

        // A vacant post has no one to revoke, even in Disappoint mode.
        if (kingdomMember == null)
        {
            disappointButton.gameObject.SetActive(false);
        }

        // Hides mail when the member shown is the current user.
        if (kingdomMember != null && ANetModulesDataAtlas.userInfo.joyId == kingdomMember.playerID)
        {
            mailButton.gameObject.SetActive(false);
        }

        Governmentpost data = ADataAtlasManager.GetDataWithTypeById<Governmentpost>(postName);
        SoldierHelper.SetI18NName(post, data.name);

        if (kingdomMember == null)
        {
            SoldierHelper.SetName(member_name, "");
            heroHead.gameObject.SetActive(false);
            noIcon.gameObject.SetActive(true);
            noIconBG.gameObject.SetActive(true);
        }
        else
        {
            SoldierHelper.SetName(member_name, kingdomMember.playerName);
            heroHead.gameObject.SetActive(true);
            noIcon.gameObject.SetActive(false);
            noIconBG.gameObject.SetActive(false);
            // The icon id is parsed as a byte, so it must be a decimal string from 0 to 255, or
            // Byte.Parse throws.
            heroHead.sprite = ZaldeVexTools.GetHeroIcon(Byte.Parse(kingdomMember.iconID));
        }

        int i = 0;
        Text text;

        // Each buff entry has the form "id:factor". The name comes from the Buff row, and the
        // factor is shown as a percent, so a factor of 0.5 shows "50%". The loop writes at most
        // three entries.
        for (; i < 3 && i < data.buff.Count; i++)
        {
            text = buffs[i] as Text;
            string[] array = data.buff[i].Split(':');
            Buff buff = ADataAtlasManager.GetDataWithTypeById<Buff>(array[0]);
            SoldierHelper.SetI18NName(text, buff.buffName);
            text.text += string.Format("{0}%", float.Parse(array[1]) * 100);
            if (isSlave)
            {
                text.color = Color.red;
            }
        }

        // Continues from where the first loop stopped. With one buff entry, for example, slots 1
        // and 2 are hidden.
        for (; i < 3; i++)
        {
            text = buffs[i] as Text;
            text.gameObject.SetActive(false);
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

        // Clears the static handle after base teardown, so Instance no longer returns a despawned
        // view.
        instance = null;
    }
}
