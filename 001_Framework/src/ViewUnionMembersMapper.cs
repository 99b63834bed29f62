/*
 * Row cell showing one member. BindOnAwake maps DataBind keys to the text and state fields, and
 * the adapter fills them. A click on "btn_cell" records the member globally and, unless it is the
 * player, highlights this row and clears the highlight on every sibling cell of the same type.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
public class ViewUnionMembersMapper : ListViewCell
{
    public Text memberName;//玩家名称
    public Text memberFight;//成员战力
    public Text memberContribution;//成员贡献
    public GameObject memberSelected;//成员选中面板
    public GameObject memberIsMe;//成员是我
    public UnionMemberInfo unionMemberInfo;//成员信息
    public Text offline;//掉线状态显示
    public GameObject online;//在线状态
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
            case "member_name":
                this.memberName = dataBind.GetComponent<Text>();
                break;
            case "member_fight":
                this.memberFight = dataBind.GetComponent<Text>();
                break;
            case "member_contribution":
                this.memberContribution = dataBind.GetComponent<Text>();
                break;
            case "state_offline":
                this.offline = dataBind.GetComponent<Text>();
                // The online marker has no key of its own and is found by child name alongside the
                // offline text.
                this.online = ZaldeVexTools.FindDeepChild(base.transform, "state_online").gameObject;
                break;
            case "isselect":
                this.memberSelected = dataBind.gameObject;
                break;
            case "panel_isme":
                this.memberIsMe = dataBind.gameObject;
                break;
        }
    }

    public override void StartBegin()
    {
        // Looks the highlight object up again by the child name "selected", replacing whatever the
        // "isselect" key bound.
        this.memberSelected = ZaldeVexTools.FindDeepChild(base.transform, "selected").gameObject;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_cell":
                button.onClick.AddListener(delegate
                {
                    ANetModulesDataAtlas.selectedMember = this.unionMemberInfo;
                    ANetModulesDataAtlas.selectedJoyID = this.unionMemberInfo.joyId;
                    // The player's own row is recorded as selected but never highlighted.
                    if (this.unionMemberInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                    {
                        return;
                    }

                    // Keeps a single selection within the parent: every sibling cell is cleared,
                    // then this one is set. A row that is already highlighted is left as is.
                    if (this.memberSelected.activeSelf == false)
                    {
                        for (int i = 0; i < base.transform.parent.childCount; i++)
                        {
                            ViewUnionMembersMapper viewUnionMembersMapper = base.transform.parent.GetChild(i).GetComponent<ViewUnionMembersMapper>();
                            if (viewUnionMembersMapper != null)
                            {
                                viewUnionMembersMapper.memberSelected.SetActive(false);
                            }
                        }
                        this.memberSelected.SetActive(true);
                    }
                });
                break;
        }
    }
}
