/*
 * Guide step that asks TaskGuide to show the named view and calls Complete once the view's
 * callback fires.
 */
using UnityEngine;

public class ShowViewState : TGuideState
{
    /// <summary>
    /// arg0:viewName
    /// </summary>
    public ShowViewState(TGuide guide, params object[] args)
    {
        viewName = args[0] as string;

        TaskGuide.Instance.ShowView(viewName, () =>
        {
            Complete (guide);
        }, null);
    }

    public override TGuideState Complete(TGuide guide)
    {
        return base.Complete(guide);
    }

    public override void Update(TGuide guide)
    {
    }
}
