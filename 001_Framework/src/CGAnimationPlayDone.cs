/*
 * Relays a CG animation's end to the handler assigned to onCGAnimationPlayDone, logging each call
 * and skipping a null handler.
 */
using Framework;
using System;
using UnityEngine;
public class CGAnimationPlayDone : MonoBehaviour
{
    public Action onCGAnimationPlayDone;

    public void CGAnimationCallBack()
    {
        ADebug.Log("SettingCGDoneCallBack");
        if (onCGAnimationPlayDone != null)
        {
            onCGAnimationPlayDone();
        }
    }
}
