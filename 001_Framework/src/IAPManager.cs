/*
 * Bridges in-app purchases between the game and native code imported from the same binary. Pay
 * records which banner a product was bought from and asks the native side to buy it, naming this
 * object and CallBackFromOC as the reply target. The reply either shows a failure tip or is
 * decoded and forwarded, with a reserve tag, to the configured purchase server over HTTP. The
 * static requestCount, Lock and Unlock form a busy flag that a 15-second coroutine clears if no
 * reply arrives, hiding the spinner dialog either way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Framework;
using UnityEngine;

public class IAPManager : MonoBehaviour
{
	private Coroutine lockCoroutine;
    /// <summary>
    /// Nonzero while a purchase request is pending; the safety coroutine sets it to 1, and Unlock,
    /// the timeout and CallBackFromOC clear it.
    /// </summary>
    public static int requestCount = 0; 
    [DllImport("__Internal")]
    public static extern void BuyProduct(string productID, string callbackGameObject, string callbackFunc);

    [DllImport("__Internal")]
    public static extern string GetUUID(string callbackGameObject, string callbackFunc);
    
    [DllImport("__Internal")]
    public static extern string GetAppVersion();

    [DllImport("__Internal")]
    public static extern string GetChannelID(string callbackGameObject, string callbackFunc);

    [DllImport("__Internal")]
    public static extern string GetCountryCode();
    
    [DllImport("__Internal")]
    public static extern string GetIDFA();
    
    [DllImport("__Internal")]
    public static extern string GetIDFV();

    /// <summary>
    /// Set in Awake; Pay and ChannelID read it, so the component must have awoken before they are
    /// called.
    /// </summary>
    private static IAPManager instance;

    private IAPManager() { }

    public static IAPManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Product and banner of the most recent Pay, as "product@banner"; used as the reserve tag when
    /// the receipt cannot be parsed.
    /// </summary>
    private static string lastProductInfo = string.Empty;
    /// <summary>
    /// Maps each product id to the banner of its latest Pay, so a receipt for product P yields the
    /// reserve "P@banner".
    /// </summary>
    private static Dictionary<string, string> productMap = new Dictionary<string, string>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Holds the busy flag for 15 seconds, then clears it and hides the spinner, so a lost native
    /// reply does not leave purchases blocked.
    /// </summary>
    IEnumerator RestoreForSafety()
    {
        requestCount = 1;
		yield return new WaitForSeconds(15f) ;
        requestCount = 0;
        
        ADebug.Log("COROUTINE UNLOCKED!");
        AUIManager.SetDialogActive("SpinnerSun", false);
    }

	/// <summary>
	/// Unlock first stops any earlier timer, so only one timeout runs at a time.
	/// </summary>
	public void Lock(){
        Unlock();
		lockCoroutine = StartCoroutine( RestoreForSafety() ) ;
	}

	public void Unlock() {
        requestCount = 0;
		if( null != lockCoroutine )
			StopCoroutine(lockCoroutine);
	}

    public static string Base64Decode(string message)
    {
        var bytes = Convert.FromBase64String(message);
        return System.Text.Encoding.GetEncoding("utf-8").GetString(bytes);
    }

    public string UrlEncode(string str)
    {
        return Uri.EscapeDataString( str ) ;
    }

    public string UUIDFromOC(string response) {
        return response;
    }
    
    public string GetAppVersionCallback(string response) {
        return response;
    }
    
    public string GetChannelIDCallback(string response) {
        return response;
    }
    
    public void CallBackFromOC(string response)
    {
        requestCount = 0;
        Debug.Log("RESPONSE UNLOCKED!");
        AUIManager.SetDialogActive("SpinnerSun", false);

        // A failure reply shows a tip with the text after its first five characters, e.g.
        // "Fail:reason" gives "reason".
        if (response.StartsWith("Fail"))
        {
            ACommonDialogUtils.Instance.ShowInternationalTip(response, null, null, response.Substring(5));
        }
        else
        {
            // One Last Thing, Base64Decode the Receipt Data.
            var bytes = Convert.FromBase64String(response);
            var decoded = Encoding.UTF8.GetString(bytes);

            var reserve = string.Empty;
            try
            {
                // The receipt bytes hold a dictionary whose purchase-info entry is itself Base64;
                // its product-id selects the banner from productMap.
                var purchaseInfo = GetDictValue(bytes, "purchase-info");
                var purchaseInfoDecode = Convert.FromBase64String(purchaseInfo);
                var productId = GetDictValue(purchaseInfoDecode, "product-id");
                reserve = string.Format("{0}@{1}", productId, productMap[productId]);
            }
            catch (Exception)
            {
                // Any failure here, such as a missing key, bad Base64 or a product never passed to
                // Pay, falls back to the tag from the last Pay.
                reserve = lastProductInfo;
            }

            // Reserve and receipt are URL-escaped because the @ sign and the Base64 characters +
            // and / would otherwise clash with form encoding.
            string postData = string.Format("userid={0}&appId={1}&instantid={2}&reserve={3}&receipt={4}", ANetModulesDataAtlas.userInfo.joyId, RedAlertConfig.Instance.GetStrValue("AppId",""), ANetManager.GameServerInstanceID, UrlEncode( reserve ), UrlEncode(decoded));

            WebHttp postRequest = new WebHttp(ANetConfig.GetStrValue("IOSBuyServer", "")).SetPostData(postData);
            postRequest.SetCompleteCallback((param) => {
                ADebug.Log("POST Finished!");
            }).SetFailedCallback((param)=> {
                ADebug.Log("POST Failed!" + param.StateCode);
            });
            // Queued last; both callbacks only log, so the purchase server's answer is not
            // processed here.
            Singleton<WebHttpManager>.Instance.AddRequest(postRequest, WebHttpManager.QueryOrder.LTLast);
        }
    }

    /// <summary>
    /// Looks up the key wrapped in double quotes, then drops the value's first character and last
    /// two: a six-character value "abc"; returns abc, and values of three characters or fewer give
    /// an empty string.
    /// </summary>
    private string GetDictValue(byte[] bytes, string key)
    {
        var reader = new ByteReader(bytes);
        var dict = reader.ReadDictionary();
        var val = dict[string.Format("\"{0}\"", key)];
        if (val.Length <= 3)
            return string.Empty;
        val = val.Substring(1, val.Length - 3);
        return val;
    }

    public static void Pay(string productID, string bannerId)
    {
        lastProductInfo = string.Format("{0}@{1}", productID, bannerId);
        productMap[productID] = bannerId;
        // The native call reports back by naming this GameObject and the CallBackFromOC method.
        BuyProduct(productID, Instance.gameObject.name, "CallBackFromOC");
    }

    public static string ChannelID()
    {
        return GetChannelID(Instance.gameObject.name, "GetChannelIDCallback");
    }
}
