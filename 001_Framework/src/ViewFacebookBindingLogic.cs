/*
 * Shows a Facebook account binding dialog that lists up to four rewards and a button leading to
 * account management. Bind collects the text and image components of each reward slot into
 * four-element arrays by key. StartBegin loads one reward record by a fixed id, and StartEnd wires
 * the button and then fills the slots from that record. Each reward entry is split into type, id
 * and count, and SetItems looks the id up in the matching data table to set the icon, quality
 * background, face value, count and localized name. A static Instance points at the live view
 * between spawn and despawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using UnityEngine.EventSystems;
using System;

public class ViewFacebookBindingLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null while no view is
    /// spawned.
    /// </summary>
    private static ViewFacebookBindingLogic instance;


    private ViewFacebookBindingLogic()
    {
    }

    public static ViewFacebookBindingLogic Instance
    {
        get
        {
            return instance;
        }
    }
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    private Button loginButton;
    /// <summary>
    /// Slot arrays are indexed 0 to 3, and reward entry i is drawn with element i of each array.
    /// </summary>
    private Text[] itemNames = new Text[4];
    private MyImage[] itemBg = new MyImage[4];
    private MyImage[] icons = new MyImage[4];
    private GameObject[] faceValue = new GameObject[4];
    private Text[] faceValueText = new Text[4];
    private Text[] nums = new Text[4];
    private Weixinsignreward reward;

    public override void StartBegin()
    {
        reward = ADataAtlasManager.GetDataWithTypeById<Weixinsignreward>("9999");
    }

    /// <summary>
    /// Records the component for each slot key. A key with the "_oa" suffix fills the same slot as
    /// the plain key, the name keys have no such variant, and unknown keys are ignored. It yields
    /// nothing, so the binding completes at once.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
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

            case "name1":
                itemNames[0] = dataBind.GetComponent<Text>();
                break;

            case "name2":
                itemNames[1] = dataBind.GetComponent<Text>();
                break;
            case "name3":
                itemNames[2] = dataBind.GetComponent<Text>();
                break;
            case "name4":
                itemNames[3] = dataBind.GetComponent<Text>();
                break;
            default:
                break;
        }

        yield break;

    }

    public override void StartEnd()
    {
        // The button is found by child name rather than by a bound key, so a child named "Button"
        // must exist under this view's transform.
        loginButton = transform.FindChild("Button").GetComponent<Button>();
        UpdateButton();
        SetReward();
    }

    void SetReward()
    {
        if (reward == null)
        {
            return;
        }

        // Each entry has the form type:id:count and needs at least three colon-separated parts;
        // for example, "item:1001:5" gives type "item", id "1001" and count "5". Only the first
        // four entries are shown and later ones are skipped, and slots beyond the entry count are
        // not activated here.
        for (int i = 0; i < reward.signreward.Count; i++)
        {
            string[] rewards = reward.signreward[i].Split(':');
            if (i < 4)
            {
                // The slot background is activated before the lookup, so it shows even when the id
                // is not found in its table.
                itemBg[i].gameObject.SetActive(true);
                SetItems(rewards[0], rewards[1], rewards[2], itemBg[i], icons[i], faceValue[i], faceValueText[i], nums[i], itemNames[i]);
            }
        }
    } 
    void SetItems(string type, string id, string count, MyImage iconBg, MyImage icon, GameObject faceV, Text faceValue, Text num, Text itemName)
    {
        // The type is compared lowercased, so "Item" and "ITEM" match the item case, and any
        // unrecognized type is handled like an item.
        switch (type.ToLower())
        {
            case "item":
                Item item = ADataAtlasManager.GetDataWithTypeById<Item>(id);
                if (item != null)
                {
                    ZaldeVexTools.SetImageSprite(icon, item.iconId);
                    // The quality background comes from the Itemquality record keyed by the item's
                    // level as a string.
                    ZaldeVexTools.SetImageSprite(iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
                    ZaldeVexTools.SetFaceValue(item, faceValue, faceV);
                    num.text = count;
                    SoldierHelper.SetI18NName(itemName, item.itemName);
                }
                break;
            case "equip":
                Equip equip = ADataAtlasManager.GetDataWithTypeById<Equip>(id);
                if (equip != null)
                {
                    ZaldeVexTools.SetImageSprite(icon, equip.iconId);
                    ZaldeVexTools.SetImageSprite(iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(equip.equipQuality.ToString()).bottom);
                    // Equipment and resources hide the face value text instead of filling it.
                    faceValue.gameObject.SetActive(false);
                    num.text = count;
                    SoldierHelper.SetI18NName(itemName, equip.equipName);
                }
                break;
            case "resources":
                Resourcestype res = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(id);
                if (res != null)
                {
                    ZaldeVexTools.SetImageSprite(icon, res.iconId);
                    // Resources get no quality frame: the background image component is disabled
                    // rather than given a sprite.
                    iconBg.enabled = false;
                    faceValue.gameObject.SetActive(false);
                    num.text = count;
                    SoldierHelper.SetI18NName(itemName, res.name);
                }
                break;
            default:
                Item items = ADataAtlasManager.GetDataWithTypeById<Item>(id);
                if (items != null)
                {
                    ZaldeVexTools.SetImageSprite(icon, items.iconId);
                    ZaldeVexTools.SetImageSprite(iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(items.itemLevel.ToString()).bottom);
                    ZaldeVexTools.SetFaceValue(items, faceValue, faceV);
                    num.text = count;
                    SoldierHelper.SetI18NName(itemName, items.itemName);
                }
                break;
        }

    }

    void UpdateButton()
    {
        // Clearing listeners first keeps repeated calls from stacking click handlers.
        loginButton.onClick.RemoveAllListeners();
        loginButton.onClick.AddListener(()=> {
            // If account management is already open, the click only closes this binding dialog;
            // otherwise it asks the module system to open account management.
            if (AUIManager.openedDialogs.ContainsKey("accountManagementView")) {
                AUIManager.CloseDialog("facebook_binding");    
            } else {
                UIViewDataBind.DoModule("p_openAccountManagementView");
            }
        });
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();

    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
