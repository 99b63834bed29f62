// Stand-in for DOTween (DG.Tweening), the tween engine: a small working replacement with the members the game calls.
// Tweens start on the next frame, advance with Time.deltaTime (a hidden "[DOTween]" MonoBehaviour made on first use
// runs them from its Update), reach their end values, then call their callbacks and are killed.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden component that runs every tween once a frame.
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Numbers as in DOTween, for serialized fields.
    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        OutSine = 3,
        InOutSine = 4,
        InQuad = 5,
        OutQuad = 6,
        OutCubic = 9,
        OutBack = 27
    }

    public enum PathType
    {
        Linear = 0
    }

    public enum PathMode
    {
        Ignore = 0,
        Full3D = 1,
        TopDown2D = 2,
        Sideways2D = 3
    }

    public abstract class Tween
    {
        public object target;
        public object id;

        internal float duration;
        internal Ease easeType;
        internal int loops = 1;
        internal int completedLoops;
        internal float elapsed;
        internal bool isPlaying = true;
        internal bool isActive = true;
        internal bool isComplete;
        internal bool started;
        internal bool isNested;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        // Reads the start values (called once, when the tween first runs).
        internal abstract void Startup();

        // Puts the target where it is at this time of one loop.
        internal abstract void Render(float position);

        // Back to the beginning of a loop (a sequence clears what it has run).
        internal virtual void ResetLoop()
        {
        }

        internal void StartIfNeeded()
        {
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null)
                {
                    onStart();
                }
            }
        }

        internal void Advance(float deltaTime)
        {
            if (!isActive || !isPlaying || isComplete)
            {
                return;
            }
            StartIfNeeded();
            elapsed += deltaTime;
            while (isActive)
            {
                if (elapsed < duration)
                {
                    Render(elapsed);
                    return;
                }
                Render(duration);
                if (!isActive)
                {
                    return;
                }
                completedLoops++;
                if ((loops < 0 || completedLoops < loops) && duration > 0f)
                {
                    elapsed -= duration;
                    ResetLoop();
                    continue;
                }
                Finish();
                return;
            }
        }

        internal void Finish()
        {
            isComplete = true;
            if (onComplete != null)
            {
                onComplete();
            }
            if (!isNested)
            {
                isActive = false;
            }
        }

        internal void Complete()
        {
            if (!isActive || isComplete)
            {
                return;
            }
            StartIfNeeded();
            Render(duration);
            if (isActive && !isComplete)
            {
                Finish();
            }
        }

        internal float Eased(float position)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            return DOTween.Evaluate(easeType, position / duration);
        }
    }

    // A tween of one value, from the value read at its start to its end value.
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal Tweener()
        {
            easeType = Ease.OutQuad;
        }

        internal override void Startup()
        {
            if (startup != null)
            {
                startup();
            }
        }

        internal override void Render(float position)
        {
            apply(Eased(position));
        }
    }

    // Tweens, waits and callbacks run one after another on one timeline.
    public sealed class Sequence : Tween
    {
        class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            if (t == null)
            {
                return this;
            }
            t.isNested = true;
            DOTween.Remove(t);
            Item item = new Item();
            item.time = duration;
            item.tween = t;
            items.Add(item);
            // A nested tween fills only one loop of its duration here, and the sequence plays it
            // once whatever its SetLoops, while DOTween counts every loop of a nested tween in the
            // sequence's length.
            duration += t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            Item item = new Item();
            item.time = duration;
            item.callback = callback;
            items.Add(item);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void ResetLoop()
        {
            foreach (Item item in items)
            {
                item.fired = false;
                if (item.tween != null)
                {
                    item.tween.isComplete = false;
                }
            }
        }

        internal override void Render(float position)
        {
            float p = duration <= 0f ? 0f : duration * Eased(position);
            if (position >= duration)
            {
                p = duration;
            }
            foreach (Item item in items)
            {
                if (!isActive)
                {
                    return;
                }
                if (p < item.time)
                {
                    break;
                }
                if (item.callback != null)
                {
                    if (!item.fired)
                    {
                        item.fired = true;
                        item.callback();
                    }
                }
                else if (item.tween != null && !item.tween.isComplete)
                {
                    Tween t = item.tween;
                    t.StartIfNeeded();
                    float local = Math.Min(p - item.time, t.duration);
                    t.Render(local);
                    if (local >= t.duration)
                    {
                        t.Finish();
                    }
                }
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static GameObject driver;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return Make(null, duration, delegate { start = getter(); }, delegate (float t) { setter(start + (endValue - start) * t); });
        }

        // Plays the paused tweens with this id or target; answers how many.
        public static int Play(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in tweens)
            {
                if (t.isActive && !t.isPlaying && Matches(t, targetOrId))
                {
                    t.isPlaying = true;
                    count++;
                }
            }
            return count;
        }

        // Pauses the playing tweens with this id or target; answers how many.
        public static int Pause(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in tweens)
            {
                if (t.isActive && t.isPlaying && Matches(t, targetOrId))
                {
                    t.isPlaying = false;
                    count++;
                }
            }
            return count;
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.isActive && t.target != null && t.target.Equals(target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return (t.id != null && t.id.Equals(targetOrId)) || (t.target != null && t.target.Equals(targetOrId));
        }

        internal static Tweener Make(object target, float duration, Action startup, Action<float> apply)
        {
            Tweener t = new Tweener();
            t.target = target;
            t.duration = duration;
            t.startup = startup;
            t.apply = apply;
            Add(t);
            return t;
        }

        static void Add(Tween t)
        {
            if (driver == null)
            {
                driver = new GameObject("[DOTween]");
                driver.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(driver);
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        // Runs every tween by one frame (called by the hidden component).
        public static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                UnityEngine.Object o = t.target as UnityEngine.Object;
                if ((object)o != null && o == null)
                {
                    // The target was destroyed: the tween dies quietly, as in DOTween's safe mode.
                    t.isActive = false;
                    continue;
                }
                t.Advance(deltaTime);
            }
            tweens.RemoveAll(delegate (Tween t) { return !t.isActive; });
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)System.Math.Sin(t * System.Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-0.5 * (System.Math.Cos(System.Math.PI * t) - 1));
                case Ease.InQuad:
                    return t * t;
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        // -1 loops for ever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }

        // Kills the tween; with complete, first sends it to its end (callbacks included).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.isActive)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.isActive = false;
            DOTween.Remove(t);
        }
    }

    // The shortcuts on Unity objects.
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t, bool snapping)
        {
            Vector3 v = new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            if (snapping)
            {
                v = new Vector3((float)System.Math.Round(v.x), (float)System.Math.Round(v.y), (float)System.Math.Round(v.z));
            }
            return v;
        }

        static float Lerp(float a, float b, float t, bool snapping)
        {
            float v = a + (b - a) * t;
            return snapping ? (float)System.Math.Round(v) : v;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Make(target, duration, delegate { start = target.position; },
                delegate (float t) { target.position = Lerp(start, endValue, t, snapping); });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Make(target, duration, delegate { start = target.localPosition; },
                delegate (float t) { target.localPosition = Lerp(start, endValue, t, snapping); });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.Make(target, duration, delegate { start = target.localPosition.x; },
                delegate (float t)
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(Lerp(start, endValue, t, snapping), p.y, p.z);
                });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.Make(target, duration, delegate { start = target.localPosition.y; },
                delegate (float t)
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, Lerp(start, endValue, t, snapping), p.z);
                });
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.Make(target, duration, delegate { start = target.localPosition.z; },
                delegate (float t)
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, p.y, Lerp(start, endValue, t, snapping));
                });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.one;
            return DOTween.Make(target, duration, delegate { start = target.localScale; },
                delegate (float t) { target.localScale = Lerp(start, endValue, t, false); });
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            float start = 1f;
            return DOTween.Make(target, duration, delegate { start = target.localScale.x; },
                delegate (float t)
                {
                    Vector3 s = target.localScale;
                    target.localScale = new Vector3(Lerp(start, endValue, t, false), s.y, s.z);
                });
        }

        // Shakes the position around where it was, less and less (fadeOut), and puts it back at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            System.Random random = new System.Random();
            int shakes = Math.Max(1, (int)(vibrato * duration));
            int lastShake = -1;
            float angle = (float)(random.NextDouble() * 360.0);
            Vector3 offset = Vector3.zero;
            return DOTween.Make(target, duration, delegate { start = target.position; },
                delegate (float t)
                {
                    if (t >= 1f)
                    {
                        target.position = start;
                        return;
                    }
                    int shake = (int)(t * shakes);
                    if (shake != lastShake)
                    {
                        lastShake = shake;
                        angle += 180f + (float)((random.NextDouble() * 2.0 - 1.0) * randomness);
                        float amount = fadeOut ? strength * (1f - (float)shake / shakes) : strength;
                        double rad = angle * System.Math.PI / 180.0;
                        offset = new Vector3((float)(System.Math.Cos(rad) * amount), (float)(System.Math.Sin(rad) * amount), 0f);
                    }
                    target.position = Lerp(start, new Vector3(start.x + offset.x, start.y + offset.y, start.z + offset.z), 1f, snapping);
                });
        }

        // Moves the local position along straight lines through the waypoints, from where it is, at an even speed.
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // The pathType and pathMode arguments are not read in this stub; DOTween uses pathMode
            // to orient the target when it is set to look along the path.
            List<Vector3> points = new List<Vector3>();
            List<float> lengths = new List<float>();
            float total = 0f;
            return DOTween.Make(target, duration,
                delegate
                {
                    points.Clear();
                    lengths.Clear();
                    points.Add(target.localPosition);
                    points.AddRange(path);
                    total = 0f;
                    for (int i = 1; i < points.Count; i++)
                    {
                        Vector3 d = new Vector3(points[i].x - points[i - 1].x, points[i].y - points[i - 1].y, points[i].z - points[i - 1].z);
                        float len = (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                        lengths.Add(len);
                        total += len;
                    }
                },
                delegate (float t)
                {
                    if (points.Count < 2 || total <= 0f)
                    {
                        return;
                    }
                    float distance = t * total;
                    for (int i = 0; i < lengths.Count; i++)
                    {
                        if (distance <= lengths[i] || i == lengths.Count - 1)
                        {
                            float f = lengths[i] > 0f ? Math.Min(distance / lengths[i], 1f) : 1f;
                            target.localPosition = Lerp(points[i], points[i + 1], f, false);
                            return;
                        }
                        distance -= lengths[i];
                    }
                });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = 1f;
            return DOTween.Make(target, duration, delegate { start = target.color.a; },
                delegate (float t)
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, start + (endValue - start) * t);
                });
        }

        // Kills the tweens of this target; answers how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
