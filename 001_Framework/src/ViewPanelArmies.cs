using Framework;
using UnityEngine.UI;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewPanelArmies : UIViewDataBind
{
    public static ViewPanelArmies instance;

    //  各部队的兵营按钮（按部队序号）
    public Button[] btnCamps = new Button[0];

    /// <summary>
    /// 点了第 troopID 支部队的训练：打开兵营
    /// </summary>
    public void onTrainClick(byte troopID)
    {
        UIWindowSystem.instance.OpenWindow(typeof(ViewArmyBarrack), new object[] { troopID });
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
