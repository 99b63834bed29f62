using Framework;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewWelfareCenter : UIViewDataBind
{
    public static ViewWelfareCenter instance;

    //  七日签到页开着
    public bool isSign7Days = false;
    //  当前的子页（子按钮 id）
    public string currentSubBtn = "";

    public static bool IsInSign7PageFlag()
    {
        return instance != null && instance.isSign7Days;
    }

    /// <summary>
    /// 第一个子页：七日签到
    /// </summary>
    public void OnClickSubBtn1()
    {
        TriggerSubBtn("1");
        isSign7Days = true;
    }

    /// <summary>
    /// 切到子页 id
    /// </summary>
    public void TriggerSubBtn(string id)
    {
        currentSubBtn = id;
        isSign7Days = false;
        RefreshDataBind();
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void Destroy()
    {
        instance = null;
    }
}
