using Framework;
using UnityEngine.UI;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewSpendGems : UIViewDataBind
{
    public static ViewSpendGems instance;

    //  审核版本（不显示回收）
    public bool bIsCensorship = false;
    [UIBind("btn_recycle")]
    public Button m_GuideRecycleCameBtn;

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
