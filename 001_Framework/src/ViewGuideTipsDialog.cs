using Framework;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewGuideTipsDialog : UIViewDataBind
{
    public static ViewGuideTipsDialog instance;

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
