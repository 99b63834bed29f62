using UnityEngine;
using Framework;
using UnityEngine.UI;

/// <summary>
/// Binds a chat cell that shows a red packet sent by the local player. The sender fields come from
/// keyed children on awake. The packet button stores only the clicked message, with no position.
/// The avatar button stores the speaker id.
/// </summary>
public class ViewRedPacketMeMapper : ViewChatNormalMapper {

    protected override bool IsBindOnAwake {
        get { return true; }
    }

    protected override bool IsBindOverrited {
        get { return false; }
    }

    //Bind Button Event
    public override void BindModule(DataBind dataBind, Button button) {
        switch (dataBind.key) {
            case "btn_redpacket":
                button.onClick.AddListener(() => {
                    // Unlike the text bubbles, this click leaves ViewChatLogic.clickPosition as it
                    // was.
                    ViewChatLogic.clickChatInfo = chatInfo;
                });
                break;
            case "me_icon_btn":
                iconBtn = dataBind;
                // Reads the MyImage component of the button's object, where the text cells use
                // dataBind.MyImage.
                vipImage = dataBind.GetComponent<MyImage>();
                button.onClick.AddListener(() => {
                    ANetModulesDataAtlas.selectedJoyID = chatInfo.speakerId;
                });
                break;
        }
    }

    //Bind LisenView Cell's Child UI
    public override void BindOnAwake(DataBind dataBind) {
        // Uses the same text keys and my_icon as the own text-message cell.
        switch (dataBind.key) {
            case "they_allianceName":
                alliance = dataBind.GetComponent<Text>();
                break;
            case "my_icon":
                icon = dataBind.GetComponent<MyImage>();
                break;
            case "they_name":
                player_name = dataBind.GetComponent<Text>();
                break;
            case "they_vip":
                vipLv = dataBind.GetComponent<Text>();
                break;
        }
    }
}
