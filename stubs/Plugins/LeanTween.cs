// Stand-in for LeanTween (tween library, global namespace): the one call the game makes, cancel by id.
// The game makes no LeanTween tween here (its tweens are DOTween's), so there is nothing to cancel.
using UnityEngine;

public class LTDescr
{
    public Transform toTrans;
    public int cancelId;
}

public class LeanTween
{
    public static void cancel(int uniqueId)
    {
    }
}
