/*
 * Runs coroutines either on MEC's Timing scheduler or on a hidden MonoBehaviour that is created on
 * first use and kept across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

/// <summary>
/// 协程任务：IEnumerator&lt;float&gt;协程交给MEC（Timing）运行，Unity式IEnumerator协程由一个常驻对象运行
/// </summary>
public class ACoroutineManager : MonoBehaviour
{
    private static ACoroutineManager instance;

    private static ACoroutineManager Instance
    {
        get
        {
            // The host object is created the first time a Unity-style coroutine starts;
            // DontDestroyOnLoad keeps its coroutines running across scene changes.
            if (instance == null)
            {
                GameObject go = new GameObject("ACoroutineManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ACoroutineManager>();
            }
            return instance;
        }
    }

    public static IEnumerator<float> StartCoroutineTask(IEnumerator<float> coroutine, Segment segment = Segment.Update)
    {
        // Runs in the Update segment unless the caller picks another.
        return Timing.RunCoroutine(coroutine, segment);
    }

    public static Coroutine StartCoroutineTask(IEnumerator coroutine)
    {
        return Instance.StartCoroutine(coroutine);
    }
}
