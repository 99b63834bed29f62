using Framework;
using UnityEngine.UI;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewArmyBarrack : UIViewDataBind
{
    public static ViewArmyBarrack instance;

    //  正在看的部队
    public TroopGroup armyTroopGroup;
    [UIBind("btn_train")]
    public Button ArmyTrainBtn;
    [UIBind("btn_recycle")]
    public Button ArmyRecycleBtn;

    /// <summary>
    /// 切到第 troopID 支部队
    /// </summary>
    public void onTrainClick(byte troopID)
    {
        Singleton<ArmyTroopManager>.Instance.ArmyTroopDict.TryGetValue(troopID, out armyTroopGroup);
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
