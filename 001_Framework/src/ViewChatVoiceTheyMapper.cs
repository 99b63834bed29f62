/*
 * Binds a chat cell that shows another player's voice message. It shares the child keys of the
 * own-voice cell, including btn_voice_me and time_voice_me, and differs in binding they_icon and
 * they_icon_btn. A voice click makes this cell the current voice cell, and OpenVoice and StopVoice
 * toggle its play and red-tag objects.
 */
using UnityEngine.UI;
using UnityEngine;
using Framework;
public class ViewChatVoiceTheyMapper : ViewChatNormalMapper {
    protected override bool IsBindOnAwake {
        get { return true; }
    }

    protected override bool IsBindOverrited {
        get { return false; }
    }

    //Bind Button Event
    public override void BindModule(DataBind dataBind, Button button) {
        switch (dataBind.key) {
            // The same key as in the own-voice cell, so both prefabs name their voice button
            // btn_voice_me.
            case "btn_voice_me":
                // Publishes label and this cell as the current voice, sets isRead when chatInfo is
                // present, and hides the unread marker bound in BindOnAwake.
                button.onClick.AddListener(() => {
                    ViewChatLogic.currentVoice = label;
                    ViewChatLogic.currentVoiceCell = this;
                    if(chatInfo != null){
                        chatInfo.isRead = true;;
                    }
                    unread.SetActive(false);
                });
                break;
            case "they_icon_btn":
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
        switch (dataBind.key) {
            case "panel_play":
                play = dataBind.gameObject;
                break;
            case "red_tag":
                stop = dataBind.gameObject;
                break;
            // The duration text is matched by the time_voice_me key here as well.
            case "time_voice_me":
                time = dataBind.GetComponent<Text>();
                break;
            case "unread_tag":
                unread = dataBind.gameObject;
                break;
            case "they_allianceName":
                alliance = dataBind.GetComponent<Text>();
                break;
            case "they_icon":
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

    /// <summary>
    /// Turns on the play panel and turns off the red tag. StopVoice mirrors this, and both rely on
    /// the awake bindings.
    /// </summary>
    public void OpenVoice() {
        play.SetActive(true);
        stop.SetActive(false);
    }

    public void StopVoice() {
        play.SetActive(false);
        stop.SetActive(true);
    }
}
