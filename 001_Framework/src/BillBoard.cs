/*
 * Turns the object to face directly away from the main camera, and skips the work while neither
 * the object nor the camera has moved.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour
{
    private Transform _Tran;
    private Vector3 _TranPos;
    private Vector3 _CamPos;

    void Awake ()
    {
        _Tran = transform;
        // Offset by one so that the first LateUpdate sees a change and sets the orientation.
        _TranPos = _Tran.position - Vector3.one;
    }

    void LateUpdate ()
    {
        bool isSimilar = Framework.ZaldeVexTools.IsSimilarVector (_TranPos, _Tran.position) && Framework.ZaldeVexTools.IsSimilarVector (_CamPos, Camera.main.transform.position);
        if (isSimilar)
            return;

        _TranPos = _Tran.position;
        _CamPos = Camera.main.transform.position;
        // This is the camera position mirrored through the object.
        Vector3 dir = 2 * _Tran.position - _CamPos;
        transform.LookAt (dir);
    }
}
