/*
 * Keeps a static handle to the live recharge-shop view and caches three RectTransforms found by
 * name under it. Awake and OnSpawn set the handle and OnDeSpawn clears it, so other code sees null
 * while the view is pooled. Bind recognises the shop's keys but sets nothing, and Destroy clears
 * the shop list data.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View recharge shop logic.
/// </summary>
public class ViewRechargeShopLogic : UIViewDataBind
{
    public static ViewRechargeShopLogic instance;
    public RectTransform freezeTrans;
    public RectTransform listviewTrans;
    public RectTransform wholeTrans;

    public override void Awake()
    {

        instance = this;
        // Children are looked up by name anywhere below this transform and cached before
        // base.Awake runs.
        freezeTrans = ZaldeVexTools.FindDeepChild(transform, "ListView_gift").GetComponent<RectTransform>();
        listviewTrans = ZaldeVexTools.FindDeepChild(transform, "ListView_store").GetComponent<RectTransform>();
        wholeTrans = ZaldeVexTools.FindDeepChild(transform, "Panel_shop").GetComponent<RectTransform>();
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {

            case "toggle1":
                break;
            case "toggle2":
                break;
            case "toggle3":
                break;
            case "toggle4":
                break;
            case "toggle5":
                break;
            case "toggle6":
                break;
            case "toggle7":
                break;
            case "toggle8":
                break;
            case "toggle9":
                break;
            case "toggle10":
                break;
            case "toggle11":
                break;
            case "toggle12":
                break;
            case "toggle13":
                break;
            case "toggle14":
                break;
            case "gift_list":
                break;
            case "gift_name":
                break;
            case "panel_advert":
                break;
            case "text_vip":
                break;
            default:
                break;
        }
        // Every key falls through without touching dataBind, and the enumerator ends without
        // yielding a value.
        yield break;
    }

    /// <summary>
    /// Destroys this instance.
    /// </summary>
    public override void Destroy()
    {
        ListViewForChargesShop.ClearData();
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after base.OnDeSpawn, so code reached during the base teardown still sees this
        // instance; OnSpawn sets it again on reuse.
        instance = null;
    }
}
