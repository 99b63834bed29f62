// Stand-in for More Effective Coroutines (MEC, namespace MovementEffects): a small working replacement.
// Coroutines are IEnumerator<float>; the value yielded is the Timing.LocalTime at which to go on (0 or less: the next frame).
// float.NaN from WaitUntilDone waits until the awaited operation or coroutine is done.
// A hidden "Movement Effects" GameObject with the Timing component, made on first use, runs them from its Update,
// FixedUpdate and LateUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public enum Segment
    {
        Update,
        FixedUpdate,
        LateUpdate
    }

    public class Timing : MonoBehaviour
    {
        class Process
        {
            public IEnumerator<float> coroutine;
            public Segment segment;
            public float resumeAt;
            public Func<bool> waitingFor;
        }

        public static float LocalTime;

        static Timing instance;
        static readonly List<Process> processes = new List<Process>();
        static readonly HashSet<IEnumerator<float>> running = new HashSet<IEnumerator<float>>();
        static Func<bool> pendingWait;

        // Starts the coroutine: its first step runs at once. Answers the coroutine itself, as the handle.
        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, Segment segment = Segment.Update)
        {
            if (coroutine == null)
            {
                return null;
            }
            if (instance == null)
            {
                GameObject go = new GameObject("Movement Effects");
                instance = go.AddComponent<Timing>();
                DontDestroyOnLoad(go);
            }
            Process p = new Process();
            p.coroutine = coroutine;
            p.segment = segment;
            running.Add(coroutine);
            if (Step(p))
            {
                processes.Add(p);
            }
            return coroutine;
        }

        // The time to yield to go on after this many seconds.
        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime))
            {
                waitTime = 0f;
            }
            return LocalTime + waitTime;
        }

        // Yield this to go on when the operation (such as a Resources.LoadAsync request) is done.
        public static float WaitUntilDone(AsyncOperation operation)
        {
            if (operation == null || operation.isDone)
            {
                return 0f;
            }
            pendingWait = delegate { return operation.isDone; };
            return float.NaN;
        }

        // Yield this to go on when the other coroutine has ended; it is started here if it is not running yet.
        public static float WaitUntilDone(IEnumerator<float> otherCoroutine)
        {
            if (otherCoroutine == null)
            {
                return 0f;
            }
            if (!running.Contains(otherCoroutine))
            {
                RunCoroutine(otherCoroutine);
            }
            if (!running.Contains(otherCoroutine))
            {
                return 0f;
            }
            pendingWait = delegate { return !running.Contains(otherCoroutine); };
            return float.NaN;
        }

        // Runs one step; answers whether the coroutine goes on.
        static bool Step(Process p)
        {
            pendingWait = null;
            bool more;
            try
            {
                more = p.coroutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                pendingWait = null;
                running.Remove(p.coroutine);
                return false;
            }
            float value = p.coroutine.Current;
            if (float.IsNaN(value))
            {
                p.waitingFor = pendingWait;
                p.resumeAt = 0f;
            }
            else
            {
                p.waitingFor = null;
                p.resumeAt = value;
            }
            pendingWait = null;
            return true;
        }

        static void Run(Segment segment)
        {
            foreach (Process p in processes.ToArray())
            {
                if (p.segment != segment)
                {
                    continue;
                }
                if (p.waitingFor != null)
                {
                    if (!p.waitingFor())
                    {
                        continue;
                    }
                    p.waitingFor = null;
                }
                else if (p.resumeAt > LocalTime)
                {
                    continue;
                }
                if (!Step(p))
                {
                    processes.Remove(p);
                }
            }
        }

        private void Update()
        {
            LocalTime += Time.deltaTime;
            Run(Segment.Update);
        }

        private void FixedUpdate()
        {
            Run(Segment.FixedUpdate);
        }

        private void LateUpdate()
        {
            Run(Segment.LateUpdate);
        }
    }
}
