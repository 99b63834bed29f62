using Framework;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewArmySkillBackpack : UIViewDataBind
{
    public static ViewArmySkillBackpack instance;

    //  从引导打开（要指向目标）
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
