/*
 * Makes a ScrollRect snap one cell at a time. On drag start it records the content's ListView, its
 * current index and the content position. On drag end it compares the distance moved with
 * offsetRatio of a cell and animates to the neighbouring cell or back to the start cell.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 逐格滚动：拖动结束时，移动超过一格的offsetRatio则滚到下一格/上一格，否则回到原格（content上的ListView）
/// </summary>
public class TickScrollRect : ScrollRect
{
    public float offsetRatio = 0.4f;
    public float tickTime = 0.2f;

    private ListView listView;
    private int beginIndex;
    private Vector3 beginPosition;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // The ListView is looked up again on every drag; without one, the drag behaves like a
        // plain ScrollRect.
        listView = content != null ? content.GetComponent<ListView>() : null;
        if (listView != null)
        {
            beginIndex = listView.GetCurrentIndex();
            beginPosition = content.localPosition;
        }
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (listView == null)
        {
            return;
        }
        // A positive value means moving toward higher indices: content moving left when
        // horizontal, or up when vertical.
        float moved = horizontal ? beginPosition.x - content.localPosition.x : content.localPosition.y - beginPosition.y;
        float cellLength = horizontal ? listView.cellSize.x : listView.cellSize.y;
        int target = beginIndex;
        // Example: a cell of 200 and ratio 0.4 give a threshold of 80. A move of 100 goes one cell
        // on, a move of 50 returns. A long fling still moves only one cell.
        if (Mathf.Abs(moved) > cellLength * offsetRatio)
        {
            target += moved > 0 ? 1 : -1;
        }
        // Clears the velocity left by the drag so inertia does not move the content while the
        // tickTime animation runs.
        StopMovement();
        listView.GotoIndex(target, tickTime);
    }
}
