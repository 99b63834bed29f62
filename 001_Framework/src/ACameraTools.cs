/*
 * Converts world positions into points on the UI camera's plane, and places and rotates an edge
 * marker inside a rectangular anchor area. Init caches the main camera and the UI camera taken
 * from AUIManager. It also caches the UI camera's world-space bottom-left corner and the span of
 * its viewport. The conversion methods call CheckInited, so the cache is filled on first use.
 * InitRectTransform fills the anchor fields that IsInRectArea and CalculateLabelPosition read, so
 * it must run before them.
 */
using UnityEngine;

public class ACameraTools  
{
    static private Camera worldCamera;
    static private Transform worldxForm;

    static private Camera UICamera;
    static private Transform UIxForm;

    static private Vector3 UICameraleftBottomPos;
    static private Vector3 UICameraFieldOfView;
    static public void Init()
    {
        worldCamera = Camera.main;
        worldxForm = worldCamera.transform;

        UICamera = Framework.AUIManager.instance.uiCamera;
        UIxForm = UICamera.transform;

        UICameraleftBottomPos = UICamera.ViewportToWorldPoint(Vector3.zero);
        UICameraFieldOfView = UICamera.ViewportToWorldPoint(new Vector3(1, 1, 0)) - UICameraleftBottomPos;
        // The span's z is zeroed so that Scale drops the depth component of any viewport point,
        // and results keep the corner's z.
        UICameraFieldOfView.z = 0;
    }

    static void CheckInited()
    {
        if (UICamera == null || worldCamera == null)
        {
            Init();
        }
    }

    static public Vector3 WorldToUI(Vector3 vec)
    {
        CheckInited();
        vec = worldCamera.WorldToViewportPoint(vec);
        // For example, viewport point (0.5, 0.5) gives the corner plus half the span, which is the
        // centre of the UI view.
        return UICameraleftBottomPos + Vector3.Scale(UICameraFieldOfView, vec);
    }
    static public Vector3 UICameraViewportUI(Vector3 vec)
    {
        CheckInited();
        return UICameraleftBottomPos + Vector3.Scale(UICameraFieldOfView, vec);
    }
    static private Vector2 anchorCenterViewPoint = Vector2.zero;
    static private Vector2 anchorFieldOfView = Vector2.zero;
    static private Vector2 anchorOffset = Vector2.zero;

    static RectTransform anchorTransform;
    static public  void InitRectTransform(RectTransform rectTransform)
    {
        // Recomputes only when a different RectTransform is passed, so calling it every frame with
        // the same one costs nothing.
        if (anchorTransform==null ||  rectTransform != anchorTransform)
        {
            CheckInited();
            anchorTransform = rectTransform;  
            Rect rect = rectTransform.rect;
            Vector3 leftBottom = UICamera.WorldToViewportPoint(rectTransform.TransformPoint(new Vector3(rect.xMin, rect.yMin, 0)));
            Vector3 topRight = UICamera.WorldToViewportPoint(rectTransform.TransformPoint(new Vector3(rect.xMax, rect.yMax, 0)));
            anchorCenterViewPoint = (leftBottom + topRight) * 0.5f;
            anchorFieldOfView = topRight - leftBottom;
            anchorFieldOfView = new Vector2(Mathf.Abs(anchorFieldOfView.x), Mathf.Abs(anchorFieldOfView.y));
            // The offset is the rect's lower-left corner in viewport space, because the size has
            // been made positive.
            anchorOffset = anchorCenterViewPoint - anchorFieldOfView * 0.5f;
        } 
    }

    static public bool IsInRectArea(Vector2 viewPort)
    {
        Vector2 pos = viewPort - anchorOffset;
        // The comparisons are strict, so a point lying exactly on an edge counts as outside.
        return pos.x > 0 && pos.x < anchorFieldOfView.x && pos.y > 0 && pos.y < anchorFieldOfView.y;
    }

    static public void CalculateLabelPosition(Transform labelTransform, Vector3 view)
    {
        // A negative z means the point is behind the world camera, so x and y are negated before
        // the direction is taken.
        Vector2 tempViewPos = view.z < 0 ? new Vector2(-view.x, -view.y) : new Vector2(view.x, view.y);
        Vector2 dir = tempViewPos - anchorCenterViewPoint;
        // Dividing by the larger absolute component pushes the direction onto the border of the
        // [-1,1] square. For example, dir (0.2, 0.1) becomes (1, 0.5).
        Vector2 factor = dir / Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
        // Maps factor from [-1,1] to [0,1] within the rect. For example, (1, 0.5) becomes (1,
        // 0.75): the right edge at three quarters of the height.
        Vector2 labelPoint = anchorOffset + Vector2.Scale((factor + Vector2.one) * 0.5f, anchorFieldOfView);
        
        labelTransform.position = UICameraleftBottomPos + Vector3.Scale(UICameraFieldOfView, labelPoint);

        Vector3 ab = tempViewPos - anchorCenterViewPoint;
        Vector3 um = Vector3.Cross(Vector3.right, ab);
        // The z of Cross(right, ab) equals ab.y, so Pd is negative when the target is below the
        // anchor centre.
        float Pd = Vector3.Dot(Vector3.forward, um);
        float dPEd = Vector3.Angle(Vector3.right, ab);
        if (Pd < 0)
        {
            // Angle only returns 0 to 180, so this extends the range to a full 0 to 360
            // counter-clockwise. For example, ab (0, -1) gives 90, which becomes 270.
            dPEd = 360 - dPEd;
        }
        labelTransform.eulerAngles = new Vector3(0, 0, dPEd);
    }
}
