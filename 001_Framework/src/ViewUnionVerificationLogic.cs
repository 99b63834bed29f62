/*
 * Drives a pooled view that sends a typed account for binding under the "wechat_union" key and
 * previews up to four reward entries of row "1003". Bind collects widgets by key into panel fields
 * and fixed four-slot arrays, and StartBegin loads the reward row. StartEnd then chooses which
 * panel shows, wires the submit and switch-back buttons, and fills the reward slots. A result
 * arriving through the notification event switches between the input and verified panels. The
 * static Instance points at the live view while it is awake or spawned and is cleared on despawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Framework;
using System;
using System.Collections.Generic;

public class ViewUnionVerificationLogic:UIViewDataBind {

    /// <summary>
    /// Set in Awake and OnSpawn and reset to null in OnDeSpawn, so Instance can be null while the
    /// view sits in the pool.
    /// </summary>
    private static ViewUnionVerificationLogic instance;

    GameObject not_verifiedPanel;
    GameObject verifiedPanel;

    InputField not_verifiedInputField;
    Text verifiedInputField;

    Button not_verifiedButton;
    Button verifiedButton;

    /// <summary>
    /// The slot arrays are indexed 0 to 3. Bind fills them from keys ending 1 to 4, with or without
    /// the "_oa" suffix, so both layouts write to the same slot.
    /// </summary>
    MyImage[] itemBg = new MyImage[4];
    MyImage[] icons = new MyImage[4];
    GameObject[] faceValue = new GameObject[4];
    Text[] faceValueText = new Text[4];
    Text[] nums = new Text[4];

    Weixinsignreward reward;

    private ViewUnionVerificationLogic()
    {

    }

    public static ViewUnionVerificationLogic Instance{
        get{
            return instance;        
        }
    }


    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Subscribing here and unsubscribing in OnDisable keeps one handler per enabled period, so
        // a disabled or pooled view does not react to results.
        ANotifications.OnVerificationReceivedEvent += ANotifications_OnVerificationReceivedEvent;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ANotifications.OnVerificationReceivedEvent -= ANotifications_OnVerificationReceivedEvent;
    }

    /// <summary>
    /// A result of 0 shows the verified panel with the account text the user typed. Any other value
    /// leaves the input panel showing.
    /// </summary>
    void ANotifications_OnVerificationReceivedEvent(byte resutl)
    {
        if (resutl == 0)
        {
            not_verifiedPanel.SetActive(false);
            verifiedPanel.SetActive(true);
            verifiedInputField.text = not_verifiedInputField.text;
        }
        else
        {
            not_verifiedPanel.SetActive(true);
            verifiedPanel.SetActive(false);
        }
    }

    public override void StartBegin()
    {
        // SetReward does nothing when this lookup gives null.
        reward = ADataAtlasManager.GetDataWithTypeById<Weixinsignreward> ("1003");
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        // Each case only stores a widget reference. Nothing is shown or filled until StartEnd
        // runs.
        switch(dataBind.key){
        case "face_value1":
            case "face_value1_oa":
            faceValueText[0] = dataBind.GetComponent<Text>();
            break;
        case "face_value2":
            case "face_value2_oa":
            faceValueText[1] = dataBind.GetComponent<Text>();
            break;
        case "face_value3":
            case "face_value3_oa":
            faceValueText[2] = dataBind.GetComponent<Text>();
            break;
        case "face_value4":
            case "face_value4_oa":
            faceValueText[3] = dataBind.GetComponent<Text>();
            break;
        case "itembg1":
            case "itembg1_oa":
            itemBg[0] = dataBind.GetComponent<MyImage>();
            break;
        case "itembg2":
            case "itembg2_oa":
            itemBg[1] = dataBind.GetComponent<MyImage>();
            break;
        case "itembg3":
            case "itembg3_oa":
            itemBg[2] = dataBind.GetComponent<MyImage>();
            break;
        case "itembg4":
            case "itembg4_oa":
            itemBg[3] = dataBind.GetComponent<MyImage>();
            break;
        case "itemicon1":
            case "itemicon1_oa":
            icons[0] = dataBind.GetComponent<MyImage>();
            break;
        case "itemicon2":
            case "itemicon2_oa":
            icons[1] = dataBind.GetComponent<MyImage>();
            break;
        case "itemicon3":
            case "itemicon3_oa":
            icons[2] = dataBind.GetComponent<MyImage>();
            break;
        case "itemicon4":
            case "itemicon4_oa":
            icons[3] = dataBind.GetComponent<MyImage>();
            break;
        case "itemnum1":
            case "itemnum1_oa":
            nums[0] = dataBind.GetComponent<Text>();
            break;
        case "itemnum2":
            case "itemnum2_oa":
            nums[1] = dataBind.GetComponent<Text>();
            break;
        case "itemnum3":
            case "itemnum3_oa":
            nums[2] = dataBind.GetComponent<Text>();
            break;
        case "itemnum4":
            case "itemnum4_oa":
            nums[3] = dataBind.GetComponent<Text>();
            break;
        case "not_verified":
            not_verifiedPanel = dataBind.gameObject;
            break;
        case "verified":
            verifiedPanel = dataBind.gameObject;
            break;
        // The verified side holds a read-only Text that shows the account.
        case "inputfield1":
            not_verifiedInputField = dataBind.GetComponent<InputField>();
            break;
        case "inputfield2":
            verifiedInputField = dataBind.GetComponent<Text>();
            break;
        case "type1_button":
            not_verifiedButton = dataBind.GetComponent<Button>();
            break;
        case "type2_button":
            verifiedButton = dataBind.GetComponent<Button>();
            break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        // Each detail button reads the entry at its own index when clicked and hands that entry's
        // id and count to the item info view as a props GameItem. The Count check makes the click
        // do nothing when the list is shorter than the slot number.
        switch(dataBind.key) {
            case "itemDetail1_oa":
            button.onClick.AddListener(() => {
                if(reward.signreward.Count > 0){
                    // Entries are colon-separated as type:id:count. For an entry shaped
                    // "item:A:3", str1[1] is "A" and long.Parse turns "3" into 3.
                    string[] str1 = reward.signreward[0].Split(new char[]{':'});
                    ViewItemMoreInfoLogic.gameItemInfo = new GameItem(0, str1[1], long.Parse(str1[2]), ZaldeVexConst.ItemType.props);
                }
            });
            break;
        case "itemDetail2_oa":
            button.onClick.AddListener(() => {
                if(reward.signreward.Count > 1){
                    string[] str2 = reward.signreward[1].Split(new char[]{':'});
                    ViewItemMoreInfoLogic.gameItemInfo = new GameItem(0, str2[1], long.Parse(str2[2]), ZaldeVexConst.ItemType.props);
                }
            });
            break;
        case "itemDetail3_oa":
            button.onClick.AddListener(() => {
                if(reward.signreward.Count > 2){
                    string[] str3 = reward.signreward[2].Split(new char[]{':'});
                    ViewItemMoreInfoLogic.gameItemInfo = new GameItem(0, str3[1], long.Parse(str3[2]), ZaldeVexConst.ItemType.props);
                }
            });
            break;
        case "itemDetail4_oa":
            button.onClick.AddListener(() => {
                if(reward.signreward.Count > 3){
                    string[] str4 = reward.signreward[3].Split(new char[]{':'});
                    ViewItemMoreInfoLogic.gameItemInfo = new GameItem(0, str4[1], long.Parse(str4[2]), ZaldeVexConst.ItemType.props);
                }
            });
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Relies on the panels, buttons and slots that Bind has gathered. The panel state is set
    /// first, then the buttons, then the reward slots.
    /// </summary>
    public override void StartEnd()
    {
        SetVerificationState();
        SetButton();
        SetReward();
    }

    private void SetReward()
    {
        if (reward == null)
        {
            return;
        }
        // Only the first four entries have widgets; later entries are split but not shown. Each
        // shown slot is activated before SetItems fills it.
        for(int i=0;i<reward.signreward.Count;i++){ 
            string[] str = reward.signreward[i].Split(new char[]{':'});
            if(i < 4){
                itemBg[i].gameObject.SetActive(true);
                SetItems(str[0], str[1], str[2], itemBg[i], icons[i], faceValue[i], faceValueText[i], nums[i]);
            }
        }
    }

    private void SetItems(string type, string id, string count, MyImage iconBg, MyImage icon, GameObject faceV, Text faceValue, Text num)
    {
        // The type is compared in lower case, so "Item" and "ITEM" both take the item branch, and
        // unknown types fall back to an item lookup. A failed lookup returns early and leaves that
        // slot's widgets as they were.
        switch(type.ToLower()) {
            case "item":
                Item item = ADataAtlasManager.GetDataWithTypeById<Item>(id);
                if(item == null){
                    return;
                }
                ZaldeVexTools.SetImageSprite(icon, item.iconId);
                // The background sprite comes from the quality row keyed by the item's level,
                // converted to a string.
                ZaldeVexTools.SetImageSprite(iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
                ZaldeVexTools.SetFaceValue(item, faceValue, faceV);
                num.text = count; 
                break;
            case "equip":
                Equip equip = ADataAtlasManager.GetDataWithTypeById<Equip>(id);
                if(equip == null){
                    return;
                }
                ZaldeVexTools.SetImageSprite(icon, equip.iconId);
                ZaldeVexTools.SetImageSprite(iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(equip.equipQuality.ToString()).bottom);
                faceValue.gameObject.SetActive(false);
                num.text = count;
                break;
            case "resources":
                Resourcestype res = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(id);
                if(res == null){
                    return;
                }
                ZaldeVexTools.SetImageSprite(icon, res.iconId);
                // Resources and armies get no quality background, so the background image is
                // disabled and the face value text is hidden.
                iconBg.enabled = false;
                faceValue.gameObject.SetActive(false);
                num.text = count;
                break;
            case "armys":
                Army army = ADataAtlasManager.GetDataWithTypeById<Army>(id);
                if(army == null){
                    return;
                }
                // Army sprites are looked up by the army's id, not by a separate icon id.
                ZaldeVexTools.SetImageSprite(icon, army.id);
                iconBg.enabled = false;
                faceValue.gameObject.SetActive(false);
                num.text = count;
                break;
            default:
                Item item1 = ADataAtlasManager.GetDataWithTypeById<Item>(id);
                if(item1 == null){
                    return;
                }
                ZaldeVexTools.SetImageSprite(icon, item1.iconId);
                ZaldeVexTools.SetImageSprite(iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(item1.itemLevel.ToString()).bottom);
                ZaldeVexTools.SetFaceValue(item1, faceValue, faceV);
                num.text = count; 
                break;
        }
    }

    private void SetButton()
    {
        // Clearing listeners first keeps repeated StartEnd calls from stacking handlers on the
        // same button.
        not_verifiedButton.onClick.RemoveAllListeners();
        not_verifiedButton.onClick.AddListener(delegate {
            // An empty input shows a tip instead of sending. Any other text is sent as typed, with
            // no trimming.
            if(not_verifiedInputField.text == string.Empty) {
                ACommonDialogUtils.Instance.ShowInternationalTip("officialaccounts_tips4", null);
            } else {
                ViewCertificationLogic.SendMessageBinding("wechat_union", not_verifiedInputField.text);
            }
        });

        verifiedButton.onClick.RemoveAllListeners();
        // This only switches the panels back to the input side locally. No message is sent.
        verifiedButton.onClick.AddListener(delegate {
            not_verifiedPanel.SetActive(true);
            verifiedPanel.SetActive(false);
        });
    }

    private void SetVerificationState()
    {
        Verification ver;
        // A missing entry leaves ver null, which shows the input panel, as does any statetype
        // other than 1.
        ANetModulesDataAtlas.vertifications.TryGetValue("wechat_union", out ver);
        if(ver != null && ver.statetype == 1){
            not_verifiedPanel.SetActive(false);
            verifiedPanel.SetActive(true);
            SoldierHelper.SetName(verifiedInputField, ver.account);
        }else{
            not_verifiedPanel.SetActive(true);
            verifiedPanel.SetActive(false);
        }
    }

    public override void OnSpawn()
    {
        // Re-pointing here as well as in Awake keeps Instance on whichever pooled view is
        // currently live.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
