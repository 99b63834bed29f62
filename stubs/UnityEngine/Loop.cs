// Stand-in for Unity's API: the player loop. PlayerLoopRunner keeps every live scene object and runs, frame by frame on
// simulated time, Awake/OnEnable/Start/FixedUpdate/Update/coroutines/Invoke/LateUpdate/OnDisable/OnDestroy as Unity does.
// Also Time, Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoopRunner
    {
        // Simulated seconds per frame: runs are repeatable.
        public static float frameTime = 1f / 30f;
        // Called with the level name after Application.LoadLevel switched the scene (the Player makes that scene's objects).
        public static Action<string> onLevelLoaded;

        internal static bool s_Running;
        internal static bool s_QuitRequested;
        internal static bool s_CreatingAsset;
        internal static float s_Time;
        internal static float s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_FixedTime;
        internal static float s_TimeScale = 1f;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static float s_LevelLoadTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedUpdate;

        static readonly List<GameObject> s_All = new List<GameObject>();
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Component> s_PendingStart = new List<Component>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_MethodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static string s_PendingLevel;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        // ---- public API for the Player and tests ----

        public static bool isRunning
        {
            get { return s_Running; }
        }

        public static bool quitRequested
        {
            get { return s_QuitRequested; }
        }

        // Marks the loop as running (Application.isPlaying) before the first scene's objects are made.
        public static void Begin()
        {
            s_Running = true;
            s_QuitRequested = false;
        }

        // Runs one frame of frameTime simulated seconds.
        public static void Step()
        {
            s_Running = true;
            s_FrameCount++;
            s_UnscaledDeltaTime = frameTime;
            s_DeltaTime = frameTime * s_TimeScale;
            s_UnscaledTime += s_UnscaledDeltaTime;
            s_Time += s_DeltaTime;

            RunStarts();

            s_InFixedUpdate = true;
            // This catch-up loop has no limit, so a large timeScale runs as many FixedUpdate steps
            // as fit in the frame. Unity caps the time it hands to fixed steps in one frame with
            // Time.maximumDeltaTime. With the defaults (1/30 s frames, 0.02 s steps) the loop runs
            // one or two steps a frame.
            while (s_FixedDeltaTime > 0f && s_FixedTime + s_FixedDeltaTime <= s_Time)
            {
                s_FixedTime += s_FixedDeltaTime;
                CallOnLive("FixedUpdate");
                ResumeCoroutines(WaitKind.FixedUpdate);
            }
            s_InFixedUpdate = false;

            CallOnLive("Update");
            RunInvokes();
            ResumeCoroutines(WaitKind.Frame);
            CallOnLive("LateUpdate");
            GUI.drawn.Clear();
            // OnGUI runs once per frame here. Unity calls it once per GUI event, so it runs at
            // least twice a frame, for a layout pass and a repaint pass.
            CallOnLive("OnGUI");
            Input.keysDown.Clear();
            ResumeCoroutines(WaitKind.EndOfFrame);

            for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_TimedDestroy[i].Value <= s_Time)
                {
                    MarkForDestroy(s_TimedDestroy[i].Key);
                    s_TimedDestroy.RemoveAt(i);
                }
            }
            FlushDestroyed();

            if (s_PendingLevel != null)
            {
                string level = s_PendingLevel;
                s_PendingLevel = null;
                SwitchLevel(level);
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !s_QuitRequested; i++)
            {
                Step();
            }
        }

        // Runs frames until that many simulated seconds (unscaled) have passed.
        public static void RunSeconds(float seconds)
        {
            float end = s_UnscaledTime + seconds - frameTime * 0.5f;
            while (s_UnscaledTime < end && !s_QuitRequested)
            {
                Step();
            }
        }

        // Destroys every scene object at once and sets the clock back to zero (for tests that need a fresh scene).
        public static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray())
            {
                DestroyNow(go);
            }
            s_All.Clear();
            s_Roots.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            s_TimedDestroy.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FixedTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
            s_LevelLoadTime = 0f;
            s_PendingLevel = null;
            s_QuitRequested = false;
            s_Running = false;
        }

        public static void Quit()
        {
            s_QuitRequested = true;
            s_Running = false;
        }

        // Every root scene object, in order (the Player's `show` walks these).
        public static GameObject[] RootObjects()
        {
            return s_Roots.ToArray();
        }

        public static GameObject[] AllSceneObjects()
        {
            return s_All.ToArray();
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            s_All.Add(go);
            s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_IsAsset && !go.m_Destroyed && !s_Roots.Contains(go))
            {
                s_Roots.Add(go);
            }
        }

        internal static int RootIndex(GameObject go)
        {
            return s_Roots.IndexOf(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!s_Roots.Remove(go))
            {
                return;
            }
            index = Math.Max(0, Math.Min(index, s_Roots.Count));
            s_Roots.Insert(index, go);
        }

        // A prefab asset's object moved into the scene (or back): register or unregister the subtree.
        internal static void SetAssetFlag(GameObject go, bool asset)
        {
            go.m_IsAsset = asset;
            if (asset)
            {
                s_All.Remove(go);
                s_Roots.Remove(go);
            }
            else if (!s_All.Contains(go))
            {
                s_All.Add(go);
            }
            foreach (Transform c in go.transform.m_Children)
            {
                SetAssetFlag(c.gameObject, asset);
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_MethodCache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_MethodCache[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || m.GetParameters().Length == 0)
                        {
                            found = m;
                        }
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            byName[name] = found;
            return found;
        }

        internal static object CallMessage(object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException != null ? e.InnerException : e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        static void CallOnLive(string name)
        {
            foreach (GameObject go in s_All.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || !mb.m_Started || !mb.m_OnEnableState || mb.m_Destroyed)
                    {
                        continue;
                    }
                    if (FindMethod(mb.GetType(), name) != null)
                    {
                        CallMessage(mb, name, null);
                    }
                }
            }
        }

        static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                Component[] pending = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (Component c in pending)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Started || mb.m_Destroyed || !mb.m_OnEnableState)
                    {
                        continue;
                    }
                    mb.m_Started = true;
                    object result = CallMessage(mb, "Start", null);
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
        }

        // ---- activation ----

        internal static void AwakeAndEnable(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject == null || !c.m_GameObject.liveInScene)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour)
                {
                    CallMessage(c, "Awake", null);
                }
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.m_Enabled && !b.m_OnEnableState && !b.m_Destroyed && b.m_GameObject.liveInScene)
            {
                b.m_OnEnableState = true;
                if (b is MonoBehaviour)
                {
                    CallMessage(b, "OnEnable", null);
                    if (!b.m_Started)
                    {
                        s_PendingStart.Add(b);
                    }
                }
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.m_OnEnableState)
            {
                return;
            }
            b.m_OnEnableState = false;
            if (b is MonoBehaviour)
            {
                CallMessage(b, "OnDisable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value)
            {
                AwakeAndEnable(b);
            }
            else
            {
                Disable(b);
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectActiveSubtree(go, subtree);
            foreach (GameObject g in subtree)
            {
                if (g.m_Destroyed)
                {
                    continue;
                }
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (active)
                    {
                        if (g.liveInScene)
                        {
                            AwakeAndEnable(c);
                        }
                    }
                    else
                    {
                        Behaviour b = c as Behaviour;
                        if (b != null)
                        {
                            Disable(b);
                        }
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null)
                        {
                            StopAllCoroutines(mb);
                        }
                    }
                }
            }
        }

        static void CollectActiveSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    CollectActiveSubtree(child.gameObject, result);
                }
            }
        }

        // ---- destruction ----

        internal static void MarkForDestroy(Object obj)
        {
            if (obj.m_DestroyPending)
            {
                return;
            }
            obj.m_DestroyPending = true;
            s_PendingDestroy.Add(obj);
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            s_TimedDestroy.Add(new KeyValuePair<Object, float>(obj, s_Time + delay));
        }

        // Destroys what Destroy() marked during this frame (runs at the end of each frame).
        public static void FlushDestroyed()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in pending)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    DestroyGameObject(c.gameObject);
                    return;
                }
                DestroyComponent(c);
                if (c.m_GameObject != null)
                {
                    c.m_GameObject.m_Components.Remove(c);
                }
                return;
            }
            obj.m_Destroyed = true;
            CallMessage(obj, "OnDestroy", null);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            bool live = go.liveInScene;
            if (live)
            {
                HierarchyActivationChanged(go, false);
            }
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(go, subtree);
            // leave the parent first: destroying the components may clear the transform's parent
            Transform t = go.transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
            }
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    DestroyComponent(c);
                }
            }
            foreach (GameObject g in subtree)
            {
                g.m_Destroyed = true;
                s_All.Remove(g);
                s_Roots.Remove(g);
            }
        }

        static void CollectSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                CollectSubtree(child.gameObject, result);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                Disable(b);
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.m_Awoken)
                {
                    CallMessage(mb, "OnDestroy", null);
                }
            }
            c.m_Destroyed = true;
        }

        // ---- levels ----

        internal static void LoadLevel(string name, bool now)
        {
            if (now)
            {
                SwitchLevel(name);
            }
            else
            {
                s_PendingLevel = name;
            }
        }

        static void SwitchLevel(string name)
        {
            foreach (GameObject go in s_Roots.ToArray())
            {
                if (!go.m_DontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            Application.s_LoadedLevelName = name;
            s_LevelLoadTime = s_Time;
            if (onLevelLoaded != null)
            {
                onLevelLoaded(name);
            }
        }

        // ---- coroutines ----

        internal enum WaitKind
        {
            Frame,
            FixedUpdate,
            EndOfFrame
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more;
                try
                {
                    more = co.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(co);
                    return;
                }
                object y = co.m_Routine.Current;
                co.m_Wait = y;
                co.m_WaitFrame = s_FrameCount;
                co.m_WaitKind = WaitKind.Frame;
                co.m_ResumeTime = 0f;
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null)
                {
                    co.m_ResumeTime = s_Time + wfs.m_Seconds;
                    return;
                }
                WaitForSecondsRealtime wfsr = y as WaitForSecondsRealtime;
                if (wfsr != null)
                {
                    co.m_ResumeTime = s_UnscaledTime + wfsr.m_Seconds;
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    co.m_WaitKind = WaitKind.FixedUpdate;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    co.m_WaitKind = WaitKind.EndOfFrame;
                    return;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other.m_Done)
                    {
                        continue;
                    }
                    other.m_Waiters.Add(co);
                    return;
                }
                IEnumerator nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction))
                {
                    Coroutine child = new Coroutine();
                    child.m_Owner = co.m_Owner;
                    child.m_Routine = nested;
                    co.m_Child = child;
                    child.m_Waiters.Add(co);
                    s_Coroutines.Add(child);
                    Advance(child);
                    return;
                }
                return;
            }
        }

        static bool Ready(Coroutine co, WaitKind phase)
        {
            object y = co.m_Wait;
            if (y is WaitForFixedUpdate)
            {
                return phase == WaitKind.FixedUpdate;
            }
            if (y is WaitForEndOfFrame)
            {
                return phase == WaitKind.EndOfFrame;
            }
            if (phase != WaitKind.Frame)
            {
                return false;
            }
            if (y is Coroutine || (y is IEnumerator && !(y is CustomYieldInstruction)))
            {
                return false;
            }
            if (y is WaitForSeconds)
            {
                return s_Time >= co.m_ResumeTime;
            }
            if (y is WaitForSecondsRealtime)
            {
                return s_UnscaledTime >= co.m_ResumeTime;
            }
            CustomYieldInstruction custom = y as CustomYieldInstruction;
            if (custom != null)
            {
                try
                {
                    return !custom.keepWaiting;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return true;
                }
            }
            AsyncOperation op = y as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            return s_FrameCount > co.m_WaitFrame;
        }

        static void ResumeCoroutines(WaitKind phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (Ready(co, phase))
                {
                    Advance(co);
                }
            }
            s_Coroutines.RemoveAll(delegate(Coroutine c) { return c.m_Done; });
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (!w.m_Done)
                {
                    w.m_Child = null;
                    Advance(w);
                }
            }
        }

        static void Kill(Coroutine co)
        {
            co.m_Done = true;
            co.m_Waiters.Clear();
            if (co.m_Child != null)
            {
                Kill(co.m_Child);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner != owner || co.m_Done)
                {
                    continue;
                }
                if ((routine != null && co.m_Routine == routine) || (coroutine != null && co == coroutine) || (methodName != null && co.m_MethodName == methodName))
                {
                    Kill(co);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner == owner)
                {
                    co.m_Done = true;
                    co.m_Waiters.Clear();
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.method = method;
            e.time = s_Time + time;
            e.repeat = repeat;
            s_Invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(delegate(InvokeEntry e) { return e.owner == (object)owner && (method == null || e.method == method); });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.time > s_Time || !s_Invokes.Contains(e))
                {
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.time += e.repeat;
                }
                else
                {
                    s_Invokes.Remove(e);
                }
                if (!e.owner.m_Destroyed)
                {
                    // If the named method does not exist, CallMessage returns null and nothing is
                    // logged. Unity logs an error when an Invoke target method cannot be called.
                    CallMessage(e.owner, e.method, null);
                }
            }
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return PlayerLoopRunner.s_InFixedUpdate ? PlayerLoopRunner.s_FixedTime : PlayerLoopRunner.s_Time; }
        }

        public static float deltaTime
        {
            get { return PlayerLoopRunner.s_InFixedUpdate ? PlayerLoopRunner.s_FixedDeltaTime : PlayerLoopRunner.s_DeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return PlayerLoopRunner.s_FixedDeltaTime; }
            set { PlayerLoopRunner.s_FixedDeltaTime = value; }
        }

        public static float timeScale
        {
            get { return PlayerLoopRunner.s_TimeScale; }
            set { PlayerLoopRunner.s_TimeScale = value; }
        }

        public static int frameCount
        {
            get { return PlayerLoopRunner.s_FrameCount; }
        }

        public static float timeSinceLevelLoad
        {
            get { return PlayerLoopRunner.s_Time - PlayerLoopRunner.s_LevelLoadTime; }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_ResumeTime;
        internal PlayerLoopRunner.WaitKind m_WaitKind;
        internal Coroutine m_Child;
        internal List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float m_Seconds;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }

        public override bool keepWaiting
        {
            // Here keepWaiting is always false, so the wait only works when the loop itself checks
            // the stored resume time against the unscaled clock. Unity's WaitForSecondsRealtime
            // keeps returning true until the real-time interval has passed, so it also waits when
            // driven through MoveNext elsewhere.
            get { return false; }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            // Progress jumps straight from 0 to 1. Unity reports values in between, and a scene
            // load held by allowSceneActivation stops at 0.9.
            get { return m_IsDone ? 1f : 0f; }
        }
    }
}
