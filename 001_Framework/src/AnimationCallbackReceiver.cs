/*
 * Relays the OnOpenComplete animation event to onAnimationDone when a callback is assigned.
 */
using UnityEngine;
using System;

public class AnimationCallbackReceiver : MonoBehaviour
{


    public Action onAnimationDone;

    void OnOpenComplete()
    {
        if (onAnimationDone != null)
        {
            onAnimationDone();
        }
    }
}
