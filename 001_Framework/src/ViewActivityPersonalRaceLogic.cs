/*
 * Holds a static reference to the open personal race view, set in Awake and cleared in Destroy.
 */
using Framework;

/// <summary>
/// 个人竞赛（积分排行）活动界面：打开时记下实例，供活动页判断是否显示排行榜
/// </summary>
public class ViewActivityPersonalRaceLogic : UIViewDataBind
{
    public static ViewActivityPersonalRaceLogic instance;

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
