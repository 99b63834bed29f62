/*
 * Drives the purchase dialog for one alliance-shop good. StartBegin reads the good picked through
 * ViewUnionStoreCell.selectedCell and ANetModulesDataAtlas.selectedIndex, then works out its
 * price, the largest count the player can afford and whether the union level locks it. Bind fills
 * each keyed widget, and StartEnd sets the buy button state. Whether the shop panel of
 * ViewUnionStoreLogic is active decides both the price field used and the balance checked against
 * it. The slider, the +/- buttons and the input field feed one another so that itemCount, the
 * slider value and the text stay equal, and each change recolours the price and regrades the buy
 * button.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewUnionStoreItemLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null while this view is
    /// despawned.
    /// </summary>
    private static ViewUnionStoreItemLogic instance;

    public static ViewUnionStoreItemLogic Instance
    {
        get { return instance; }
    }

    public ViewUnionStoreLogic logicInstance;
    public Text itemTitle;
    public GameObject itemValue;
    public Text itemFaceValue;
    public Text itemInfo;
    public MyImage itemQualityBG;
    public MyImage itemIcon;
    public Slider itemSlider;
    public Button itemReduceButton;
    public Button itemAddButton;
    public Button itemBuyButton;
    public InputField itemInputField;
    public MyImage itemCup;
    public Item item;
    public string itemName;
    public string itemID;
    public List<UnionGoodsInfo> goodsList = new List<UnionGoodsInfo>();
    public bool isLocked = false;
    public int itemPrize;
    public int itemCount;
    public long unionDonation;
    public long personalDonation;
    public int buyMaxCount;

    /// <summary>
    /// Price colour used while the balance covers the cost; red is used otherwise.
    /// </summary>
    private Color normalColor = new Color(1, 0.7254902f, 0.19215687f);

    public override void Awake()
    {
        instance = this;
        // Cached here and read later by Bind and JudgeBuyButton, so the store view must already
        // have run its own Awake.
        logicInstance = ViewUnionStoreLogic.Instance;
        base.Awake();
    }

    public override void StartBegin()
    {
        this.unionDonation = UnionInfo.UserUnion.donation;
        this.personalDonation = UnionInfo.UserUnion.GetUserSelf().score;

        // With the shop panel shown, the player pays with personal score at personPrice; otherwise
        // with union donation at alliancePrice.
        if (ViewUnionStoreLogic.Instance.panelStore.activeInHierarchy) //商店面板激活
        {
            goodsList = UnionInfo.shopGoodsInfoList;
            this.itemPrize = ViewUnionStoreCell.selectedCell.unionGoods[ANetModulesDataAtlas.selectedIndex].personPrice;
            // Counts the whole units affordable, with a floor of 1: a score of 250 at price 100
            // gives 2, and a score of 50 gives 0, which is raised to 1.
            this.buyMaxCount = Mathf.Max((int)(this.personalDonation / this.itemPrize), 1);
        }
        else
        {
            goodsList = UnionInfo.shopGoodsInfoList;
            this.itemPrize = ViewUnionStoreCell.selectedCell.unionGoods[ANetModulesDataAtlas.selectedIndex].alliancePrice;
            this.buyMaxCount = Mathf.Max((int)(this.unionDonation / this.itemPrize), 1);
        }

        this.itemName = ViewUnionStoreCell.selectedCell.unionGoods[ANetModulesDataAtlas.selectedIndex].name;
        this.itemID = ViewUnionStoreCell.selectedCell.unionGoods[ANetModulesDataAtlas.selectedIndex].id;

        this.item = ADataAtlasManager.GetDataWithTypeById<Item>(itemID);
        this.itemCount = 1;

        Allianceshop allianceshop = ADataAtlasManager.GetDataWithTypeById<Allianceshop>(itemID);
        int limitLevel = allianceshop.allianceLv;
        // The good is locked when its required alliance level is above the union's level; Bind
        // then disables the slider, the buttons and the input.
        this.isLocked = limitLevel > UnionInfo.UserUnion.level;
    }

    //将数据与UI绑定
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                this.itemTitle = dataBind.GetComponent<Text>();
                this.itemTitle.text = ViewUnionStoreCell.selectedCell.unionGoods[ANetModulesDataAtlas.selectedIndex].name;
                break;
            case "cell_valuable2": //数字标志
                this.itemValue = dataBind.gameObject;
                // The number badge is shown only for items with a non-zero numberSign; face_value2
                // fills its text under the same test.
                if (this.item.numberSign == 0)
                {
                    this.itemValue.SetActive(false);
                }
                else
                {
                    this.itemValue.SetActive(true);
                }
                break;
            case "face_value2":
                this.itemFaceValue = dataBind.GetComponent<Text>();
                if (this.item.numberSign != 0)
                {
                    ZaldeVexTools.SetFaceValue(item, this.itemFaceValue);
                }
                break;
            case "item_info":
                this.itemInfo = dataBind.GetComponent<Text>();
                Stringcontent content = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(this.item.itemDescription);
                this.itemInfo.text = content.content;
                break;
            case "item_bg": //质量背景
                this.itemQualityBG = dataBind.GetComponent<MyImage>();
                // The quality background takes two lookups: the item level as an id into
                // Itemquality, whose bottom field is then the Iconlist id.
                Itemquality itemBGData = ADataAtlasManager.GetDataWithTypeById<Itemquality>(this.item.itemLevel.ToString());
                Iconlist iconData1 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemBGData.bottom); //获取iconList数据

                this.itemQualityBG.sprite = AResource.LoadSpriteFromPrefab(iconData1.foldername, iconData1.uID);
                break;
            case "item_icon": //物品图标
                this.itemIcon = dataBind.GetComponent<MyImage>();
                Iconlist iconData2 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(this.item.iconId); //获取iconList数据
                // A missing icon entry clears the sprite instead of loading one.
                if (iconData2 == null)
                    this.itemIcon.sprite = null;
                else
                    this.itemIcon.sprite = AResource.LoadSpriteFromPrefab(iconData2.foldername, iconData2.uID);
                break;
            case "prize_num": //价格
                Text prizeText = dataBind.GetComponent<Text>();
                // Shows the total cost for the current count, in red when it exceeds the active
                // panel's balance: 3 units at price 100 against a score of 250 shows 300 in red.
                prizeText.text = (itemCount * itemPrize).ToString();
                if (logicInstance.panelStore.activeInHierarchy)
                {
                    if (this.personalDonation < this.itemCount * this.itemPrize)
                    {
                        prizeText.color = Color.red;
                    }
                    else
                    {
                        prizeText.color = normalColor;
                    }
                }
                else
                {
                    if (this.unionDonation < this.itemCount * this.itemPrize)
                    {
                        prizeText.color = Color.red;
                    }
                    else
                    {
                        prizeText.color = normalColor;
                    }
                }

                break;
            case "select_slider": //滑动条
                this.itemSlider = dataBind.GetComponent<Slider>();
                // A locked good leaves the slider disabled and skips the range and listener setup.
                this.itemSlider.interactable = !this.isLocked;
                if (this.isLocked)
                {
                    itemSlider.interactable = false;
                    break;
                }
                this.itemSlider.wholeNumbers = true;
                if (ViewUnionStoreLogic.Instance.panelStore.activeInHierarchy)
                {
                    //联盟商店
                    this.itemSlider.maxValue = Mathf.Min(this.buyMaxCount, ViewUnionStoreCell.selectedCell.unionGoods[ANetModulesDataAtlas.selectedIndex].count);
                }
                else
                {
                    //个人物资-联盟物资
                    this.itemSlider.maxValue = Mathf.Min(this.buyMaxCount, ViewUnionStoreCell.selectedCell.unionGoods[ANetModulesDataAtlas.selectedIndex].count);
                }
                this.itemSlider.minValue = 1;

                // Listeners are cleared first so rebinding does not stack them. The slider writes
                // its value into the input field, whose change listener then updates itemCount,
                // the buy button and the price.
                this.itemSlider.onValueChanged.RemoveAllListeners();
                this.itemSlider.onValueChanged.AddListener((float value) =>
                {
                    this.itemInputField.text = ((int)value).ToString();
                });

                // Starts at one unit, matching the itemCount set in StartBegin.
                this.itemSlider.value = 1;
                this.itemInputField.text = "1";
                break;
            case "btn_reduce": //减按钮
                this.itemReduceButton = dataBind.GetComponent<Button>();
                this.itemReduceButton.interactable = !this.isLocked;
                if (this.isLocked)
                {
                    itemReduceButton.interactable = false;
                    break;
                }
                this.itemReduceButton.onClick.RemoveAllListeners();
                this.itemReduceButton.onClick.AddListener(() =>
                {
                    OnClickReduceItem();
                });
                break;
            case "btn_add": //加按钮
                this.itemAddButton = dataBind.GetComponent<Button>();
                this.itemAddButton.interactable = !this.isLocked;
                if (this.isLocked)
                {
                    itemAddButton.interactable = false;
                    break;
                }
                this.itemAddButton.onClick.RemoveAllListeners();
                this.itemAddButton.onClick.AddListener(() =>
                {
                    OnClickAddItem();
                });
                break;
            case "num_input": //购买数量输入区域
                this.itemInputField = dataBind.GetComponent<InputField>();
                this.itemInputField.interactable = !this.isLocked;
                if (this.isLocked)
                {
                    itemInputField.interactable = false;
                    break;
                }
                this.itemInputField.onValueChanged.RemoveAllListeners();
                // Integer validation plus OnValidateInput reject keystrokes outside the slider
                // range; removing the handler before adding it keeps exactly one registration.
                this.itemInputField.characterValidation = InputField.CharacterValidation.Integer;
                this.itemInputField.onValidateInput -= this.OnValidateInput;
                this.itemInputField.onValidateInput += this.OnValidateInput;
                // On each edit, the parsed text becomes both itemCount and the slider value; text
                // that does not parse gives 0, which greys the buy button.
                this.itemInputField.onValueChanged.AddListener((string value) =>
                {
                    int count = 0;
                    int.TryParse(value, out count);
                    this.itemSlider.value = this.itemCount = count;
                    JudgeBuyButton();
                    RefreshDataBind("prize_num");
                });
                this.itemInputField.onEndEdit.RemoveAllListeners();
                // When editing ends, the count is clamped into the slider range and written back,
                // so empty text becomes the minimum of 1, and 9 with a maximum of 5 becomes 5.
                this.itemInputField.onEndEdit.AddListener((string value) =>
                {
                    int count = 0;
                    int.TryParse(value, out count);
                    if (count >= (int)this.itemSlider.maxValue)
                    {
                        count = (int)this.itemSlider.maxValue;
                    }
                    else if (count <= (int)this.itemSlider.minValue)
                    {
                        count = (int)this.itemSlider.minValue;
                    }
                    this.itemSlider.value = this.itemCount = count;
                    JudgeBuyButton();
                    RefreshDataBind("prize_num");
                    this.itemInputField.text = count.ToString();
                });
                break;
            case "prize_icon":
                this.itemCup = dataBind.GetComponent<MyImage>();
                string iconID = "";
                // The currency icon follows the same panel test as the price.
                if (this.logicInstance.panelStore.activeInHierarchy)
                {
                    iconID = "allianceContribution";
                }
                else
                {
                    iconID = "allianceIntegration";
                }
                Iconlist iconData3 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconID);
                this.itemCup.sprite = AResource.LoadSpriteFromPrefab(iconData3.foldername, iconData3.uID);
                break;
        }
        yield return 0f;
    }

    //绑定模块用
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_buy": //购买按钮
                this.itemBuyButton = button;
                // Clicking buy only shows the SpinnerSun dialog here; ViewUnionStoreLogic hides it
                // again in its purchase-success handlers.
                this.itemBuyButton.onClick.AddListener(() =>
                {
                    AUIManager.SetDialogActive("SpinnerSun", true);
                });
                break;
        }
    }

    public override void StartEnd()
    {
        JudgeBuyButton();
    }

    /// <summary>
    /// Greys the buy button when the count is zero or the cost exceeds the active panel's balance,
    /// and makes it normal otherwise; it runs at StartEnd and after each count change.
    /// </summary>
    public void JudgeBuyButton()
    {
        //购买数量为0 灰
        if (itemCount == 0)
        {
            ZaldeVexTools.MakeButtonGrey(this.itemBuyButton);
        }
        else if (logicInstance.panelStore.activeInHierarchy)
        {
            if (this.personalDonation >= this.itemCount * this.itemPrize)
            {
                ZaldeVexTools.MakeButtonNormal(this.itemBuyButton);
            }
            else
            {
                ZaldeVexTools.MakeButtonGrey(this.itemBuyButton);
            }
        }
        else
        {
            if (this.unionDonation >= this.itemCount * this.itemPrize)
            {
                ZaldeVexTools.MakeButtonNormal(this.itemBuyButton);
            }
            else
            {
                ZaldeVexTools.MakeButtonGrey(this.itemBuyButton);
            }
        }
    }

    //减
    void OnClickReduceItem()
    {
        // Steps the slider rather than itemCount, so the slider listener carries the change
        // through to the input field and the count; it stops at 1.
        if (this.itemSlider.value > 1)
        {
            this.itemSlider.value -= 1;
        }
    }

    //加
    void OnClickAddItem()
    {
        // Stops at the slider maximum; the slider listener propagates the new value the same way.
        if (this.itemSlider.value < itemSlider.maxValue)
        {
            this.itemSlider.value += 1;
        }
    }

    /// <summary>
    /// Tests the text as it would read with the new character appended, and returns '\0' to drop
    /// that character when it does not parse or falls outside the slider range. With a maximum of
    /// 5, typing 2 after 1 forms 12 and is dropped; a leading 0 is dropped as below the minimum of
    /// 1.
    /// </summary>
    public char OnValidateInput(string text, int charIndex, char addedChar)
    {
        int max = (int)this.itemSlider.maxValue;
        int min = (int)this.itemSlider.minValue;
        int value = 0;

        if (!int.TryParse(text + addedChar, out value))
        {
            return '\0';
        }
        else if (value > max)
        {
            value = max;
            return '\0';
        }
        else if (value < min)
        {
            value = min;
            return '\0';
        }
        return addedChar;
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
