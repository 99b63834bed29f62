using Framework;
using UnityEngine.UI;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewBuildingUpgradeNew : UIViewDataBind
{
    public static ViewBuildingUpgradeNew instance;

    [UIBind("btn_upgrade")]
    public Button btnUpgrade;
    [UIBind("btn_upgrade_acc")]
    public Button btnUpgradeAcc;
    //  从引导打开（要指向升级按钮）
    public bool gotoTarget = false;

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
