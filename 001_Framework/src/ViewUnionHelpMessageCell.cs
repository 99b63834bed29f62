/*
 * Shows one union help request in a list cell and lets the player help with it. FillData stores
 * the UnionHelperInfo for its index and triggers the data binds. Bind fills the player name, the
 * description, the helper count text and the slider from that info. BindModule wires the help
 * button, which is shown only for another player's request and sends the request's id through
 * UnionInfo.SendUnionHelperOtherMessage.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

/// <summary>
/// 联盟帮助列表的一格：一条求助，点“帮助”发 UNION_UI_HELP_OTHER
/// </summary>
public class ViewUnionHelpMessageCell : ListViewCell
{
    public UnionHelperInfo unionHelperInfo;

    public override void FillData(object data, int cellIndex)
    {
        this.cellIndex = cellIndex;
        // This is a cast, so data of any other non-null type throws InvalidCastException.
        unionHelperInfo = (UnionHelperInfo)data;
        FillDataBind();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        if (unionHelperInfo == null)
        {
            yield break;
        }
        switch (dataBind.key)
        {
            case "player_name":
                dataBind.GetComponent<Text>().text = unionHelperInfo.name;
                break;
            case "help_desc":
                dataBind.GetComponent<Text>().text = unionHelperInfo.des;
                break;
            case "help_num":
                // For example, 3 helpers out of a maximum of 5 shows "3/5".
                dataBind.GetComponent<Text>().text = string.Format("{0}/{1}", unionHelperInfo.helperSize, unionHelperInfo.helperMaxSize);
                break;
            case "help_slider":
                Slider slider = dataBind.GetComponent<Slider>();
                slider.maxValue = unionHelperInfo.helperMaxSize;
                slider.value = unionHelperInfo.helperSize;
                break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_help":
                // The button is hidden when no info is set and when the request is the user's own,
                // meaning the joyId is the same.
                button.gameObject.SetActive(unionHelperInfo != null && unionHelperInfo.joyId != ANetModulesDataAtlas.userInfo.joyId);
                button.onClick.AddListener(() =>
                {
                    UnionInfo.SendUnionHelperOtherMessage(unionHelperInfo.id);
                });
                break;
        }
    }

    public override string GetID()
    {
        // With no info set, the cell index serves as the id.
        return unionHelperInfo != null ? unionHelperInfo.id.ToString() : cellIndex.ToString();
    }
}
