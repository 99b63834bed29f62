/*
 * Pans the world-map camera by dragging, lets it glide on after release, and can lock it onto a
 * moving expedition line. GestureOnDrag raycasts each drag event and, for terrain or building
 * hits, moves this transform so the world point first grabbed stays under the finger. The Ended
 * phase turns the last step into a glide step, which Update decays each frame. Update also runs
 * FollowTaget, which keeps the camera on the static follow target until a drag clears it. Every
 * move marks the tiled map dirty, while AWorldMapLogic is refreshed only at drag end, when out of
 * bounds, every eighth drag event, and from the scale methods.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Framework;

public class CameraGestureEvent : GestureActionListener
{
    /// <summary>
    /// Number of handled drag events between AWorldMapLogic refreshes: with 8, events 1 to 7 only
    /// mark the tiled map dirty, and the 8th also refreshes the world map and resets the count.
    /// </summary>
    const int dragingInterval = 8;
    private static CameraGestureEvent instance;
    /// <summary>
    /// Static, so every instance shares it; SetFollow sets it, and any drag or the loss of its army
    /// object clears it.
    /// </summary>
    public static WorldExpeditionLine followTaget = null;
    /// <summary>
    /// SetScale maps a scale of 0 to camera z scaleRange.x and a scale of 1 to scaleRange.y.
    /// </summary>
    public Vector2 scaleRange;
    /// <summary>
    /// ScaleAnimation tweens the camera's local z to aniScope.y over aniTime seconds.
    /// </summary>
    public Vector2 aniScope;
    public float aniTime = 3;
    public Vector2 enterOffest;

    /// <summary>
    /// Seconds of glide left after a drag; Update moves the camera only while this is above 0.1. A
    /// tap, a new drag or reaching the map bounds zeroes it.
    /// </summary>
    public float continueMoveTime = 0;
    private float endMoveTime = 1;
    /// <summary>
    /// Per-frame decay of the glide step: a step of 2 becomes 1.9, then 1.805, and about 1.2 after
    /// ten frames.
    /// </summary>
    private float reduceFactor = 0.95f;
    private bool outBounds = false;

    /// <summary>
    /// Last scale applied by SetScale; because it starts at 1, a first call with 1 changes nothing.
    /// </summary>
    private float curScale = 1;
    /// <summary>
    /// True only while a drag that started on terrain or a building is in progress; Updated events
    /// are ignored while it is false.
    /// </summary>
    private bool isInside = false;
    public Vector3 followTagetLastFramePosition;
    public bool needRestore = false;
    public Vector3 restorePoint = Vector3.one;
    /// <summary>
    /// Hooked to the HUD in OnEnable and cleared in OnDisable; handled drag events call it with the
    /// camera's centre position.
    /// </summary>
    public Action<Vector2> OnUserDrag;
    

    private CameraGestureEvent()
    {
    }

    public static CameraGestureEvent Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CameraGestureEvent();
            }
            return instance;
        }
    }

    /// <summary>
    /// World point grabbed at drag start. It is not updated during Updated events, because moving
    /// the camera by the offset brings that same point back under the finger.
    /// </summary>
    private Vector3 preHitPoint;
    /// <summary>
    /// Last drag offset with z zeroed; after release it also serves as the per-frame glide step.
    /// </summary>
    private Vector3 deltaMove;

    /// <summary>
    /// Registers this component as the shared instance; the last one to wake replaces any earlier
    /// one.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    public void OnEnable()
    {
        // Registers only when no instance is set, so it does not replace one set in Awake.
        if (instance == null && this != null)
        {
            instance = this;
        }

        OnUserDrag = ViewHUDLogic.Instance.OnUserDrag;
    }

    public void OnDisable()
    {
        OnUserDrag = null;
    }

    void Update()
    {
        // Moves by the decaying step once per frame, so the distance covered depends on the frame
        // count. The glide stops early when the map reports out of bounds.
        if (continueMoveTime > 0.1f)
        {
            transform.Translate(-deltaMove, Space.World);
            deltaMove *= reduceFactor;
            ATiledMap.Instance.SetMapDirty();
            outBounds = ATiledMap.Instance.CheckOutBounds(1, 1);
            if (outBounds)
            {
                // Zeroing ends the glide; the subtraction below only makes the value negative,
                // which still fails the 0.1 check.
                continueMoveTime = 0;
            }

            continueMoveTime -= Time.deltaTime;
        }
        // Runs every frame, gliding or not, so a follow target keeps the camera locked on it.
        FollowTaget();
    }

    public WorldUIButton worldUIButton;
    /// <summary>
    /// Returns false when the drag is ignored (guide running, object view opening, nothing hit, UI
    /// hit) and true when this listener takes it, even if nothing moves. It clears the follow
    /// target first, so any drag breaks the lock.
    /// </summary>
    public override bool GestureOnDrag(Gesture gesture)
    {
        followTaget = null;
        if (AGuide.isRunning)
        {
            return false;
        }

        if (ViewWorldObjectLogic.isOpening)
        {
            // Also stops any glide while the object view is opening.
            continueMoveTime = 0;
            return false;
        }
        ATiledMap.Instance.CancelArrow();

        DragGesture dragGesture = gesture as DragGesture;
        RaycastHit hit = gesture.Raycast.Hit3D;
        ScreenRaycastData data;
        ScreenRaycaster screenRaycaster = GetComponent<ScreenRaycaster>();
        ADebug.Assert(screenRaycaster != null, "未挂载ScreenRaycaster控件");
        // A drag that starts on an object with this tag is raycast again through the raycaster's
        // second camera and ignore mask. Its WorldUIButton is disabled so the drag does not count
        // as a press.
        if (gesture.StartSelection != null
            && gesture.StartSelection.tag == "FeiJi")
        {
            screenRaycaster.Raycast(screenRaycaster.Cameras[1], gesture.Position, screenRaycaster.IgnoreLayerMasks[1], out data);
            hit = data.Hit3D;

            worldUIButton = gesture.StartSelection.GetComponent<WorldUIButton>();
            if (worldUIButton == null)
            {
                // Falls back to the parent when the hit object has no button of its own.
                worldUIButton = gesture.StartSelection.transform.parent.GetComponent<WorldUIButton>();
            }
            ADebug.Assert(worldUIButton != null, "未挂载WorldUIButton控件");
            worldUIButton.interactable = false;
        }
        
        // Re-enabled here as well as in the Ended branch below, because the no-hit and UI checks
        // can return before that branch runs.
        if (dragGesture.Phase == ContinuousGesturePhase.Ended && worldUIButton != null)
        {
            worldUIButton.interactable = true;
        }

        if (hit.transform == null)
        {
            // Resetting isInside makes the rest of this drag ignored until a new Started event
            // lands on terrain or a building.
            isInside = false;
            return false;
        }

        Vector3 newHitPoint = hit.point;
        int layer = hit.transform.gameObject.layer;
        // 如果点击在UI上 return
        if (layer == ALayerMask.UI)
        {
            return false;
        }

        // Hits on other layers still return true but move nothing.
        if (layer == ALayerMask.Terrain || layer == ALayerMask.Building)
        {
            if (dragGesture.Phase == ContinuousGesturePhase.Started)
            {
                isInside = true;
                preHitPoint = newHitPoint;
                continueMoveTime = 0f;
            }
            else if (dragGesture.Phase == ContinuousGesturePhase.Updated)
            {
                if (!isInside)
                {
                    return true;
                }
               
                // Offsets under 0.5 world units are skipped, which filters jitter; the event is
                // still reported as handled but is not counted.
                if (Vector3.Distance(newHitPoint, preHitPoint) < 0.5f)
                {
                    return true;
                }
                
                deltaMove = newHitPoint - preHitPoint;
                // Dropping z keeps the camera height, and so the zoom, unchanged.
                deltaMove.z = 0;
                transform.Translate(-deltaMove, Space.World);
                outBounds = ATiledMap.Instance.CheckOutBounds(1, 1);
                // When the move goes out of bounds, the HUD and both maps are refreshed at once,
                // and the method returns before the drag counter is touched.
                if (outBounds)
                {
                    OnUserDrag((Vector2)AWorldMapLogic.instance.GetCameraCenterPos());
                    ATiledMap.Instance.SetMapDirty();
                    AWorldMapLogic.instance.SetMapDirty(false);
                    return true;
                }
            }
            else if (dragGesture.Phase == ContinuousGesturePhase.Ended)
            {
                isInside = false;
                // The glide starts at a fifth of the last step: a last offset of (5, 0, 0) glides
                // first by (1, 0, 0), then decays by reduceFactor for endMoveTime seconds.
                deltaMove /= 5;
                continueMoveTime = endMoveTime;
                preHitPoint = newHitPoint;

                if (worldUIButton != null)
                {
                    worldUIButton.interactable = true;
                }

                ATiledMap.Instance.SetMapDirty();
                AWorldMapLogic.instance.SetMapDirty(false);
            }

            // Reached by Started events, in-bounds Updated events and Ended events on terrain or
            // buildings.
            OnUserDrag((Vector2)AWorldMapLogic.instance.GetCameraCenterPos());
            dragingCount++;
            ATiledMap.Instance.SetMapDirty();
            if (dragingCount >= dragingInterval)
            {
                AWorldMapLogic.instance.SetMapDirty(false);
                dragingCount = 0;
            }

        }

        return true;
    }
    private int dragingCount = 0;

    /// <summary>
    /// Any tap stops a glide; the result is true only when the tap hit a 3D collider.
    /// </summary>
    public override bool GestureOnTap(Gesture gesture)
    {
        continueMoveTime = 0;
        TapGesture tapGesture = gesture as TapGesture;
        RaycastHit hit = tapGesture.Raycast.Hit3D;
        if (hit.transform == null)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Tweens the main camera's local z to aniScope.y and marks both maps dirty at the start. On
    /// completion it shows all world-map UI, refreshes the maps, re-enables player input, clears
    /// the guide's camera pause flag and then runs onComplete if one was given.
    /// </summary>
    public void ScaleAnimation(Action onComplete = null)
    {
        Camera.main.transform.DOLocalMoveZ(aniScope.y, aniTime, false).OnStart(() =>
            {
                ATiledMap.Instance.SetMapDirty();
                AWorldMapLogic.instance.SetMapDirty(false);
            }).OnComplete(()=>
            {
                AWorldMapLogic.instance.SetAllUIVisible(true);
                ATiledMap.Instance.SetMapDirty();
                AWorldMapLogic.instance.SetMapDirty(false);
                ZaldeVexTools.SetPlayerInput(true);
                AGuide.isCameraPause = false;
                if (onComplete != null)
                {
                    onComplete();
                }

            });
    }

    /// <summary>
    /// Maps scale linearly onto scaleRange and writes the result to the camera's world z: with
    /// scaleRange (−10, −30), scale 0.5 gives −10 + (−20 × 0.5) = −20. Passing the same scale as
    /// last time returns without any refresh.
    /// </summary>
    public void SetScale(float scale)
    {
        if (curScale == scale)
        {
            return;
        }
        curScale = scale;
        float zScale = scaleRange.x + (scaleRange.y - scaleRange.x) * curScale;

        Vector3 temp = Camera.main.transform.position;
        temp.z = zScale;
        Camera.main.transform.position = temp;
        ATiledMap.Instance.SetMapDirty();
        AWorldMapLogic.instance.SetMapDirty(false);
    }

    /// <summary>
    /// Stores the line as the static follow target, records its current position, and shows its
    /// army's child named select if it has one.
    /// </summary>
    public void SetFollow(WorldExpeditionLine worldLine)
    {
        followTaget = worldLine;
        followTagetLastFramePosition = worldLine.currentPosition;
        Transform sel = worldLine.lineArmy.transform.FindChild("select");
        if (sel != null)
        {
            sel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Places the camera over the target's current position, lowered in y by the camera distance
    /// times the tangent of the camera's x rotation to allow for the tilt, and keeps the camera's
    /// own z.
    /// </summary>
    private void FollowTaget()
    {
        if (followTaget != null)
        {
            float distance = AWorldMapLogic.instance.GetCameraDistance();
            distance *= Mathf.Tan(ZaldeVexTools.GetRotationX());
            // Drops the target once its army object is gone, so following stops instead of reading
            // a destroyed transform.
            if (followTaget.lineArmy == null || followTaget.lineArmy.transform == null)
            {
                followTaget = null;
            }
            else
            {
                Vector3 followTargetPosition = followTaget.lineArmy.transform.position;
                followTargetPosition = followTaget.currentPosition;
                followTargetPosition.y -= distance;
                followTargetPosition.z = transform.position.z;
                transform.position = followTargetPosition;
                ATiledMap.Instance.SetMapDirty();
            }
        }
    }
}
