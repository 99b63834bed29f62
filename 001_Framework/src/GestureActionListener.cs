/*
 * Base listener whose tap and drag hooks return false until overridden.
 */
using UnityEngine;

public class GestureActionListener:MonoBehaviour {
    public virtual bool GestureOnTap(Gesture getsture)
    {
        return false;
    }

    public virtual bool GestureOnDrag(Gesture getsture)
    {
        return false;
    }
}
