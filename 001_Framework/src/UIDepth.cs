/*
 * Applies order once in Start, and again whenever Apply is called: either through an overriding
 * Canvas or on every Renderer beneath.
 */
using UnityEngine;

/// <summary>
/// 层级：isUI为true时以Canvas的sortingOrder控制UI层级，否则设置子节点Renderer（粒子等）的sortingOrder
/// </summary>
public class UIDepth : MonoBehaviour
{
    public int order = 0;
    public bool isUI = false;

    void Start()
    {
        Apply();
    }

    public void Apply()
    {
        if (isUI)
        {
            Canvas canvas = gameObject.AddComponentSafe<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            // Includes inactive children and this object's own Renderer. Renderers added later
            // keep their old order until Apply runs again.
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingOrder = order;
            }
        }
    }
}
