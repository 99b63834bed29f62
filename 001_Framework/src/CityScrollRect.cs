/*
 * Pans the city map by tweening its content so that one world point lands on another, such as a
 * screen centre or a dialog anchor. Every move goes through MoveContent, which first stops scroll
 * inertia and then tweens content by the offset between the two points over MoveTime. MoveToUI
 * saves the content position and sets isNeedMoveBack, and MoveBack tweens back to that position
 * and clears the flag. GuideMoveToCenter clears the flag, so a later MoveBack does nothing.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主城地图的ScrollRect（CityMapManager.myScrollRect）：拖动地图，并把地图上的目标移到界面上的某一点
/// （HUD的屏幕中心、对话框的建筑锚点）。对话框移动地图前记下原位置，关闭时移回（isNeedMoveBack）。
/// </summary>
public class CityScrollRect : ScrollRect
{
    /// <summary>
    /// 关闭对话框时是否把地图移回打开前的位置（对话框自己又移走地图时置为 false）
    /// </summary>
    [NonSerialized]
    public bool isNeedMoveBack = false;

    private Vector3 moveBackPosition;

    float MoveTime
    {
        // Uses 0.3 seconds when no CityMapManager exists yet.
        get { return CityMapManager.instance != null ? CityMapManager.instance.moveTime : 0.3f; }
    }

    /// <summary>
    /// 把建筑移到中心点
    /// </summary>
    public void MoveToCenter(Transform target, Transform center, Action onComplete = null)
    {
        if (target == null || center == null)
        {
            return;
        }
        MoveContent(target.position, center.position, onComplete);
    }

    /// <summary>
    /// 引导：把目标移到中心点，不再移回
    /// </summary>
    public void GuideMoveToCenter(GameObject target, GameObject center, Action onComplete)
    {
        isNeedMoveBack = false;
        if (target == null || center == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        MoveContent(target.transform.position, center.transform.position, onComplete);
    }

    /// <summary>
    /// 把地图上的目标移到对话框的锚点处，记下原位置以便对话框关闭时移回
    /// </summary>
    public void MoveToUI(GameObject target, Transform uiAnchor, Action onComplete)
    {
        if (target == null || uiAnchor == null)
        {
            return;
        }
        // When several MoveToUI calls happen in a row, only the first one records the position.
        // MoveBack then returns to where the map was before the first dialog moved it.
        if (!isNeedMoveBack)
        {
            moveBackPosition = content.position;
            isNeedMoveBack = true;
        }
        MoveContent(target.transform.position, uiAnchor.position, onComplete);
    }

    /// <summary>
    /// 移回MoveToUI之前的位置
    /// </summary>
    public void MoveBack(Action onComplete)
    {
        if (!isNeedMoveBack)
        {
            return;
        }
        isNeedMoveBack = false;
        StopMovement();
        content.DOMove(moveBackPosition, MoveTime).SetEase(Ease.OutSine).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    void MoveContent(Vector3 targetPosition, Vector3 anchorPosition, Action onComplete)
    {
        StopMovement();
        // Worked example: content at (0,0), target at (5,2) and anchor at (1,1) give a destination
        // of (-4,-1), which carries the target onto the anchor.
        Vector3 destination = content.position + (anchorPosition - targetPosition);
        destination.z = content.position.z;
        content.DOMove(destination, MoveTime).SetEase(Ease.OutSine).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
