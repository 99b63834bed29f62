using UnityEngine;

/// <summary>
/// The logic on a march path's prefab: the path is two meshes along local x, A the part already marched
/// and B the part left; SetProgress (0..1) splits the path between them.
/// </summary>
public class WorldPathLogic : MonoBehaviour
{
    public WorldExpeditionLine lInfo;
    public Transform meshTransA;
    public Transform meshTransB;

    private float length = -1f;
    private float startX;

    // 每帧：部队沿路线前进（路线持有本物体，路线结束时一起销毁）
    void Update()
    {
        if (lInfo == null)
        {
            return;
        }
        if (lInfo.lineObj == null)
        {
            lInfo.lineObj = gameObject;
            lInfo.lineLogic = this;
        }
        lInfo.Update(Time.deltaTime);
    }

    public void SetProgress(float progress)
    {
        if (meshTransA == null || meshTransB == null)
        {
            return;
        }
        if (length < 0f)
        {
            length = meshTransB.localScale.x;
            startX = meshTransA.localPosition.x;
        }
        progress = Mathf.Clamp01(progress);
        Vector3 scaleA = meshTransA.localScale;
        meshTransA.localScale = new Vector3(length * progress, scaleA.y, scaleA.z);
        Vector3 scaleB = meshTransB.localScale;
        meshTransB.localScale = new Vector3(length * (1f - progress), scaleB.y, scaleB.z);
        Vector3 posB = meshTransB.localPosition;
        meshTransB.localPosition = new Vector3(startX + length * progress, posB.y, posB.z);
    }
}
