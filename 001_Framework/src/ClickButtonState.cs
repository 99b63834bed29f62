/*
 * Guide step that highlights a named button inside a view and advances the guide when it is
 * clicked. Its arguments are the strings TGuide split from the order entry. A third argument of
 * "1" highlights at once. Any other value waits for the dialog's opened callback.
 */
using UnityEngine;
using Framework;

public class ClickButtonState : TGuideState
{
    private string btnName;
    private bool isBtnShowing;

    private string ViewPrefabName
    {
        get
        {
            // Names the instantiated object, for example "Shop" becomes "Shop(Clone)".
            return string.Format ("{0}(Clone)", viewName);
        }
    }

    /// <summary>
    /// arg0:viewName;arg1:btnName;arg2:isBtnShowing1OrNot0 
    /// </summary>
    public ClickButtonState(TGuide guide, params object[] args)
    {
        viewName = args[0] as string;
        btnName = args[1] as string;
        // Throws if a third argument is absent, since a null string is dereferenced.
        isBtnShowing = (args[2] as string).Equals("1");

        if (isBtnShowing)
        {
            TaskGuide.Instance.ClickButton (ViewPrefabName, btnName, 2, 200, () =>
            {
                Complete (guide);
            }, BtnShapeType.rect);
        }
        else
        {
            Dialog view = null;
            // If the dialog is not open, no highlight is registered and the step never completes
            // by itself.
            if (AUIManager.openedDialogs.TryGetValue (viewName, out view))
            {
                view.AddOpened(d => {
                    TaskGuide.Instance.ClickButton (ViewPrefabName, btnName, 0, 200, ()=>{
                        Complete(guide);
                    }, BtnShapeType.rect);
                });
            }
        }
    }

    public override TGuideState Complete(TGuide guide)
    {
        return base.Complete(guide);
    }

    public override void Update(TGuide guide)
    {
        base.Update(guide);
    }
}
