/*
 * Once the world is ready, draws the main camera's visible ground area each frame as a red outline
 * in the scene view. The corners come from MapTool and are shifted in y by the camera-to-map
 * distance times the tangent of the camera's x rotation, which allows for the tilt. Two further
 * methods fetch other corner sets, one of them drawn in yellow.
 */
using Framework;
using UnityEngine;

public class CameraPosition : MonoBehaviour
{
    public float upperDistance = 8.5f;
    public float lowerDistance = 12;
    /// <summary>
    /// Filled by MapTool and drawn in the order 0-1-3-2, so corners 0 and 1 share one edge and
    /// corners 2 and 3 share the opposite edge.
    /// </summary>
    protected Vector3[] corners = new Vector3[4];
    private Camera theCamera;

    private void Start()
    {
        if (!theCamera)
        {
            theCamera = Camera.main;
        }
    }

    //查看主相机可视范围
    private void Update()
    {
        test();
    }

    private void test()
    {
        // Skips drawing until the world scene reports ready, since the map root is needed for the
        // distance.
        if (!ASceneManager.Instance.isWorldReady)
        {
            return;
        }
        MapTool.GetMainCameraCorners(ref corners, 0, 0, 0);
        float distance = GetCameraDistance();
        distance *= Mathf.Tan(ZaldeVexTools.GetRotationX());
        for (int i = 0; i < corners.Length; i++)
        {
            corners[i].y += distance;
        }
        Debug.DrawLine(corners[0], corners[1], Color.red);
        Debug.DrawLine(corners[1], corners[3], Color.red);
        Debug.DrawLine(corners[3], corners[2], Color.red);
        Debug.DrawLine(corners[2], corners[0], Color.red);
    }

    /// <summary>
    /// Absolute z gap between the camera and the map root: a camera at z −20 over a root at 0 gives
    /// 20.
    /// </summary>
    public float GetCameraDistance()
    {
        float distance = Mathf.Abs(Camera.main.transform.position.z - ASceneManager.Instance.WorldMapRoot.transform.position.z);

        return distance;
    }

    private void FindUpperCorners()
    {
        MapTool.GetMainCameraCorners(ref corners, 0.1f, 0.1f, lowerDistance);
        Debug.DrawLine(corners[0], corners[1], Color.yellow);
        Debug.DrawLine(corners[1], corners[3], Color.yellow);
        Debug.DrawLine(corners[3], corners[2], Color.yellow);
        Debug.DrawLine(corners[2], corners[0], Color.yellow);
    }

    private void FindLowerCorners()
    {
        MapTool.GetMainCameraCorners(ref corners, 0, 0, 0);
        Vector3 centerPos = AWorldMapLogic.instance.GetCameraCenterPos();
        Vector3 leftBottomPos = Camera.main.transform.position;
    }
}
