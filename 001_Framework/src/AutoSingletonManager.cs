/*
 * Gives each MonoBehaviour subclass T one shared instance. Instance returns the cached component,
 * or else finds one in the scene, or else creates a GameObject named after T and adds T to it. The
 * non-generic base exists so that T can be constrained to this family.
 */
using System;
using UnityEngine;
using Framework;

public abstract class AutoSingletonManager : MonoBehaviour
{
    protected AutoSingletonManager() { }
}

/// 泛型MonoBehaviour的自动单例
/// @BaseManager是已经存在的Manager,基于组合关系,Framework中的Manager基于继承关系,暂不进行调整
public abstract class AutoSingletonManager<T> : AutoSingletonManager where T : AutoSingletonManager 
{
    private static T _instance = null;

    private static bool Compare<X>(T x, T y) where X : class
    {
        return x == y;
    }

    public static T Instance
    {
        get
        {
            // Only a miss calls InitInstance(true), so InitManager never runs for an instance that
            // was cached through Awake.
            if (!Compare<T>(default(T), _instance))
                return _instance;
            InitInstance(true);

            return _instance;
        }
    }

    public void Awake()
    {
        InitInstance(false);
    }

    public static void InitInstance(bool shouldInitManager)
    {
        Type type = typeof(T);
        _instance = FindObjectOfType(type) as T;
        if (Compare<T>(default(T), _instance))
        {
            _instance = new GameObject(type.Name).AddComponent<T>();
        }

        if (shouldInitManager)
        {
            (_instance as AutoSingletonManager<T>).InitManager();
        }
    }

    public virtual void InitManager()
    {
    }
}
