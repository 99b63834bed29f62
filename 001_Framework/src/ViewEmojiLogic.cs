/*
 * Drives the emoji panel of the chat view. It binds the emoji toggle, and it hides the red-packet
 * button on channel 3 or when that switch is closed. It keeps a static instance only while
 * spawned. Its static helpers edit the chat input field, which they reach through
 * ViewChatLogic.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using System.Text.RegularExpressions;

public class ViewEmojiLogic : UIViewDataBind {
    public static ViewEmojiLogic instance;
    public Toggle emojiToggle;

    public override IEnumerator<float> Bind(DataBind dataBind) {
        switch (dataBind.key) {
            case "btn_emoji":
                emojiToggle = dataBind.GetComponent<Toggle>();
                break;
            case "btn_food":
                break;
            case "btn_items":
                break;
            case "btn_redPacket":
                break;
            case "emoji_list":
                break;
        }
        yield break;
    }

    public override void StartBegin() {
        instance = this;
    }

    public override void StartEnd() {
        // Both checks only hide the red-packet button, so either one alone is enough to hide it.
        emojiToggle.isOn = true;
        if (AChatManager.channel == 3) {
            GetDataBind("btn_redPacket").gameObject.SetActive(false);
        }
        if (!GameSwitch.IsBtnOpen("redPacket")) {
            GetDataBind("btn_redPacket").gameObject.SetActive(false);
        }
    }

    public static void AddEmojiToChat() {
        InputField inputChat = ViewChatLogic.instance.GetDataBind("input_chat").GetComponent<InputField>();

        // Appends the id of the statically selected emoji as plain text. Invoking onEndEdit makes
        // the input's listeners react as if typing had ended.
        inputChat.text += ViewEmojiCellMapper.selectId.id;
        inputChat.onEndEdit.Invoke(inputChat.text);

    }
    public static void DelEmoji() {
        InputField inputChat = ViewChatLogic.instance.GetDataBind("input_chat").GetComponent<InputField>();
        string temp = inputChat.text;
        inputChat.text = DelEmojiFromString(temp);
		inputChat.onEndEdit.Invoke(inputChat.text);
    }

    /// <summary>
    /// Collects the regex matches that are keys in the sprite dictionary. If the last such match
    /// also ends the string, that whole token is cut. Otherwise, or with no matches, one character
    /// is cut. Example: "hi" + token returns "hi", while token + "hi" returns token + "h". An empty
    /// string comes back unchanged.
    /// </summary>
    public static string DelEmojiFromString(string temp) {
        MatchCollection matchs = ParternRegex.Matches(temp);
        List<Match> captures = new List<Match>();
        foreach (Match match in matchs) {
            if (RichTextManager.Instance.SpriteDict.ContainsKey(match.Value)) {
                captures.Add(match);
            }
        }

        if (captures.Count > 0) {
            Match lastCapture = captures[captures.Count - 1];
            string lastRevalue = lastCapture.Value;
            // Compares the string's tail with the text of the last match, so any trailing copy of
            // that token counts as ending the string.
            if (temp.Substring(temp.Length - lastRevalue.Length, lastRevalue.Length) == lastRevalue) {
                temp = temp.Substring(0, temp.Length - lastRevalue.Length);
            } else {
                if (temp.Length > 0) {
                    temp = temp.Substring(0, temp.Length - 1);
                }
            }
        } else {
            if (temp.Length > 0) {
                temp = temp.Substring(0, temp.Length - 1);
            }
        }
        return temp;
    }

    /// <summary>
    /// Sets instance before the base spawn logic runs; OnDeSpawn clears it only after the base
    /// despawn logic.
    /// </summary>
    public override void OnSpawn() {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn() {
        base.OnDeSpawn();
        instance = null;
    }
}
