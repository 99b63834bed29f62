/*
 * Drives a binding panel that shows the verification state of a phone account and up to four
 * reward slots. StartBegin loads the reward record and the "phone" Verification from shared data.
 * The framework's Bind calls then store the widgets by key, and StartEnd picks which panel to show
 * and fills the slots through SetItems; RefreshView replays the same order. A static instance is
 * set on spawn and start and cleared on despawn, so the static RefreshTime timer callback can
 * reach the live view. Verification records come in through ReadFromNet, which also registers
 * their countdown timer, and the send methods write bind and code requests to the game socket.
 */
#region

using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class ViewCertificationLogic : UIViewDataBind {
    /// <summary>
    /// Live view used by the static RefreshTime callback; it is null while no view is spawned, and
    /// RefreshTime does nothing then.
    /// </summary>
    public static ViewCertificationLogic instance;

    public GameObject phoneTag;
    public GameObject weixinTag;
    public InputField phoneNumInput;
    public InputField phoneVertificationNumInput;
    public Button sendBtn;

    public Text timeText;
    public Text phoneNumber;

    /// <summary>
    /// The five slot arrays are indexed together: index i of itemBg, icons, faceValue,
    /// faceValueText and nums holds the widgets of reward slot i, which Bind fills from the keys
    /// ending in i+1.
    /// </summary>
    public MyImage[] itemBg = new MyImage[4];
    public MyImage[] icons = new MyImage[4];
    public GameObject[] faceValue = new GameObject[4];
    public Text[] faceValueText = new Text[4];
    public Text[] nums = new Text[4];
    public GameObject type1;
    public GameObject type2;

    /// <summary>
    /// Null when the shared vertifications dictionary has no "phone" entry; StartEnd and
    /// RefreshTime treat null like the unbound state.
    /// </summary>
    private Verification phoneVerification;
    /// <summary>
    /// Reward record whose signreward entries are strings of the form type:id:count, which
    /// BindModule and StartEnd split on ':'.
    /// </summary>
    private Weixinsignreward reward;
    /// <summary>
    /// Attaches click handlers to the four detail buttons. Each handler reads reward at click time,
    /// so after RefreshView it sees the reloaded record.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button) {
        switch (dataBind.key) {
            case "itemDetail1":

                // The handler acts only when the entry exists, so with two rewards itemDetail3 and
                // itemDetail4 do nothing. An entry "equip:E1:2" gives id "E1" and count 2; the
                // count part must parse as a long or long.Parse throws.
                button.onClick.AddListener(() => {
                    if (reward.signreward.Count > 0) {
                        string[] urlAndName = reward.signreward[0].Split(':');

                        ViewItemMoreInfoLogic.gameItemInfo = new GameItem(0, urlAndName[1], long.Parse(urlAndName[2]), ZaldeVexConst.ItemType.props);
                    }
                });
                break;
            case "itemDetail2":
                button.onClick.AddListener(() => {
                    if (reward.signreward.Count > 1) {
                        string[] urlAndName = reward.signreward[1].Split(':');

                        ViewItemMoreInfoLogic.gameItemInfo = new GameItem(0, urlAndName[1], long.Parse(urlAndName[2]), ZaldeVexConst.ItemType.props);
                    }
                });
                break;
            case "itemDetail3":
                button.onClick.AddListener(() => {
                    if (reward.signreward.Count > 2) {
                        string[] urlAndName = reward.signreward[2].Split(':');

                        ViewItemMoreInfoLogic.gameItemInfo = new GameItem(0, urlAndName[1], long.Parse(urlAndName[2]), ZaldeVexConst.ItemType.props);
                    }
                });
                break;
            case "itemDetail4":
                button.onClick.AddListener(() => {
                    if (reward.signreward.Count > 3) {
                        string[] urlAndName = reward.signreward[3].Split(':');

                        ViewItemMoreInfoLogic.gameItemInfo = new GameItem(0, urlAndName[1], long.Parse(urlAndName[2]), ZaldeVexConst.ItemType.props);
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Stores each bound widget under its key. StartEnd relies on these fields, so they must be set
    /// by Bind for every key before it runs.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind) {
        switch (dataBind.key) {
            case "type1":
                type1 = dataBind.gameObject;
                break;
            case "type2":
                type2 = dataBind.gameObject;
                break;
            case "certification_mobilephone_InputField1":
                phoneNumInput = dataBind.GetComponent<InputField>();
                break;
            case "certification_mobilephone_InputField2":
                phoneVertificationNumInput = dataBind.GetComponent<InputField>();
                break;
            case "mobilephone_type2_input box1_text":
                phoneNumber = dataBind.GetComponent<Text>();
                break;
            case "face_value1":
                faceValueText[0] = dataBind.GetComponent<Text>();
                break;
            case "face_value2":
                faceValueText[1] = dataBind.GetComponent<Text>();
                break;
            case "face_value3":
                faceValueText[2] = dataBind.GetComponent<Text>();
                break;
            case "face_value4":
                faceValueText[3] = dataBind.GetComponent<Text>();
                break;
            case "itembg1":
                itemBg[0] = dataBind.GetComponent<MyImage>();
                break;
            case "itembg2":
                itemBg[1] = dataBind.GetComponent<MyImage>();
                break;
            case "itembg3":
                itemBg[2] = dataBind.GetComponent<MyImage>();
                break;
            case "itembg4":
                itemBg[3] = dataBind.GetComponent<MyImage>();
                break;
            case "itemicon1":
                icons[0] = dataBind.GetComponent<MyImage>();
                break;
            case "itemicon2":
                icons[1] = dataBind.GetComponent<MyImage>();
                break;
            case "itemicon3":
                icons[2] = dataBind.GetComponent<MyImage>();
                break;
            case "itemicon4":
                icons[3] = dataBind.GetComponent<MyImage>();
                break;
            case "itemnum1":
                nums[0] = dataBind.GetComponent<Text>();
                break;
            case "itemnum2":
                nums[1] = dataBind.GetComponent<Text>();
                break;
            case "itemnum3":
                nums[2] = dataBind.GetComponent<Text>();
                break;
            case "itemnum4":
                nums[3] = dataBind.GetComponent<Text>();
                break;
            case "More_certification_Toggle_1_numbg":
                phoneTag = dataBind.gameObject;
                break;
            case "More_certification_Toggle_2_numbg":
                weixinTag = dataBind.gameObject;
                break;
            case "cell_valuable1":
                faceValue[0] = dataBind.gameObject;
                break;
            case "cell_valuable2":
                faceValue[1] = dataBind.gameObject;
                break;
            case "cell_valuable3":
                faceValue[2] = dataBind.gameObject;
                break;
            case "cell_valuable4":
                faceValue[3] = dataBind.gameObject;
                break;
            // Keys the view binds but this class keeps no reference to.
            case "itemicon1_oa":
            case "itemicon2_oa":
            case "itemicon3_oa":
            case "itemicon4_oa":
            case "itembg1_oa":
            case "itembg2_oa":
            case "itembg3_oa":
            case "itembg4_oa":
            case "cell_valuable1_oa":
            case "cell_valuable2_oa":
            case "cell_valuable3_oa":
            case "cell_valuable4_oa":
            case "face_value1_oa":
            case "face_value2_oa":
            case "face_value3_oa":
            case "face_value4_oa":
            case "itemnum1_oa":
            case "itemnum2_oa":
            case "itemnum3_oa":
            case "itemnum4_oa":
            case "Toggle_1":
            case "Toggle_2":
            case "type1_button":
            case "type2_button":
            case "button1":
            case "button2":
            case "officialaccounts_type2_input box_text":
            case "officialaccounts_type3_input box_text":
            case "More_certification_Toggle_2_num":
            case "More_certification_Toggle_1_num":
            case "certification_oa_InputField1_Placeholder":
                break;
        }

        yield break;
    }

    /// <summary>
    /// Reloads state, so calling it again (as RefreshView does) picks up changed data.
    /// </summary>
    public override void StartBegin() {
        instance = this;
        reward = ADataAtlasManager.GetDataWithTypeById<Weixinsignreward>("1000");
        // TryGetValue leaves phoneVerification null when there is no "phone" entry.
        ANetModulesDataAtlas.vertifications.TryGetValue("phone", out phoneVerification);
    }

    /// <summary>
    /// Runs after Bind, so type1, type2, phoneNumInput and the slot arrays are already filled. It
    /// picks the panel from statetype and then fills the reward slots.
    /// </summary>
    public override void StartEnd() {
        // Both lookups need the "button1" and "mobilephone_Type1_button1_Text" binds to exist;
        // RefreshTime later writes to these widgets.
        sendBtn = GetDataBind("button1").GetComponent<Button>();
        timeText = GetDataBind("mobilephone_Type1_button1_Text").GetComponent<Text>();
        // If statetype is 0 or there is no record, the input panel is shown and the button label
        // is restored from its string ID, which replaces any countdown text RefreshTime wrote.
        // With 1, the input panel is shown with the account prefilled. With 2, the bound panel
        // shows the account. Any other value changes neither panel.
        if (phoneVerification == null || phoneVerification.statetype == 0) {
            instance.timeText.text = ZaldeVexTools.GetStringContentFormat(instance.GetDataBind("mobilephone_Type1_button1_Text").stringID);
            type1.SetActive(true);
            type2.SetActive(false);
        }
        else if (phoneVerification != null && phoneVerification.statetype == 1) {
            phoneNumInput.text = phoneVerification.account;
            type1.SetActive(true);
            type2.SetActive(false);
        }
        else if (phoneVerification != null && phoneVerification.statetype == 2) {
            type2.SetActive(true);
            type1.SetActive(false);
            phoneNumber.text = phoneVerification.account + "";
        }

        // Only four slots have widgets, so entries after the fourth are split but skipped. Each
        // entry needs at least three ':' parts, or the indexing throws.
        for (int i = 0; i < reward.signreward.Count; i++) {
            string[] urlAndName = reward.signreward[i].Split(':');
            if (i < 4) {
                itemBg[i].gameObject.SetActive(true);
                SetItems(urlAndName[0], urlAndName[1], urlAndName[2], itemBg[i], icons[i], faceValue[i], faceValueText[i],
                    nums[i]);
            }
        }
    }

    /// <summary>
    /// Fills one slot from a type:id:count reward, matching the type without regard to case;
    /// unknown types are treated as items. Items and equips get a quality background looked up by
    /// level or quality as a string, while resources and armys disable the background; only items
    /// show a face value. If the record is missing, the method returns and leaves the slot's
    /// widgets as they were.
    /// </summary>
    public static void SetItems(string type, string id, string count, MyImage iconBg, MyImage icon,
        GameObject faceV, Text faceValue, Text num) {
        switch (type.ToLower()) {
            case "item":

                var item = ADataAtlasManager.GetDataWithTypeById<Item>(id);
                if (item == null) {
                    return;
                }

                ZaldeVexTools.SetImageSprite(icon, item.iconId);
                ZaldeVexTools.SetImageSprite(iconBg,
                    ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
                ZaldeVexTools.SetFaceValue(item,
                    faceValue, faceV);
                num.text = count;
                break;
            case "equip":
                var equip = ADataAtlasManager.GetDataWithTypeById<Equip>(id);
                if (equip == null) {
                    return;
                }

                ZaldeVexTools.SetImageSprite(icon, equip.iconId);
                ZaldeVexTools.SetImageSprite(iconBg,
                    ADataAtlasManager.GetDataWithTypeById<Itemquality>(equip.equipQuality.ToString()).bottom);
                faceValue.gameObject.SetActive(false);
                num.text = count;
                break;
            case "resources":
                var resources = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(id);
                if (resources == null) {
                    return;
                }

                ZaldeVexTools.SetImageSprite(icon, resources.iconId);
                iconBg.enabled = false;
                faceValue.gameObject.SetActive(false);
                num.text = count;
                break;
            case "armys":
                var army = ADataAtlasManager.GetDataWithTypeById<Army>(id);
                if (army == null) {
                    return;
                }

                // The army's id, not an icon field, is passed as the sprite name.
                ZaldeVexTools.SetImageSprite(icon, army.id);
                iconBg.enabled = false;
                faceValue.gameObject.SetActive(false);
                num.text = count;
                break;
            default:
                item = ADataAtlasManager.GetDataWithTypeById<Item>(id);
                if (item == null) {
                    return;
                }

                ZaldeVexTools.SetImageSprite(icon, item.iconId);
                ZaldeVexTools.SetImageSprite(iconBg,
                    ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
                ZaldeVexTools.SetFaceValue(item,
                    faceValue, faceV);
                num.text = count;
                break;
        }
    }

    /// <summary>
    /// Same order as the first show: reload the data, re-run Bind for each key, then lay out the
    /// panels and slots.
    /// </summary>
    public void RefreshView() {
        StartBegin();
        RefreshDataBind();
        StartEnd();
    }

    /// <summary>
    /// Timer callback. While statetype is 1 it locks the phone input, greys the send button and
    /// shows the seconds left; a leftSeconds of 59.7 is cast down to 59 before formatting.
    /// Otherwise it unlocks both. It returns false in every case.
    /// </summary>
    public static bool RefreshTime(GameTimer timer) {
        if (instance != null) {
            if (instance.phoneVerification != null && instance.phoneVerification.statetype == 1) {
                instance.phoneNumInput.interactable = false;
                ZaldeVexTools.MakeButtonGrey(instance.sendBtn);
                instance.timeText.text = RATime.SecondsAsFormattedString((int) (timer.leftSeconds));
            }
            else {
                instance.phoneNumInput.interactable = true;
                ZaldeVexTools.MakeButtonNormal(instance.sendBtn);
            }
        }

        return false;
    }

    /// <summary>
    /// Sends the typed number as a "phone" binding request; no checks are made here.
    /// </summary>
    public void SendPhoneBinding() {
        SendMessageBinding("phone", phoneNumInput.text);
    }

    public void SendPhoneVertificationCode() {
        SendMessageVertification("phone", phoneNumInput.text, phoneVertificationNumInput.text);
    }

    /// <summary>
    /// Writes the message id, then type and account with WriteString16; the receiver must read them
    /// in this order.
    /// </summary>
    public static void SendMessageBinding(string type, string account) {
        ANetManager.SocketGameSend(delegate(NetStream writer) {
            writer.WriteInt32((int) NetMessageGame.NET_WEBSITE_SIGN_PERWRD);
            writer.WriteString16(type);
            writer.WriteString16(account);
        }, () => { ADebug.Log("TranslateChat has been send"); });
    }

    /// <summary>
    /// Same layout as SendMessageBinding, with a different message id and the verification code
    /// appended as a third string.
    /// </summary>
    public static void SendMessageVertification(string type, string account, string vertificationCode) {
        ANetManager.SocketGameSend(delegate(NetStream writer) {
            writer.WriteInt32((int) NetMessageGame.NET_WEBSITE_WEIXIN_SIGN);
            writer.WriteString16(type);
            writer.WriteString16(account);
            writer.WriteString16(vertificationCode);
        }, () => { ADebug.Log("TranslateChat has been send"); });
    }

    /// <summary>
    /// Sets instance so the static RefreshTime callback can find this view.
    /// </summary>
    public override void OnSpawn() {
        instance = this;
        base.OnSpawn();
    }

    /// <summary>
    /// Clears instance so RefreshTime stops touching this view's widgets once it is despawned.
    /// </summary>
    public override void OnDeSpawn() {
        base.OnDeSpawn();
        instance = null;
    }
}
///绑定server消息
public class Verification {
    /// <summary>
    /// ReadFromNet fills these in stream order: bindType, account, then the one-byte statetype.
    /// </summary>
    public string bindType;
    public string account;
    public byte statetype;
    public int lapseTime;

    /// <summary>
    /// The read order must match the order in which the sender wrote the fields. The trailing timer
    /// record is consumed from the same stream and handed to GameTimerManager under
    /// VerificationTimer instead of being stored on this object.
    /// </summary>
    public void ReadFromNet(NetStream reader) {
        bindType = reader.ReadString16();
        account = reader.ReadString16();
        statetype = reader.ReadByte();
        var timer = new BuildingTimer();
        timer.ReadFromNet(reader);
        GameTimerManager.Add(GameTimerType.VerificationTimer, timer, GameTimerType.VerificationTimer, null);
    }

    /// <summary>
    /// Empties the shared dictionary that StartBegin looks up, so the next StartBegin finds no
    /// "phone" record and the view shows the unbound panel.
    /// </summary>
    public static void Clear() {
        ANetModulesDataAtlas.vertifications.Clear();
    }
}
