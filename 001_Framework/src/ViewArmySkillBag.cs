using Framework;
using UnityEngine;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewArmySkillBag : UIViewDataBind
{
    public static ViewArmySkillBag instance;

    [UIBind("guide_target")]
    public RectTransform guideTarget;

    /// <summary>
    /// 引导要指的格子
    /// </summary>
    public bool TryGetGuideTarget(out RectTransform target)
    {
        target = guideTarget;
        return target != null;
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
