/*
 * Row cell showing up to two members side by side. Each half has its own name, fight, donation,
 * online state, avatar button and avatar panel. BindOnAwake maps DataBind keys to these fields,
 * and the avatar-button keys are bound again in BindModule with the button passed in. The adapter
 * fills the fields, then calls SetMemberIcon for each half after setting unionMemberInfo to that
 * half's member.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewUnionMembersMapperPlus : ListViewCell
{
    public Text memberName;//玩家名称
    public Text memberFight;//成员战力
    public Text memberContribution;//成员贡献
    public Text memberOfficialLevel;//成员官衔等级
    public GameObject memberSelected;//成员选中面板
    public GameObject memberIsMe;//成员是我
    public Text offlineLeft;//掉线状态显示
    public GameObject onlineLeft;//在线状态
    public Text offlineRight;//掉线状态显示
    public GameObject onlineRight;//在线状态
    public GameObject panelLeft;//单元格左侧面板
    public GameObject panelRight;//单元格右侧面板
    public GameObject memberIconLeft;
    public GameObject memberIconRight;
    public Button memberButtonLeft;
    public Button memberButtonRight;
    public Text memberNameLeft;
    public Text memberNameRight;
    public Text memberFightLeft;
    public Text memberFightRight;
    public Text memberDonationLeft;
    public Text memberDonationRight;
    public UnionMemberInfo unionMemberInfo;//成员信息

    /// <summary>
    /// Static, so shared by every instance: each cell's binding overwrites the slot, and the arrays
    /// end up holding the last bound cell's objects. The left array gets 12 slots from six nan and
    /// six nv keys, while the right binds eight keys to slots 0 to 7 and leaves 8 to 11 null.
    /// </summary>
    public static GameObject[] heroIconLeftMapper = new GameObject[12];
    public static GameObject[] heroIconRightMapper = new GameObject[12];
    protected override bool IsBindOnAwake
    {
        get
        {
            return true;
        }
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "state_offlineleft":
                this.offlineLeft = dataBind.GetComponent<Text>();
                // The online markers are found by child name next to each offline text.
                this.onlineLeft = ZaldeVexTools.FindDeepChild(base.transform, "state_online (1)").gameObject;
                break;
            case "state_offlineright":
                this.offlineRight = dataBind.GetComponent<Text>();
                this.onlineRight = ZaldeVexTools.FindDeepChild(base.transform, "state_online (2)").gameObject;
                break;
            case "panel_nan1left":
                heroIconLeftMapper[0] = dataBind.gameObject;
                break;
            case "panel_nan2left":
                heroIconLeftMapper[1] = dataBind.gameObject;
                break;
            case "panel_nan3left":
                heroIconLeftMapper[2] = dataBind.gameObject;
                break;
            case "panel_nan4left":
                heroIconLeftMapper[3] = dataBind.gameObject;
                break;
            case "panel_nan5left":
                heroIconLeftMapper[4] = dataBind.gameObject;
                break;
            case "panel_nan6left":
                heroIconLeftMapper[5] = dataBind.gameObject;
                break;
            case "panel_nv1left":
                heroIconLeftMapper[6] = dataBind.gameObject;
                break;
            case "panel_nv2left":
                heroIconLeftMapper[7] = dataBind.gameObject;
                break;
            case "panel_nv3left":
                heroIconLeftMapper[8] = dataBind.gameObject;
                break;
            case "panel_nv4left":
                heroIconLeftMapper[9] = dataBind.gameObject;
                break;
            case "panel_nv5left":
                heroIconLeftMapper[10] = dataBind.gameObject;
                break;
            case "panel_nv6left":
                heroIconLeftMapper[11] = dataBind.gameObject;
                break;
            case "panel_nan1right":
                heroIconRightMapper[0] = dataBind.gameObject;
                break;
            case "panel_nan2right":
                heroIconRightMapper[1] = dataBind.gameObject;
                break;
            case "panel_nan3right":
                heroIconRightMapper[2] = dataBind.gameObject;
                break;
            case "panel_nan4right":
                heroIconRightMapper[3] = dataBind.gameObject;
                break;
            case "panel_nv1right":
                heroIconRightMapper[4] = dataBind.gameObject;
                break;
            case "panel_nv2right":
                heroIconRightMapper[5] = dataBind.gameObject;
                break;
            case "panel_nv3right":
                heroIconRightMapper[6] = dataBind.gameObject;
                break;
            case "panel_nv4right":
                heroIconRightMapper[7] = dataBind.gameObject;
                break;
            case "Panelleft":
                this.panelLeft = dataBind.gameObject;
                break;
            case "Panelright":
                this.panelRight = dataBind.gameObject;
                break;
            case "heronameleft":
                this.memberNameLeft = dataBind.GetComponent<Text>();
                break;
            case "heronameright":
                this.memberNameRight = dataBind.GetComponent<Text>();
                break;
            case "fightnumleft":
                this.memberFightLeft = dataBind.GetComponent<Text>();
                break;
            case "fightnumright":
                this.memberFightRight = dataBind.GetComponent<Text>();
                break;
            case "text_donatenumleft":
                this.memberDonationLeft = dataBind.GetComponent<Text>();
                break;
            case "text_donatenumright":
                this.memberDonationRight = dataBind.GetComponent<Text>();
                break;
            case "member_fight":
                this.memberFight = dataBind.GetComponent<Text>();
                break;
            case "btn_heroinfoleft":
                this.memberIconLeft = dataBind.gameObject;
                this.memberButtonLeft = dataBind.GetComponent<Button>();
                break;
            case "btn_heroinforight":
                this.memberIconRight = dataBind.gameObject;
                this.memberButtonRight = dataBind.GetComponent<Button>();
                break;
        }
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_cell":
                // Records this cell's unionMemberInfo and its joyId as the selected member;
                // nothing further follows in either branch.
                button.onClick.AddListener(delegate
                {
                    ANetModulesDataAtlas.selectedMember = this.unionMemberInfo;
                    ANetModulesDataAtlas.selectedJoyID = this.unionMemberInfo.joyId;
                    if (this.unionMemberInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                    {
                        return;
                    }
                });
                break;
            case "btn_heroinfoleft":
                this.memberIconLeft = dataBind.gameObject;
                // Fills the same fields as the BindOnAwake case, here from the button passed in.
                this.memberButtonLeft = button;
                break;
            case "btn_heroinforight":
                this.memberIconRight = dataBind.gameObject;
                this.memberButtonRight = button;
                break;
        }
    }

    /// <summary>
    /// Shows the avatar for the current unionMemberInfo. Its iconID selects a Heroicon config,
    /// whose heroPic selects an Iconlist entry. The first 12 children of the given object are then
    /// toggled so that only the one named after the entry's uID is active. The object needs at
    /// least 12 children, and if no name matches, all twelve are hidden.
    /// </summary>
    public void SetMemberIcon(GameObject gameObject)
    {
        Heroicon heroIcon = ADataAtlasManager.GetDataWithTypeById<Heroicon>(this.unionMemberInfo.iconID.ToString());
        Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(heroIcon.heroPic);
        for (int i = 0; i < 12; i++)
        {
            if (icon.uID == gameObject.transform.GetChild(i).name)
            {
                gameObject.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
