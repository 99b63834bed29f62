/*
 * Five UI view controllers built on UIViewDataBind, each reacting to DataBind entries by their key
 * string: a purchase dialog whose slider, plus/minus buttons and input field keep one quantity in
 * step and show its gold cost, a read-only item detail dialog, a fragment-use dialog that sends a
 * use request for the chosen count, a lack-of-resources dialog that only caches its widgets, and a
 * tips view. Input arrives through public fields set before StartBegin or Bind runs
 * (selectedShopItem, fixedItemId, fragmentData), and the chosen quantity is left in buyCount or
 * resolveNum. Static instance fields point at the currently spawned view and are cleared on
 * despawn. In the buy view, a gold-change notification rebuilds the dialog through RefreshDialog,
 * which reruns StartBegin and every binding.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Framework;

/// <summary>
/// ViewGeneraBuyLogic
/// 购买将领逻辑
/// </summary>
public class ViewGeneraBuyLogic : UIViewDataBind
{
    /// <summary>
    /// Set in StartBegin and OnSpawn and cleared in OnDeSpawn; RefreshDialog and the training_num
    /// binding reach the live view through it.
    /// </summary>
    public static ViewGeneraBuyLogic instance;
    public static string buyItemID;
    /// <summary>
    /// The chosen quantity, written by the slider listener and the end-edit handler and reset to 1
    /// each time training_num is bound.
    /// </summary>
    public static int buyCount;
    /// <summary>
    /// Must be assigned before StartBegin, which reads its itemid, goodsStatus and prices.
    /// </summary>
    public static Shop selectedShopItem;
    /// <summary>
    /// Upper bound shared by the slider range and the end-edit clamp; StartBegin never leaves it
    /// below 1.
    /// </summary>
    private int maxBuyCount;

    //fixed的道具对应item表中的道具信息
    private Item fixedItemInfo;


    //item对应的单价
    private int prePrice;


    /// <summary>
    /// Cached once; the plus/minus lambdas and both training_num listeners all act on this one
    /// slider.
    /// </summary>
    private Slider selectSlider;

    /// <summary>
    /// Resolves the item row, the unit price and the maximum count, then subscribes to gold
    /// changes; RefreshDialog calls it again after Destroy, so all of these are recomputed against
    /// the current money.
    /// </summary>
    public override void StartBegin()
    {

        instance = this;
        fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(selectedShopItem.itemid);
        // Only status 2 takes the sale price; any other status falls back to the normal price.
        if (selectedShopItem.goodsStatus == 2)
        {//如果是促销道具
            prePrice = selectedShopItem.saleSprice;

        }
        else
        {

            prePrice = selectedShopItem.normalPrice;
        }
        //可购买数量（除以0）
        maxBuyCount = prePrice > 0 ? ANetModulesDataAtlas.userInfo.money / prePrice : 0;

        // Worked example: money 250 and price 100 give 2; money 50 gives 0, which becomes 1, so
        // the slider range 1..1 stays valid and the cost simply shows in the over-budget colour. A
        // price of 0 also ends up at 1.
        maxBuyCount = maxBuyCount == 0 ? 1 : maxBuyCount;

        // Paired with the removal in Destroy; because RefreshDialog runs Destroy before
        // StartBegin, a rebuild does not add a second subscription.
        ANotifications.onGoldChange += RefreshDialog;


        // On a refresh the slider is already cached, so the lookup happens only on the first
        // StartBegin.
        if (selectSlider == null)
        {

            //注意slider只能存在一个，否则获取到的不是想要的。
            selectSlider = GetDataBind("select_slider").GetComponent<Slider>();
        }
    }

    /// <summary>
    /// Display cases wait one frame with yield return 0 before reading fixedItemInfo; the button
    /// cases register their listeners without waiting.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {

        switch (dataBind.key)
        {
            case "btn_add_num":
                // Unity's Slider clamps value to its min/max, so pressing plus at maxBuyCount
                // leaves the value unchanged and no change event fires.
                dataBind.GetComponent<Button>().AddSingleListener(() =>
                {
                    selectSlider.value = selectSlider.value + 1;
                });
                break;

            case "btn_reduce_num":
                dataBind.GetComponent<Button>().AddSingleListener(() =>
                {
                    selectSlider.value = selectSlider.value - 1;
                });
                break;

            // Nothing is set up here; the training_num case fetches this entry's Text and writes
            // the cost into it.
            case "buy_cost":
                break;

            case "cell_bg":
                {
                    yield return 0;
                    if (fixedItemInfo != null)
                    {

                        // Two lookups: the item level selects an Itemquality row, whose bottom
                        // field is the Iconlist id used for the cell background.
                        Iconlist tempCellIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Itemquality>(fixedItemInfo.itemLevel.ToString()).bottom);

                        dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(tempCellIcon.foldername, tempCellIcon.uID);


                    }
                    break;
                }

            case "cell_icon":
                {
                    yield return 0;
                    if (fixedItemInfo != null)
                    {

                        Iconlist tempCellIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(fixedItemInfo.iconId);


                        dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(tempCellIcon.foldername, tempCellIcon.uID);
                    }
                    break;
                }

            case "cell_valuable":
                {
                    yield return 0;
                    if (fixedItemInfo != null)
                    {

                        // A numberSign of 1 shows the marker; any other value hides it.
                        if (fixedItemInfo.numberSign == 1)
                        {

                            dataBind.gameObject.SetActive(true);
                        }
                        else
                        {

                            dataBind.gameObject.SetActive(false);

                        }

                    }
                    break;
                }

            case "face_value":
                {
                    yield return 0;

                    if (fixedItemInfo != null)
                    {

                        ZaldeVexTools.SetFaceValue(fixedItemInfo, dataBind.Text);
                    }

                    break;
                }

            case "item_function":
                {

                    yield return 0;

                    if (fixedItemInfo != null)
                    {

                        dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(fixedItemInfo.itemDescription);
                    }

                    break;
                }

            case "item_title":
                {
                    yield return 0;

                    if (fixedItemInfo != null)
                    {

                        dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(fixedItemInfo.itemName);
                    }
                    break;
                }

            case "select_slider":
                {
                    yield return 0;
                    if (fixedItemInfo != null)
                    {

                        // Range 1..maxBuyCount with a start of 1; training_num also resets the
                        // value to 1, so the result does not depend on which of the two binds
                        // first.
                        selectSlider.minValue = 1;
                        selectSlider.maxValue = maxBuyCount;
                        selectSlider.value = 1;
                    }
                    break;
                }

            case "training_num":
                {

                    yield return 0;

                    if (fixedItemInfo != null)
                    {


                        UnityEngine.UI.Text costText;
                        UnityEngine.UI.InputField numInputField;


                        numInputField = dataBind.GetComponent<UnityEngine.UI.InputField>();
                        // Reached through the static instance, which is this view while it is
                        // spawned.
                        costText = ViewGeneraBuyLogic.instance.GetDataBind("buy_cost").Text;

                        //当拉动滑动条时
                        selectSlider.onValueChanged.RemoveAllListeners();
                        // Cleared first so a rebind from RefreshDialog leaves one listener.
                        // Example: value 3, price 100, money 250 gives a cost of 300, above 250,
                        // so the over-budget colour is used and the shadow is removed.
                        selectSlider.onValueChanged.AddListener((value) =>
                        {

                            numInputField.text = ((int)value).ToString();
                            costText.text = ZaldeVexTools.ToGoldResourceString(((int)value) * prePrice).ToString();
                            Shadow shadow = costText.GetComponent<Shadow>();
                            // Reads selectSlider.value rather than the callback argument; both
                            // hold the same number when the event fires.
                            if (((int)selectSlider.value) * prePrice > ANetModulesDataAtlas.userInfo.money)
                            {
                                costText.color = new Color(167.0f / 255.0f, 67.0f / 255.0f, 67.0f / 255.0f);

                                if (shadow != null)
                                {

                                    Destroy(costText.GetComponent<Shadow>());

                                }

                            }
                            else
                            {
                                costText.color = new Color(1.0f, 202.0f / 255.0f, 127.0f / 255.0f);


                                // A shadow is added only when none exists, so switching between
                                // affordable and unaffordable never stacks several shadows.
                                if (shadow == null)
                                {

                                    shadow = costText.gameObject.AddComponent<Shadow>();
                                    shadow.effectDistance = new Vector2(3.0f, -3.0f);
                                }
                            }

                            buyCount = (int)value;
                        });

                        //修改slider后 修正slider和购买消耗
                        selectSlider.value = 1;


                        // Written out by hand because setting the value to 1 when it is already 1
                        // raises no onValueChanged, and the listener would not fill the text or
                        // the cost.
                        numInputField.text = ((int)selectSlider.value).ToString();
                        costText.text = ZaldeVexTools.ToGoldResourceString(((int)selectSlider.value) * prePrice).ToString();

                        Shadow shadowCost = costText.GetComponent<Shadow>();
                        if (((int)selectSlider.value) * prePrice > ANetModulesDataAtlas.userInfo.money)
                        {
                            costText.color = new Color(167.0f / 255.0f, 67.0f / 255.0f, 67.0f / 255.0f);

                            if (shadowCost != null)
                            {

                                Destroy(costText.GetComponent<Shadow>());
                            }

                        }
                        else
                        {
                            costText.color = new Color(1.0f, 202.0f / 255.0f, 127.0f / 255.0f);


                            if (shadowCost == null)
                            {

                                shadowCost = costText.gameObject.AddComponent<Shadow>();
                                shadowCost.effectDistance = new Vector2(3.0f, -3.0f);
                            }
                        }

                        // Kept in line with the slider value just set to 1.
                        buyCount = 1;
                        //inputfieid添加监听
                        numInputField.onEndEdit.RemoveAllListeners();
                        // Validates typed input against 1..maxBuyCount. With maxBuyCount 5, typing
                        // 9 shows 5 and moves the slider to 5; typing 0 or text that does not
                        // parse restores the previous buyCount.
                        numInputField.onEndEdit.AddListener((str) =>
                        {

                            int result = 0;
                            if (int.TryParse(str, out result))
                            {

                                if (result < 1)
                                {

                                    numInputField.text = buyCount.ToString();
                                }
                                else if (result > maxBuyCount)
                                {

                                    numInputField.text = maxBuyCount.ToString();
                                    buyCount = maxBuyCount;
                                    // Moving the slider also fires its listener, which rewrites
                                    // the field and the cost for the clamped count.
                                    selectSlider.value = maxBuyCount;
                                }
                                else
                                {

                                    buyCount = result;
                                    selectSlider.value = result;
                                }

                            }
                            else
                            {

                                numInputField.text = buyCount.ToString();
                            }
                        });
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 刷新面板
    /// </summary>
    public static void RefreshDialog()
    {

        // Does nothing when no buy view is spawned.
        if (ViewGeneraBuyLogic.instance != null)
        {

            // Destroy only unsubscribes, so StartBegin's new subscription leaves exactly one;
            // RefreshDataBind then reruns Bind, recomputing the slider range and cost colour with
            // the new money.
            ViewGeneraBuyLogic.instance.Destroy();
            ViewGeneraBuyLogic.instance.StartBegin();
            ViewGeneraBuyLogic.instance.RefreshDataBind();
        }
    }

    /// <summary>
    /// Only detaches the gold-change handler.
    /// </summary>
    public override void Destroy()
    {

        //移除监听
        ANotifications.onGoldChange -= RefreshDialog;
    }

    public override void OnSpawn()
    {

        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Clearing this turns any later RefreshDialog call into a no-op.
        instance = null;
    }
}

/// <summary>
/// ViewGeneralDetailsLogic
/// 将领详细信息界面
/// </summary>
public class ViewGeneraDetailsLogic : UIViewDataBind
{
    public static ViewGeneraDetailsLogic instance;
    /// <summary>
    /// Loaded in StartBegin from fixedItemId; the Bind cases read it from there.
    /// </summary>
    public static Item fixedItemInfo;

    /// <summary>
    /// Must be assigned before StartBegin; it is the id looked up in the Item table.
    /// </summary>
    public static string fixedItemId;


    /// <summary>
    /// item_bg and item_icon poll one frame at a time until fixedItemInfo is set; the other cases
    /// read it at once.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {

        switch (dataBind.key)
        {

            case "item_title":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(fixedItemInfo.itemName);

                break;

            case "item_bg":
                {
                    while (fixedItemInfo == null)
                    {
                        yield return 0;
                    }

                    // Same lookup chain as the buy view: item level, then its Itemquality row,
                    // then that row's bottom Iconlist entry.
                    Iconlist tempItemBottom = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Itemquality>(fixedItemInfo.itemLevel.ToString()).bottom);

                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(tempItemBottom.foldername, tempItemBottom.uID);
                    break;

                }
            case "item_icon":
                {
                    while (fixedItemInfo == null)
                    {
                        yield return 0;
                    }

                    Iconlist tempItemIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(fixedItemInfo.iconId);

                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(tempItemIcon.foldername, tempItemIcon.uID);
                    break;
                }

            case "item_details":


                dataBind.Text.text = RedAlertTools.GetStringContentSafe(fixedItemInfo.itemDescription);

                break;

            case "btn_ok":

                // Added with AddListener, so each rebind adds another call to CloseDialog on the
                // same button.
                dataBind.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AUIManager.CloseDialog("generaDetailsWindow");
                });

                break;

            case "cell_valuable":
                {

                    // Shows the marker only when numberSign is 1.
                    if (fixedItemInfo.numberSign == 1)
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    break;
                }
            case "face_value":
                {
                    ZaldeVexTools.SetFaceValue(fixedItemInfo, dataBind.Text);
                }
                break;
        }
    }

    public override void StartBegin()
    {

        instance = this;
        fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(fixedItemId);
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

/// <summary>
/// ViewGeneralFragmentLogic
/// 将领碎片界面逻辑
/// </summary>
public class ViewGeneralFragmentLogic : UIViewDataBind
{
    /// <summary>
    /// Supplies id, count and factorValue; must be set before Bind runs.
    /// </summary>
    public FragmentData fragmentData;

    //slider
    private Slider select_slider;
    private InputField inputField;

    /// <summary>
    /// 使用数量
    /// </summary>
    public long resolveNum = 0;
    /// <summary>
    /// 拥有训练材料数量
    /// </summary>
    private long propCount = 0;

    /// <summary>
    /// Turned on so that BindOnAwake handles these keys; Bind's select_slider, training_num and
    /// item_nmb cases use the slider and input field it caches.
    /// </summary>
    protected override bool IsBindOnAwake
    {
        get { return true; }
    }

    /// <summary>
    /// Runs before Bind: it caches the slider and input field and wires the button and edit
    /// listeners.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {

        switch (dataBind.key)
        {
            case "btn_reduce_num":
                dataBind.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                dataBind.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
               {
                   select_slider.value -= 1;


               });
                break;

            case "btn_add_num":
                dataBind.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                dataBind.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    select_slider.value += 1;


                });
                break;

            // Jumps to fragmentData.count, which is the maximum that Bind gives the slider.
            case "btn_add_max":
                dataBind.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                dataBind.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
               {
                   select_slider.value = fragmentData.count;
               });
                break;

            case "select_slider":
                select_slider = dataBind.GetComponent<UnityEngine.UI.Slider>();
                // Keeps the field text and resolveNum in line with every slider move;
                // ShowResListener is attached to the same event in Bind.
                select_slider.onValueChanged.AddListener((value) =>
                {

                    inputField.text = ((int)value).ToString();
                    resolveNum = (long)value;
                });
                break;

            case "training_num":
                inputField = dataBind.GetComponent<UnityEngine.UI.InputField>();
                inputField.onEndEdit.RemoveAllListeners();
                // Clamps typed input to 1..propCount. With propCount 10, typing 15 shows 10 and
                // moves the slider there; typing 0 or text that does not parse restores the last
                // resolveNum.
                inputField.onEndEdit.AddListener((str) =>
                {

                    long result = 0;
                    if (long.TryParse(str, out result))
                    {

                        if (result < 1)
                        {

                            inputField.text = resolveNum.ToString();
                        }
                        else if (result > propCount)
                        {

                            inputField.text = propCount.ToString();
                            resolveNum = propCount;
                            select_slider.value = resolveNum;
                        }
                        else
                        {

                            resolveNum = result;
                            select_slider.value = resolveNum;
                        }

                    }
                    else
                    {

                        inputField.text = resolveNum.ToString();
                    }
                });

                break;
        }
    }

    /// <summary>
    /// Fills ranges and starting values from fragmentData; unlike the buy view, no case waits a
    /// frame.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {


        switch (dataBind.key)
        {

            case "select_slider":
                {
                    select_slider.minValue = 1;
                    // The maximum is the number of fragments held, so use can never exceed it by
                    // slider.
                    select_slider.maxValue = fragmentData.count;
                    select_slider.value = 1;


                    break;
                }

            case "training_num":
                {


                    // The end-edit handler clamps to propCount, and this is the only case that
                    // sets it.
                    propCount = fragmentData.count;
                    select_slider.value = 1;
                    inputField.text = ((int)select_slider.value).ToString();
                    resolveNum = 1;

                    break;
                }

            case "item_nmb":
                {
                    UnityEngine.UI.Text text_nmb = dataBind.Text;

                    //sliderValue发生变化，刷新图标数量
                    select_slider.onValueChanged.RemoveListener(ShowResListener);
                    // Removing the same method first keeps one copy of it when the view is bound
                    // again.
                    select_slider.onValueChanged.AddListener(ShowResListener);

                    // The value of 1 drives both listeners. The "{0:0,0}" format groups thousands,
                    // so a factorValue of 1500 shows as 1,500.
                    select_slider.value = 1;
                    text_nmb.text = string.Format("{0:0,0}", fragmentData.factorValue);


                    break;
                }


            case "btn_use":

                var btn = dataBind.GetComponent<UnityEngine.UI.Button>();

                btn.onClick.RemoveAllListeners();
                // Old listeners are cleared first, so one click sends exactly one request.
                btn.onClick.AddListener(() =>
                {

                    string _id = fragmentData.id;

                    // Sends the fragment id and the chosen count, then closes this dialog and its
                    // source view.
                    FragmentManager.Instance.SendUseFragmentMessage(_id, resolveNum);

                    AUIManager.CloseDialog("generaGetSkillExpView");
                    AUIManager.CloseDialog("soldierFragmentSourceView");
                });

                break;
        }

        yield break;
    }

    /// <summary>
    /// Shows count times factorValue with plain "{0}" formatting, so slider 3 with factor 1500
    /// shows 4500.
    /// </summary>
    private void ShowResListener(float value)
    {
        //碎片获取数量
        GetDataBind("item_nmb").Text.text = string.Format("{0}", (int)value * fragmentData.factorValue);
    }
}


/// <summary>
/// ViewGeneralLackResourceLogic
/// 资源不足警示信息界面
/// </summary>
public class ViewGeneralLackResourceLogic : UIViewDataBind
{

    /// <summary>
    /// These widget references are filled from DataBind keys in BindOnAwake; HideInInspector keeps
    /// them out of the Inspector.
    /// </summary>
    [HideInInspector]
    public Text alloy;
    [HideInInspector]
    public Text food;
    [HideInInspector]
    public Text metal;
    [HideInInspector]
    public Text oil;
    [HideInInspector]
    public Text itemNum;
    [HideInInspector]
    public Text prize;
    [HideInInspector]
    public Text btnName;

    [HideInInspector]
    public Button confirm;

    [HideInInspector]
    public GameObject foodPanel;
    [HideInInspector]
    public GameObject oilPanel;
    [HideInInspector]
    public GameObject metalPanel;
    [HideInInspector]
    public GameObject alloyPanel;
    [HideInInspector]
    public GameObject itemPanel;
    [HideInInspector]
    public MyImage itemIcon;

    /// <summary>
    /// A stored SOUND_OFFON of 0 disables the AudioSource on this object; any other value, or none
    /// at all (default 1), enables it.
    /// </summary>
    public override void StartBegin()
    {

        if (PlayerPrefs.GetInt("SOUND_OFFON", 1) == 0)
        {

            GetComponent<AudioSource>().enabled = false;
        }
        else
        {

            GetComponent<AudioSource>().enabled = true;
        }
    }



    protected override bool IsBindOnAwake { get { return true; } }

    protected override bool IsBindOverrited { get { return false; } }

    /// <summary>
    /// Maps each key to its field; keys with no case are ignored and their fields stay unset.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {

            case "num_alloy":
                alloy = dataBind.GetComponent<Text>();
                break;
            case "num_food":
                food = dataBind.GetComponent<Text>();
                break;
            case "num_metal":
                metal = dataBind.GetComponent<Text>();
                break;
            case "num_oil":
                oil = dataBind.GetComponent<Text>();
                break;
            case "num_item":
                itemNum = dataBind.GetComponent<Text>();
                break;
            case "prize_levelup":
                prize = dataBind.GetComponent<Text>();
                break;
            case "text_levelup":
                btnName = dataBind.GetComponent<Text>();
                break;
            case "btn_levelup_imme":
                confirm = dataBind.GetComponent<Button>();
                break;
            case "panel_food":
                foodPanel = dataBind.gameObject;
                break;
            case "panel_metal":
                metalPanel = dataBind.gameObject;
                break;
            case "panel_oil":
                oilPanel = dataBind.gameObject;
                break;
            case "panel_alloy":
                alloyPanel = dataBind.gameObject;
                break;
            case "panel_item":
                itemPanel = dataBind.gameObject;
                break;
            case "need_item_icon":
                itemIcon = dataBind.GetComponent<MyImage>();
                break;
        }
    }
}






/// <summary>
/// Tips展示。
/// </summary>
public class ViewGeneralTipsDeatilLogic : UIViewDataBind
{
    /// <summary>
    /// Keeps outside code from constructing the view with new; other classes reach it through
    /// Instance.
    /// </summary>
    private ViewGeneralTipsDeatilLogic() { }

    private static ViewGeneralTipsDeatilLogic instance;

    public static string textContent;

    public static ViewGeneralTipsDeatilLogic Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Setting instance in Awake and in OnSpawn makes Instance valid from the first frame and after
    /// every reuse; OnDeSpawn sets it back to null.
    /// </summary>
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// The single tips_text case does no work, so binding ends at once.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(
        DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "tips_text":

                break;
        }

        yield break;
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
