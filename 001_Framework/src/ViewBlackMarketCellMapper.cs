/*
 * Holds the UI references of one black-market cell and wires its buttons. BindOnAwake maps
 * data-bind keys to the fields the adapter writes into, and BindModule hooks the three purchase
 * buttons to the shared clickCell callback. SetSpButton shows the special-purchase panel for a
 * charge banner. The adapter reassigns clickCell on each fill, so the buttons call the latest
 * callback.
 */
using System;
using UnityEngine.UI;
using Framework;
using UnityEngine;

public class ViewBlackMarketCellMapper : ListViewCell {
    protected override bool IsBindOnAwake {
        get { return true; }
    }

    protected override bool IsBindOverrited {
        get { return false; }
    }
    public MyImage cellBG;
    public MyImage cellIcon;
    public Text itemName;
    public GameObject valuable;
    public Text faceValue;
    public Button selectedBtn;
    public GameObject panelSuperDiscount;
    public GameObject panelBuyWithGold;
    public GameObject panelExchangeWithGoods;
    public Text prizeGoldFull;
    public Text prizeGoldDiscount;
    public Text count;
    public MyImage buyWithGoldIcon;
    public MyImage exchangeGoodsIcon;
    public Text prizeGoods;
    public Button btnBuyWithGold;
    public Button btnExchangeWithGoods;
    public Button btnBuySp;
    public GameObject[] panelEffect;
    public Action clickCell;
    private UnityEngine.Events.UnityAction spPanelAction;
    private UnityEngine.Events.UnityAction spBuyAction;

   


    public override void Awake() {
	    // Allocated ahead of base.Awake, so the four slots BindOnAwake fills are ready if binding
	    // runs during that call.
	    panelEffect = new GameObject[4];
        base.Awake();
    }

    /// <summary>
    /// All three purchase buttons only run clickCell, which selects the cell's entry. Each button
    /// is also stored so the adapter can enable or grey it, and btn_buysp is stored both here and
    /// in BindOnAwake.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button) {
        switch (dataBind.key) {
	        case "btn_exchange":
		        btnBuyWithGold = button;
		        button.onClick.AddListener((() => {
			        // Null until the adapter's first fill, so a click before that does nothing.
			        if (clickCell != null) {
				        clickCell();
			        }
		        }));
	            break;
	        case "btn_valueGoods":
		        btnExchangeWithGoods = button;
		        button.onClick.AddListener((() => {
			        if (clickCell != null) {
				        clickCell();
			        }
		        }));
	            break;
	        case "btn_buysp":
		        btnBuySp = button;
		        button.onClick.AddListener((() => {
			        if (clickCell != null) {
				        clickCell();
			        }
		        }));
		        break;
        }
    }

    public override void BindOnAwake(DataBind dataBind) {
        switch (dataBind.key) {
            case "cell_valuable":
                valuable = dataBind.gameObject;
                    break;
            case "exchangeProp_icon":
                exchangeGoodsIcon = dataBind.GetComponent<MyImage>();
                break;
            case "valueGoods_icon":
                buyWithGoldIcon = dataBind.GetComponent<MyImage>();
                break;
            case "face_value":
                faceValue = dataBind.GetComponent<Text>();
                break;
	        case "btn_buysp":
		        btnBuySp = dataBind.GetComponent<Button>();
		        break;
            case "Panel_exchange":
                panelExchangeWithGoods = dataBind.gameObject;
                break;
            case "panel_superValue":
                panelSuperDiscount = dataBind.gameObject;
                break;
            case "Panel_valueGoods":
                panelBuyWithGold = dataBind.gameObject;
                break;
            case "prize_exchange":
                prizeGoods = dataBind.GetComponent<Text>();
                break;
            case "prize_now":
                prizeGoldDiscount = dataBind.GetComponent<Text>();
                break;
            case "prize_old":
                prizeGoldFull = dataBind.GetComponent<Text>();
                break;
            case "prop_icon":
                cellIcon = dataBind.GetComponent<MyImage>();
                break;
            case "prop_iconbg":
                cellBG = dataBind.GetComponent<MyImage>();
                break;
            case "prop_name":
                itemName = dataBind.GetComponent<Text>();
                break;
            // The effect keys map in order to slots 0 to 3, matching the tier index the adapter
            // computes from the discount.
            case "panel_effect1":
                panelEffect[0] = dataBind.gameObject;
                break;
            case "panel_effect2":
                panelEffect[1] = dataBind.gameObject;
                break;
            case "panel_effect3":
                panelEffect[2] = dataBind.gameObject;
                break;
            case "panel_effect4":
                panelEffect[3] = dataBind.gameObject;
                break;
	        case "prop_name3":
		        count = dataBind.GetComponent<Text>();
		        break;
		        
        }
    }

    /// <summary>
    /// Shows the special panel for the banner's first charge entry, so the banner must hold at
    /// least one. Both handlers are kept in fields, so a later call removes the old listener before
    /// adding the new one and each button keeps a single handler.
    /// </summary>
    public void SetSpButton(Banner banner)
    {
        ShopChargeInfo sci = banner.shopChargeInfos[0];
        GetDataBind("Panel_sp").gameObject.SetActive(true);
        GetDataBind("prop_namesp").Text.text = sci.chargeName;
        var button = GetDataBind("Panel_sp").GetComponent<Button>();
        var chargeObj = GetDataBind("prize_exchangesp").Text;
        chargeObj.text = ZaldeVexTools.GetStringContentFormat("price_shop", sci.chargePrice);
        if (spPanelAction != null) button.onClick.RemoveListener(spPanelAction);
        // Publishes the charge entry through the static ViewTreasureBoxDetailLogic.ShopChargeInfo
        // before opening the dialog, whose path joins the View row's path and uID.
        spPanelAction = () =>
        {
            ViewTreasureBoxDetailLogic.ShopChargeInfo = sci;
            var view = ADataAtlasManager.GetDataWithTypeById<View>("giftView_SpecialSurprise");
            Dialog dialog = AUIManager.OpenDialog(view.path + view.uID,
                null, null);
        };
        button.onClick.AddListener(spPanelAction);
        Button buySp = GetDataBind("btn_buysp").GetComponent<Button>();
        if (spBuyAction != null) buySp.onClick.RemoveListener(spBuyAction);
        // The buy button purchases the same banner entry directly.
        spBuyAction = () => ListViewForChargesShop.BuyShopEntry(banner,sci);
        buySp.onClick.AddListener(spBuyAction);
    }
}
