/*
 * A MonoBehaviour whose one method forwards to the static ViewBackpackLogic.BackPackRefresh and
 * holds no state of its own.
 */
using UnityEngine;

public class AnimatorAction : MonoBehaviour
{
    public void RefreshBackPack()
    {
        ViewBackpackLogic.BackPackRefresh();
    }
}
