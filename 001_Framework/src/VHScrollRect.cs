/*
 * Chooses once per drag, from the first drag delta, whether this ScrollRect or parentScroll
 * handles the drag. isDragParent carries that choice through OnDrag and OnEndDrag, so one gesture
 * never splits between the two. When this list keeps the drag and isTickScrollRect is set, it
 * snaps to the ListView's current index over 0.2 seconds.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 嵌套滚动：本滚动方向为isVertical；拖动方向与之不同时，拖动交给外层parentScroll。
/// isTickScrollRect为true时，本列表拖动结束后对齐到整格（content上的ListView）
/// </summary>
public class VHScrollRect : ScrollRect
{
    public ScrollRect parentScroll;
    public bool isVertical = true;
    public bool isTickScrollRect = false;

    private bool isDragParent = false;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.delta;
        // Example: delta (3, 10) counts as vertical, while a tie such as (5, 5) counts as
        // horizontal.
        bool verticalDrag = Mathf.Abs(delta.y) > Mathf.Abs(delta.x);
        // Without parentScroll the list keeps every drag, whatever its direction.
        isDragParent = parentScroll != null && verticalDrag != isVertical;
        if (isDragParent)
        {
            parentScroll.OnBeginDrag(eventData);
        }
        else
        {
            base.OnBeginDrag(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (isDragParent)
        {
            parentScroll.OnDrag(eventData);
        }
        else
        {
            base.OnDrag(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (isDragParent)
        {
            parentScroll.OnEndDrag(eventData);
            isDragParent = false;
            return;
        }
        base.OnEndDrag(eventData);
        if (isTickScrollRect && content != null)
        {
            ListView listView = content.GetComponent<ListView>();
            if (listView != null)
            {
                // Inertia is stopped so the content does not drift while the snap animation runs.
                StopMovement();
                listView.GotoIndex(listView.GetCurrentIndex(), 0.2f);
            }
        }
    }
}
