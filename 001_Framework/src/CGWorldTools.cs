/*
 * Camera and castle helpers for the world view, driven by DOTween on the camera container and
 * camera held by CGWorldManager.instance. FocusOnCastle first pans the container toward a castle,
 * then moves the camera's local Z to the near value. LoseFocus and SetFocus tween only local Z.
 * The pan duration grows with distance, and each callback runs after its tween finishes.
 * TransferCastle hides a castle's level root behind its transfer effect for one second.
 */
using System;
using DG.Tweening;
using UnityEngine;

public static class CGWorldTools
{
    /// <summary>
    /// Local Z targets for FocusOnCastle and LoseFocus; each Z tween lasts 0.5 s.
    /// </summary>
    public const float cameraNearPos = -180f;
    public const float cameraFarPos = -240f;

    public static void FocusOnCastle(Transform castle, Action onComplete)
    {
        MoveCameraToCastle(castle, () =>
        {
            // This is checked only after the pan ends; if the manager is gone by then, onComplete
            // is never called.
            if (CGWorldManager.instance != null)
            {
                CGWorldManager.instance.cgCamera.transform.DOLocalMoveZ(cameraNearPos, 0.5f, false).OnComplete(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            }
        });
    }

    public static void LoseFocus(Action onComplete)
    {
        CGWorldManager.instance.cgCamera.transform.DOLocalMoveZ(cameraFarPos, 0.5f, false).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    public static void SetFocus(float cameraPos, Action onComplete)
    {
        CGWorldManager.instance.cgCamera.transform.DOLocalMoveZ(cameraPos, 0.5f, false).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    public static void MoveCameraToCastle(Transform castle, Action onComplete)
    {
        // Without a manager nothing moves and onComplete is not called.
        if (CGWorldManager.instance != null)
        {
            Vector3 destination = castle.transform.position;
            float distance = Vector3.Distance(castle.position, CGWorldManager.instance.cameraContainer.position);
            // One second per 200 units, capped at 2 s: a distance of 300 gives 1.5 s and 500 gives
            // 2 s.
            float duration = Mathf.Clamp(distance / 200f, 0, 2);
            CGWorldTools.MoveCameraToCastle(destination, duration, onComplete);
        }
    }

    public static void MoveCameraToCastle(Vector3 destination, float duration, Action onComplete)
    {
        // The container stops 80 units below the target in y; destination is a Vector3 value, so
        // the caller's vector is unchanged.
        destination.y = destination.y - 80;
        if (CGWorldManager.instance != null)
        {
            CGWorldManager.instance.cameraContainer.DOMove(destination, duration, false).OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }

    public static void TransferCastle(CGWorldCastle castle, Action onComplete)
    {
        Transform levelRoot = castle.levelRoot;
        Transform transferEffect = castle.tranferEffect;
        // The swap is immediate; the sequence below restores both objects after a 1 s interval.
        levelRoot.gameObject.SetActive(false);
        transferEffect.gameObject.SetActive(true);

        DOTween.Sequence().AppendInterval(1).AppendCallback(() =>
        {
            levelRoot.gameObject.SetActive(true);
            transferEffect.gameObject.SetActive(false);
        });
    }
}
