/*
 * Binds a chat cell that shows the local player's own text message. On awake, keyed child
 * DataBinds fill the inherited text and icon fields. Two buttons write into static state: the
 * bubble stores the clicked message and its world position, and the avatar stores the speaker id.
 */
using UnityEngine.UI;
using UnityEngine;
using Framework;
public class ViewChatNormalMeMapper : ViewChatNormalMapper {
    protected override bool IsBindOnAwake {
        get { return true; }
    }

    protected override bool IsBindOverrited {
        get { return false; }
    }

    //Bind Button Event
    public override void BindModule(DataBind dataBind, Button button) {
        // Keys that are not listed are ignored, so a prefab child with any other key leaves its
        // field unset.
        switch (dataBind.key) {
            case "my_chatBg":
                chatBg = dataBind;
                // The lambda reads chatInfo when the click happens, not when it is bound, so a
                // reused cell reports the message it currently shows.
                button.onClick.AddListener(() => {
                    ViewChatLogic.clickChatInfo = chatInfo;
                    ViewChatLogic.clickPosition = button.transform.position;
                });
                break;
            case "me_icon_btn":
                iconBtn = dataBind;
                vipImage = dataBind.MyImage;
                button.onClick.AddListener(() => {
                    ANetModulesDataAtlas.selectedJoyID = chatInfo.speakerId;
                });
                break;
        }
    }

    //Bind LisenView Cell's Child UI
    public override void BindOnAwake(DataBind dataBind) {
        // The text children are matched by the same they_ keys as the other side's cell; only the
        // icon uses a my_ key.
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
