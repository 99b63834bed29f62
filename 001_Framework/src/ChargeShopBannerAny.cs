/*
 * Binds a charge-shop banner's purchase button, input field and gold text by DataBind key, then
 * wires the button to buy the banner's first charge entry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class ChargeShopBannerAny : UIViewDataBind
{
    private Text goldCount;
    private Button buyBtn;
    private InputField inputField;

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        yield return 0;
        switch (dataBind.key)
        {
            case "purchaseButton":
                {
                    buyBtn = dataBind.GetComponent<Button>();
                    break;
                }
            case "certification_mobilephone_InputField1":
                {
                    inputField = dataBind.GetComponent<InputField>();
                    break;
                }
            case "gold_goldnumber":
                {
                    goldCount = dataBind.GetComponent<Text>();
                    break;
                }
        }
    }

    public void Setup(Banner banner)
    {
        // Only the first ShopChargeInfo is used, so an empty list throws here. Setup must run
        // after Bind has assigned buyBtn.
        ShopChargeInfo chargeInfo = banner.shopChargeInfos[0];
        // Clearing listeners first keeps repeated Setup calls for a reused banner from stacking
        // several purchase handlers.
        buyBtn.onClick.RemoveAllListeners();
        buyBtn.onClick.AddListener(() => { ListViewForChargesShop.BuyShopEntry(banner, chargeInfo); });
        Framework.RenderVisibleUtils.AddRenderVisible(gameObject);
    }
}
