/*
 * SetRectCenter builds a mask object under the UI root when one exists, with a child eventArea
 * placed at a world position and given a UI size. A nested EventArea component on the child
 * receives pointer clicks and forwards them to the mask. OnEventAreaClick marks the mask finished,
 * runs the callback and, if asked, destroys the mask together with its child. Callers can also
 * remove the mask themselves with ClearGuideMask.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 引导遮罩：盖住整个界面，只留出一块可点击的区域（eventArea）
/// </summary>
public class GuideMask : MonoBehaviour
{
    /// <summary>
    /// 留出的可点击区域，箭头与火花都挂在它下面
    /// </summary>
    public RectTransform eventArea;

    /// <summary>
    /// 玩家已点击了留出的区域
    /// </summary>
    public bool finished = false;

    private Action onClick;
    private bool destroyOnClick;

    /// <summary>
    /// 在界面上以 center 为中心、size 为大小留出可点击区域
    /// </summary>
    /// <param name="center">区域中心（世界坐标）</param>
    /// <param name="size">区域大小</param>
    /// <param name="onClick">点击区域时的回调</param>
    /// <param name="destroyOnClick">点击后遮罩是否自行销毁</param>
    public static GuideMask SetRectCenter(Vector2 center, Vector2 size, Action onClick, bool destroyOnClick)
    {
        var maskGo = new GameObject("guideMask", typeof(RectTransform));
        if (AUIManager.instance != null && AUIManager.instance.uiRoot != null)
        {
            // The parent is set with worldPositionStays false so the mask takes the root's space.
            // Without a root, the object is left at the scene root.
            maskGo.transform.SetParent(AUIManager.instance.uiRoot.transform, false);
        }
        var mask = maskGo.AddComponent<GuideMask>();
        mask.onClick = onClick;
        mask.destroyOnClick = destroyOnClick;

        var areaGo = new GameObject("eventArea", typeof(RectTransform));
        areaGo.transform.SetParent(maskGo.transform, false);
        mask.eventArea = areaGo.GetComponent<RectTransform>();
        // The position is assigned after parenting, so the world-space center is kept under the
        // root's transform. z is forced to 0.
        mask.eventArea.position = new Vector3(center.x, center.y, 0);
        mask.eventArea.sizeDelta = size;
        // This back-reference is how the child reaches its mask. EventArea checks it for null
        // before forwarding a click.
        areaGo.AddComponent<EventArea>().mask = mask;
        return mask;
    }

    /// <summary>
    /// 点到了留出的区域
    /// </summary>
    public void OnEventAreaClick()
    {
        finished = true;
        // finished is set before the callback runs, so the callback already sees it as true.
        // Destruction comes last, after the callback.
        if (onClick != null)
        {
            onClick();
        }
        if (destroyOnClick)
        {
            ClearGuideMask();
        }
    }

    public void ClearGuideMask()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 留出区域的点击转发给遮罩
    /// </summary>
    public class EventArea : MonoBehaviour, IPointerClickHandler
    {
        public GuideMask mask;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (mask != null)
            {
                mask.OnEventAreaClick();
            }
        }
    }
}
