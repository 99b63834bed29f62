/*
 * Runs a stored callback after a delay through Invoke, then clears the callback so it fires once.
 */
using UnityEngine;

public class AnimatorEventHelper:MonoBehaviour
{
    System.Action action;
    public void SetTimer(System.Action action, float duration)
    {
        this.action = action;
        Invoke("OnComplete", duration);
    }
    void OnComplete()
    {
        if(action != null)
            action();
        action = null;
    }
}
