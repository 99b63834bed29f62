/*
 * Base guide step. Complete increments the guide's index and builds the next step, returning null
 * once the list is exhausted.
 */
using UnityEngine;

public class TGuideState
{
    /// <summary>
    /// TGuide脚本中的状态调用这个Update方法
    /// </summary>
    public virtual void Update(TGuide guide)
    {
    }

    /// <summary>
    /// TGuideState调用，完成TGuideState状态任务时完成引导状态
    /// </summary>
    public virtual TGuideState Complete(TGuide guide)
    {
        guide.CurrentOrderIndex++;
        return guide.ReloadGuideState();
    }

    /// <summary>
    /// Filled by each subclass constructor from its first argument.
    /// </summary>
    protected string viewName;
}
