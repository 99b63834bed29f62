/*
 * Pools GameObject instances per prefab. InstantiatePrefab pops an idle instance or makes a new
 * one, records it in spawned, detaches it and calls OnSpawn on every IRecyleable beneath it,
 * inactive ones included. Deactivate reverses this: it calls OnDeSpawn, hides the object under the
 * recycler and pushes it onto its prefab's stack. DeactivateLater queues objects that LateUpdate
 * then deactivates, destroying any the pool did not create.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象回收站：按预制体缓存实例。取出时调用IRecyleable.OnSpawn，回收时调用OnDeSpawn并隐藏到回收站节点下
/// </summary>
public class ObjectRecycler : MonoBehaviour
{
    private static ObjectRecycler instance;
    public static ObjectRecycler Instance
    {
        get
        {
            // Created on first access as a DontDestroyOnLoad object, so the pool survives scene
            // loads. Awake adopts an instance placed in a scene only if none exists yet.
            if (instance == null)
            {
                GameObject go = new GameObject("ObjectRecycler");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ObjectRecycler>();
            }
            return instance;
        }
    }

    /// <summary>
    /// 预制体 - 空闲实例
    /// </summary>
    private Dictionary<GameObject, Stack<GameObject>> pool = new Dictionary<GameObject, Stack<GameObject>>();

    /// <summary>
    /// 由回收站创建的实例 - 其预制体
    /// </summary>
    private Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

    private List<GameObject> deactivateLater = new List<GameObject>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// 取一个prefab的实例：有空闲的取空闲的，否则新建
    /// </summary>
    public GameObject InstantiatePrefab(GameObject prefab, bool active)
    {
        GameObject go = null;
        Stack<GameObject> stack;
        if (pool.TryGetValue(prefab, out stack))
        {
            // Popped entries that Unity has already destroyed compare equal to null. They are
            // skipped until a live instance turns up or the stack empties.
            while (stack.Count > 0 && go == null)
            {
                go = stack.Pop();
            }
        }
        if (go == null)
        {
            go = Tools.InActiveInstantiate(prefab);
            go.name = prefab.name + "(Clone)";
        }
        spawned[go] = prefab;
        // The parent is cleared so the caller receives a root object; passing false keeps the
        // local transform values.
        go.transform.SetParent(null, false);
        go.SetActive(active);

        IRecyleable[] recyleables = go.GetComponentsInChildren<IRecyleable>(true);
        for (int i = 0; i < recyleables.Length; i++)
        {
            recyleables[i].OnSpawn();
        }
        return go;
    }

    /// <summary>
    /// 预先创建count个空闲实例
    /// </summary>
    public void PreInstantiateObject(GameObject prefab, int count)
    {
        Stack<GameObject> stack = GetStack(prefab);
        // Counting starts from the idle count already pooled, so asking for 5 when 3 are idle adds
        // only 2.
        for (int i = stack.Count; i < count; i++)
        {
            GameObject go = Tools.InActiveInstantiate(prefab);
            go.name = prefab.name + "(Clone)";
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            stack.Push(go);
        }
    }

    /// <summary>
    /// 回收go；不是回收站创建的对象，destroyIfNotSpawned为true时销毁
    /// </summary>
    public void Deactivate(GameObject go, bool destroyIfNotSpawned)
    {
        if (go == null)
        {
            return;
        }
        GameObject prefab;
        // Objects missing from spawned are never pushed into a pool, whatever destroyIfNotSpawned
        // says.
        if (!spawned.TryGetValue(go, out prefab))
        {
            if (destroyIfNotSpawned)
            {
                Destroy(go);
            }
            return;
        }
        // Removed first so that a second Deactivate of the same object takes the not-spawned path
        // instead of pushing it twice.
        spawned.Remove(go);

        IRecyleable[] recyleables = go.GetComponentsInChildren<IRecyleable>(true);
        for (int i = 0; i < recyleables.Length; i++)
        {
            recyleables[i].OnDeSpawn();
        }
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        GetStack(prefab).Push(go);
    }

    /// <summary>
    /// 本帧结束后回收
    /// </summary>
    public void DeactivateLater(GameObject go)
    {
        if (go != null && !deactivateLater.Contains(go))
        {
            deactivateLater.Add(go);
        }
    }

    void LateUpdate()
    {
        if (deactivateLater.Count == 0)
        {
            return;
        }
        // The queue is copied and cleared before the loop, so objects queued during deactivation
        // wait for the next LateUpdate.
        GameObject[] list = deactivateLater.ToArray();
        deactivateLater.Clear();
        for (int i = 0; i < list.Length; i++)
        {
            Deactivate(list[i], true);
        }
    }

    /// <summary>
    /// 资源卸载时：销毁该预制体的空闲实例
    /// </summary>
    public void UnLoadPrefab(Object prefab)
    {
        // Accepts a GameObject or a Component on one; any other type returns at once. Only idle
        // instances are destroyed, and instances currently out keep their entries in spawned.
        GameObject prefabGo = prefab as GameObject;
        if (prefabGo == null)
        {
            Component component = prefab as Component;
            if (component == null)
            {
                return;
            }
            prefabGo = component.gameObject;
        }
        Stack<GameObject> stack;
        if (pool.TryGetValue(prefabGo, out stack))
        {
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go != null)
                {
                    Destroy(go);
                }
            }
            pool.Remove(prefabGo);
        }
    }

    private Stack<GameObject> GetStack(GameObject prefab)
    {
        Stack<GameObject> stack;
        if (!pool.TryGetValue(prefab, out stack))
        {
            stack = new Stack<GameObject>();
            pool.Add(prefab, stack);
        }
        return stack;
    }
}
