using Framework;
using UnityEngine.UI;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewPopWindow : UIViewDataBind
{
    public static ViewPopWindow instance;

    [UIBind("btn_confirm")]
    public Button m_ConfirmBtn;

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
