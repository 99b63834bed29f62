/*
 * Moves the building being placed on the world map with a finger drag. Only a drag that starts on
 * a Construction-layer object is taken. Each later step adds the world-space move, with z dropped
 * and multiplied by speed, then keeps the building in bounds, finds the tile under it and labels
 * that position. On release it snaps the building to that tile.
 */
using UnityEngine;

/// <summary>
/// 按压时拖动事件：按在建造物上拖动，建造物跟着手指走（不出范围），摆放坐标点随之更新
/// </summary>
public partial class WorldFoundtionGestureEvent
{
    private bool isDragging;//按在建造物上
    private Vector3 preDragPoint;//上一次手指所在的点

    public override bool GestureOnDrag(Gesture getsture)
    {
        if (constructionComponent == null)
        {
            return false;
        }
        DragGesture dragGesture = getsture as DragGesture;
        RaycastHit hit = getsture.Raycast.Hit3D;
        if (dragGesture.Phase == ContinuousGesturePhase.Started)
        {
            // Only a start on the construction layer claims the drag; a start elsewhere returns
            // false and ignores the steps that follow.
            isDragging = hit.transform != null && hit.transform.gameObject.layer == ALayerMask.Construction;
            preDragPoint = hit.point;
            return isDragging;
        }
        // Steps whose ray hits nothing are skipped, but isDragging stays set, so a later hit
        // continues the drag.
        if (!isDragging || hit.transform == null)
        {
            return false;
        }
        // For example, moving from (2,3) to (2.5,3.4) gives (0.5,0.4), which is then multiplied by
        // speed.
        Vector3 deltaMove = hit.point - preDragPoint;
        deltaMove.z = 0;
        preDragPoint = hit.point;
        mDragObj.transform.localPosition += deltaMove * speed;
        CheckOutBounds(constructionComponent.contructionSizeX, constructionComponent.contructionSizeY);
        // 建造物所在的格子（它的位置是格子的点加上偏移）
        Vector2 place = (Vector2)mDragObj.transform.localPosition - constructionComponent.getOffest();
        // Half a tile's height below the building's grid point decides which tile it is placed on.
        endPlacePos = MapTool.World2Tile(place + new Vector2(0f, -(float)MapTool.tileHeight / 2f));
        constructionComponent.SetDirty();
        SoldierHelper.SetName(moveCityLogic.position, string.Format("[{0},{1}]", (int)endPlacePos.x, (int)endPlacePos.y));
        if (dragGesture.Phase == ContinuousGesturePhase.Ended)
        {
            // On release the drag ends and the building snaps to the tile just computed, so the
            // final step still moves it first.
            isDragging = false;
            // 松手时对齐到格子
            mDragObj.transform.localPosition = MapTool.Tile2World(endPlacePos) + constructionComponent.getOffest();
        }
        return true;
    }
}
