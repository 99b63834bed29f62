/*
 * Copies the target's position in LateUpdate, after this frame's Update calls have run.
 */
using UnityEngine;

/// <summary>
/// 让界面元素（气泡、提示）跟随场景中的目标
/// </summary>
public class FollowTarget : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position;
        }
    }
}
