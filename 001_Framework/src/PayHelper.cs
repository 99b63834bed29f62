/*
 * Wraps Unity IAP behind one platform-chosen singleton that loads consumable product IDs from a
 * JSON config, starts the store, and runs one purchase at a time. Pay checks PurchasingAvailable,
 * remembers the PayInfo and hands off to the subclass hook _InnerPay; the store later answers
 * through ProcessPurchase or OnPurchaseFailed, both ending in PayComplete, which fires the PayInfo
 * callback and frees the helper for the next purchase. Payment records can be written to a Pay
 * folder and are replayed through ProcessSavedPayment in Start. Start reads the folder path that
 * only Initialize sets, so saved payments are replayed only if Initialize runs before the
 * component's first frame.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using System.Collections.Generic;
using Framework;
using LitJson;
using System.Security.Cryptography;
using System.IO;


////////////////////////////////////////////////
//创建Purchase对象并初始化
//调用Pay请求充值，服务器接收到消息后，生成UUID作为过程ID，并开始处理支付订单（如果订单不存在）
//  Unity开始初始化
//  当Unity完成初始化后，服务器会通知客户端，客户端开始连接苹果或谷歌服务器获取支付结果。
//      如果支付成功，凭证和订单ID保存在本地并尝试访问服务器进行充值
//          客户端会通知服务器支付成功，并告知OrderID，服务器会尝试查找本过程对应的充值过程
//              如果发现，则直接完成充值
//              如果没有发现，则记录OrderID，当支付过程结束后查找对应OrderID尝试完成充值以防本过程丢失
//      如果支付失败或取消支付则PayComplete
//          服务器会认为此次充值过程失败
////////////////////////////////////////////////
public class PayHelper: MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Prefix on every log line and error report from this class.
    /// </summary>
    protected static readonly string TAG = "[PayHelper]";
    /// <summary>
    /// Set only by OnInitialized; while null, PurchasingAvailable reports false.
    /// </summary>
    protected IStoreController m_Controller;

    //支付是否已经在处理中
    protected bool m_PurchaseInProgress = false;
    //是否已经初始化
    protected bool m_inited = false;
    //上一次支付的交易ID，只在测试时用
    protected string m_LastTransationID = null;
    //上一次支付的收据内容
    protected string m_LastReceipt = null;
    //保存的支付目录，当发现服务器无法支付时，将此目录下的内容通知到服务器进行补充支付
    protected string m_SaveDirectory = null;

    //当前的支付
    protected PayInfo lastPayInfo = null;

    //产品列表，从Resources/default/config/productlist.json 获取
    protected List<string> productList = new List<string>();

    //表示购买操作可用
    public bool PurchasingAvailable 
    { 
        // Checks run in a fixed order and only the first failing reason is logged; because
        // m_inited turns true as soon as InitializePurchase starts, the null-controller check is
        // what covers both the wait for Unity and a failed initialization.
        get { 
            string reason = null;
            if (!m_inited)
                reason = "un Initialize";
            else if (this.m_PurchaseInProgress)
                reason = "PurchaseInProgress";
            else if (null == m_Controller)
                reason = "Initialize fail!";
            if (null != reason)
            {
                Debug.LogError(string.Format("{0}, PurchasingAvailable = false, reason = {1}", TAG, reason));
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 获取 支付器
    /// </summary>
    public static PayHelper Instance
    {
        get
        {
            // Created lazily on first access: iOS gets IOSPayHelper, Android gets GooglePayHelper,
            // and every other platform, editors included, gets FreePayHelper.
            if (null == m_instance)
            {
                GameObject go = new GameObject();
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        m_instance = go.AddComponent<IOSPayHelper>();
                        break;
                    case RuntimePlatform.Android:
                        m_instance = go.AddComponent<GooglePayHelper>();
                        break;
                    default:
                        m_instance = go.AddComponent<FreePayHelper>();
                        break;
                }
                if (m_instance != null)
                {
                    go.name = "(singleton) " + m_instance.GetType().Name;
                    GameObject.DontDestroyOnLoad(go);
                }
            }
            return m_instance;
        }
    }
    private static PayHelper m_instance = null;

    /// <summary>
    /// 需要启动此函数进行初始化
    /// </summary>
    public void Initialize()
    {
        // Same folder that SavePayment, RemovePayment and Start use.
        this.m_SaveDirectory = Path.Combine(NativeHandle.Instance.PersistentDataPath, "Pay");
        string text = TextReadUtils.LoadText("default/config/productlist", ".json");
        if (!string.IsNullOrEmpty(text))
        {
            try
            {
                // Expects an object such as {"product_list": {"a": "coins_100", "b":
                // "coins_500"}}; only the values become product IDs, the keys are ignored.
                JsonData json = JsonMapper.ToObject(text);
                JsonData products = json["product_list"];
                foreach (string key in products.Keys)
                {
                    // The consumable item.
                    productList.Add(products[key].ToString());
                }
                // Reached only if parsing succeeds, so a malformed file skips store setup
                // entirely.
                InitializePurchase();
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("{0}, ProductList Exception = {1}", TAG, e.Message));
            }
        }
        // A missing or empty file, or an exception before any ID was added, leaves the list empty
        // and is reported to the server.
        if(!(productList.Count>0))
        {
            //没有获取到productlist，证明无法获取文件，向服务器货账号发送消息
            this.PostErrorMsgToServer("get productList failed");
        }
    }

    /// <summary>
    /// 当初始化进入此函数后，调用成功并完成初始化
    /// 开始进行补充购买流程（如果有的话）
    /// </summary>
    protected virtual void Start()
    {
        // 如果有任何保存的支付，全部继续进行处理
        if (Directory.Exists(m_SaveDirectory))
        {
            // A file is deleted here only when processing throws; after a successful
            // ProcessSavedPayment it stays unless the override removes it with RemovePayment.
            string[] fils = Directory.GetFiles(m_SaveDirectory);
            for(int i=0; i<fils.Length; i++)
            {
                string fn = fils[i];
                if (File.Exists(fn))
                {
                    string content = File.ReadAllText(fn);
                    try
                    {
                        this.ProcessSavedPayment(content);
                    }catch(Exception e)
                    {
                        File.Delete(fn);
                        this.PostErrorMsgToServer("ProcessSavedPayment Fail : "+e.ToString()+" , content :"+content);
                    }
                }
            } 
        }
    }

    /// <summary>
    /// 直接和Unity进行初始化
    /// </summary>
    public void InitializePurchase()
    {
        Debug.Log(string.Format("{0}, Initialize Purchase",TAG));
        // The flag is set before Unity answers, so a second call returns early even if the first
        // initialization later fails.
        if (m_inited)
            return;
        // 只初始化一次
        m_inited = true;
        // Create a builder, first passing in a suite of Unity provided stores.
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        // Only affects the fake store Unity IAP uses when no real store is present.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);
        // Runs before the products are added, giving subclasses a chance to add store-specific
        // settings to the same builder.
        this.Configure(builder);
        foreach (string productid in productList)
        {
            // consumable product.
            builder.AddProduct(productid, ProductType.Consumable);
        }

        // Asynchronous; the outcome arrives later in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// 购买指定的产品
    /// </summary>
    /// <param name="payInfo">支付信息</param>
    public void Pay(PayInfo payInfo)
    {
        // A null request is dropped without any callback.
        if (payInfo == null)
            return;
        if (!this.PurchasingAvailable)
        {
            // When unavailable, the caller learns of failure at once and no store call is made.
            payInfo.InvokeCallBack(false);
            return;
        }
        Debug.Log(string.Format("{0} Start Pay, id = {1}", TAG, payInfo.productID));
        // Blocks further Pay calls until PayComplete clears the flag; lastPayInfo is where
        // PayComplete finds the callback to fire.
        m_PurchaseInProgress = true;
        lastPayInfo = payInfo;
        _InnerPay(payInfo);
    }

    #region IStoreListener
    /// <summary>
    /// 初始化完成
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="extensions"></param>
    public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log(string.Format("{0}, Billing OnInitialized : {1}", TAG, null == controller ? "NULL" : controller.ToString()));
        m_Controller = controller;
    }

    /// <summary>
    /// 无法初始化
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError(string.Format("{0}, OnInitializeFailed, error = {1}", TAG, error.ToString()));
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError(string.Format("{0}, Is your App correctly uploaded on the relevant publisher console?",TAG));
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.LogError(string.Format("{0}, Billing disabled!",TAG));
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.LogError(string.Format("{0}, No products available for purchase!",TAG));
                break;
        }
        // m_Controller stays null after a failure, so every later Pay fails immediately through
        // PurchasingAvailable.
        this.PostErrorMsgToServer("Init Failed:" + error.ToString());
    }

    /// <summary>
    /// 支付失败（购买失败）
    /// </summary>
    /// <param name="item"></param>
    /// <param name="r"></param>
    public virtual void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        // The waiting PayInfo is told of failure before the report is posted.
        this.PayComplete(false);

        this.PostErrorMsgToServer("Purchase failed: " + item.definition.id + " , reason : " + r.ToString());
    }

    /// <summary>
    /// 所有支付逻辑完成，但只不是支付成功就是支付失败，不会同时进入两个函数，只进入其中一个
    /// </summary>
    /// <param name="isSuccess"></param>
    protected void PayComplete(bool isSuccess)
    {
        // Clearing lastPayInfo after the callback keeps a later completion from reaching the same
        // PayInfo twice.
        m_PurchaseInProgress = false;
        if (null != lastPayInfo)
        {
            lastPayInfo.InvokeCallBack(isSuccess);
        }
        lastPayInfo = null;
    }

    /// <summary>
    /// 通过Unity和客户端提供的凭证获取重置结果，可在此进行处理支付结果，即reCharge的调用
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log(string.Format("{0}, ProcessPurchase, Id = {1}, recepit = {2}", TAG, e.purchasedProduct.definition.id, e.purchasedProduct.receipt));
        // Success is signalled before the receipt is parsed, and an exception from
        // ProcessPurchaseReceipt is only logged, so the caller's success stands regardless of what
        // parsing does.
        this.PayComplete(true);
        try
        {
            this.ProcessPurchaseReceipt(e.purchasedProduct.receipt);
        }catch(Exception ex)
        {
            Debug.LogError(string.Format("{0}, ProcessPurchaseReceipt Exception = {1}", TAG, ex.Message));
        }
        m_LastTransationID = e.purchasedProduct.transactionID;
        m_LastReceipt = e.purchasedProduct.receipt;
        // Complete tells Unity IAP the transaction is finished, so the store will not redeliver it
        // on a later launch; any recovery relies on what ProcessPurchaseReceipt stored.
        return PurchaseProcessingResult.Complete;
    }
    #endregion

    /// <summary>
    /// Subclasses start the actual purchase here; the base version does nothing, leaving
    /// m_PurchaseInProgress set until a store callback arrives.
    /// </summary>
    protected virtual void _InnerPay(PayInfo payInfo)
    {

    }

    #region Overrideable
    //////////////////////////////////////////////
    // 以下函数可由子类进行重写来实现不同的业务逻辑
    //////////////////////////////////////////////
    /// <summary>
    /// 仅在Unity完成初始化流程时调用，可在此进行进一步构建。可不使用，Unity会自动处理
    /// </summary>
    /// <param name="builder"></param>
    public virtual void Configure(ConfigurationBuilder builder)
    {

    }

    /// <summary>
    /// 解析收据
    /// </summary>
    /// <param name="receipt">收据部分</param>
    public virtual void ProcessPurchaseReceipt(string receipt)
    {
    }

    /// <summary>
    /// 处理上一次未完成的充值
    /// 当发现服务器完成失败时会将支付信息保存到文件
    /// </summary>
    /// <param name="content"></param>
    public virtual void ProcessSavedPayment(string content)
    {
    }
    #endregion

    // 对字符串进行Url编码
    public string UrlEncode(string str)
    {
        // Percent-encodes reserved characters, for example a space becomes %20 and & becomes %26,
        // so the message cannot split the form parameters built by MergeHttpParam.
        return System.Uri.EscapeDataString(str);
    }

    /// <summary>
    /// 发送消息给服务器
    /// </summary>
    /// <param name="message"></param>
    public void PostErrorMsgToServer(string message)
    {
        // Nothing is sent for an empty message or when running in the Windows or macOS editor or a
        // Windows player; other platforms post.
        if (string.IsNullOrEmpty(message)
            || Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.WindowsPlayer
            )
            return;
        Debug.LogError(string.Format("{0}, PostErrorMsgToServer message = {1}", TAG, message));
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("Message", this.UrlEncode(message));
        map.Add("userid", ANetModulesDataAtlas.userInfo.joyId.ToString());
        string file = GameUtils.MergeHttpParam(map);

        // Falls back to an empty URL when the config has no PayOrderUrl entry.
        var url = ANetConfig.GetStrValue("PayOrderUrl", "");
        WebHttp webHttp = new WebHttp(url).SetCompleteCallback((WebHttp param) =>
        {
            if (param.Text != null)
                Debug.Log(string.Format("{0}, PostErrorMsgToServer Response = {1}", TAG, param.Text));
        });
        Post(webHttp, file);
    }

    public void Post(WebHttp webHttp, string postData)
    {
        webHttp.SetPostData(postData);
        // The request is only queued here; it advances when MainLoop.FixedUpdate ticks
        // WebHttpManager.
        webHttp.SetUseAsync(true);
        webHttp.SetTag("DownFromNet");
        Singleton<WebHttpManager>.Instance.AddRequest(webHttp);
    }

    public void Post(WebHttp webHttp, Dictionary<string, string> map)
    {
        this.Post(webHttp, GameUtils.MergeHttpParam(map));
    }

    /// <summary>
    /// 保存一个支付记录
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="content"></param>
    public void SavePayment(string fileName, string content)
    {
        // Empty names or contents are ignored; the folder is created on demand and an existing
        // record with the same name is overwritten.
        if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(content))
            return;
        if (!Directory.Exists(m_SaveDirectory))
        {
            Directory.CreateDirectory(m_SaveDirectory);
        }
        string fp = Path.Combine(m_SaveDirectory, fileName);
        File.WriteAllText(fp, content);
    }

    /// <summary>
    /// 移除一个支付记录
    /// </summary>
    /// <param name="fileName"></param>
    public void RemovePayment(string fileName)
    {
        // Does nothing when the record does not exist.
        string fp = Path.Combine(m_SaveDirectory, fileName);
        if (File.Exists(fp))
        {
            File.Delete(fp);
        }
    }

}

/// <summary>
/// Used on every platform other than iOS and Android: instead of a store purchase, it asks for
/// confirmation and then buys through ViewBackpackLogic.
/// </summary>
public class FreePayHelper : PayHelper
{
    protected override void _InnerPay(PayInfo payInfo)
    {
        // The in-progress flag is cleared at once, so another Pay can start while the dialog is
        // open; PayComplete is not called on this path, so the PayInfo callback is not invoked by
        // this code.
        m_PurchaseInProgress = false;
        ZaldeVexTools.ShowSeconConfirm("Are you Sure To Buy？", () => { ViewBackpackLogic.BuyRechargesShopItem(payInfo.bannerID, payInfo.productID); });
    }
}
