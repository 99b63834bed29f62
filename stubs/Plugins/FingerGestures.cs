// Stand-in for FingerGestures (touch gesture library, global namespace): the gesture data types, the
// FingerGestures singleton component and ScreenRaycaster (a real ray cast at the scene's box colliders). No touch
// screen here: nothing recognizes gestures; the Player's drag/pinch/taptile commands make them.
using UnityEngine;

public enum ContinuousGesturePhase
{
    None = 0,
    Started,
    Updated,
    Ended
}

public struct ScreenRaycastData
{
    public RaycastHit Hit3D;
}

public class Gesture
{
    public Vector2 Position;
    public GameObject StartSelection;
    public ScreenRaycastData Raycast;
}

public class DragGesture : Gesture
{
    public ContinuousGesturePhase Phase;
}

public class TapGesture : Gesture
{
}

public class FingerGestures : MonoBehaviour
{
    static FingerGestures instance;

    public static FingerGestures Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}

public class ScreenRaycaster : MonoBehaviour
{
    public Camera[] Cameras;
    public LayerMask[] IgnoreLayerMasks = new LayerMask[2];

    // Casts a ray from the camera through the screen point at the colliders of the layers not ignored; answers whether it hit one.
    public bool Raycast(Camera cam, Vector2 screenPos, LayerMask ignoreMask, out ScreenRaycastData hitData)
    {
        hitData = new ScreenRaycastData();
        return cam != null && Physics.Raycast(cam.ScreenPointToRay(screenPos), out hitData.Hit3D, float.PositiveInfinity, ~ignoreMask.value);
    }
}
