/*
 * Gives every subclass one shared static handle: Awake stores the first live component, and
 * Instance fills the handle on demand by searching the scene, or by creating a persistent
 * GameObject named after T.
 */
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// MonoBehaviour 的单例：场景中已有的（Awake 时登记）或找到的那个；都没有时新建一个 GameObject 挂上
    /// </summary>
    public class UnitySingleton<T> : MonoBehaviour where T : Component
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded null test also treats a destroyed instance as missing, so a
                // new one is found or created.
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(T)) as T;
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
            }
        }
    }
}
