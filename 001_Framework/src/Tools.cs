/*
 * Static helpers for cloning a prefab inactive, asking whether the game runs in the editor, and
 * putting a whole hierarchy on one layer.
 */
using UnityEngine;

/// <summary>
/// 通用工具
/// </summary>
public class Tools
{
    /// <summary>
    /// 以未激活状态克隆预制体（克隆体的 Awake 要等它被激活时才执行），预制体本身的激活状态不变
    /// </summary>
    public static GameObject InActiveInstantiate(GameObject prefab)
    {
        bool prefabActive = prefab.activeSelf;
        prefab.SetActive(false);
        // The clone copies the now-inactive state, and the original activeSelf is restored right
        // after.
        GameObject go = (GameObject)Object.Instantiate(prefab);
        prefab.SetActive(prefabActive);
        return go;
    }

    public static bool IsEditor()
    {
        return Application.isEditor;
    }

    /// <summary>
    /// 设置节点及其所有子节点的层
    /// </summary>
    public static void SetTransformLayer(Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        for (int i = 0; i < trans.childCount; i++)
        {
            // The recursion reaches every descendant, going as deep as the hierarchy does.
            SetTransformLayer(trans.GetChild(i), layer);
        }
    }
}
