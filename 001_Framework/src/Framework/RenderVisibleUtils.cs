/*
 * Adds the visibility check to a GameObject at most once: an existing RenderTestVisible stops the
 * call, and an existing Collider2D of any shape is kept instead of adding a box.
 */
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 给节点加上可见性检测（RenderTestVisible：移出 UI 区域时隐藏），检测用的 Collider2D 没有就补上
    /// </summary>
    public class RenderVisibleUtils
    {
        public static void AddRenderVisible(GameObject go)
        {
            if (go.GetComponent<RenderTestVisible>() != null)
            {
                return;
            }
            if (go.GetComponent<Collider2D>() == null)
            {
                go.AddComponent<BoxCollider2D>();
            }
            go.AddComponent<RenderTestVisible>();
        }
    }
}
