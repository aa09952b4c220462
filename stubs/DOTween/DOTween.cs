// Stand-in for DOTween (DG.Tweening): tweens, sequences with a timeline, loops and the Transform/UI
// shortcuts the game calls, played on the engine's frame loop in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, killed;
        internal Sequence parent;
        internal float elapsed, lastTotal = -1f;
        internal int createdFrame;

        internal abstract float Length { get; }

        internal float FullLength { get { return loops < 0 ? float.PositiveInfinity : Length * loops; } }

        internal virtual void Kill() { killed = true; }

        /// <summary>Shows the tween at a time since its start, loops included, passing every loop end on the way.</summary>
        internal void Goto(float total)
        {
            if (total == lastTotal || killed)
                return;
            float d = Length;
            if (d <= 0f)
            {
                if (lastTotal < 0f)
                    Render(0f);
                lastTotal = total;
                return;
            }
            int from = lastTotal < 0f ? 0 : LoopOf(lastTotal, d), to = LoopOf(total, d);
            lastTotal = total;
            for (int i = from; i < to && !killed; i++)
            {
                Render(LocalTime(i, d, d));
                if (loopType == LoopType.Restart)
                    Rewind();
            }
            if (!killed)
                Render(LocalTime(to, total - to * d, d));
        }

        int LoopOf(float total, float d)
        {
            int i = (int)Math.Min(total / d, int.MaxValue - 1);
            return loops > 0 ? Math.Min(i, loops - 1) : i;
        }

        float LocalTime(int loop, float t, float d)
        {
            t = Math.Max(0f, Math.Min(d, t));
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? d - t : t;
        }

        internal abstract void Render(float t);

        internal virtual void Rewind() { }
    }

    public class Tweener : Tween
    {
        internal Object target;
        internal float duration;
        internal Func<bool, Action<float>> begin;
        Action<float> apply;

        internal override float Length { get { return duration; } }

        internal override void Render(float t)
        {
            if (target == null)
            {
                Kill();
                return;
            }
            if (apply == null)
                apply = begin(relative);
            // Progress here grows linearly with time, whereas DOTween by default eases every tween
            // with OutQuad.
            apply(duration <= 0f ? 1f : Math.Max(0f, Math.Min(1f, t / duration)));
        }
    }

    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        internal float end, lastStart;
        float lastTime = -1f;

        internal override float Length { get { return end; } }

        internal Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.live.Remove(tween);
                tween.parent = this;
                end = Math.Max(end, at + tween.FullLength);
            }
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at)
                i--;
            items.Insert(i, new Item { at = at, tween = tween, callback = callback });
            return this;
        }

        internal override void Render(float t)
        {
            bool forward = lastTime < 0f || t >= lastTime;
            float before = lastTime;
            lastTime = t;
            for (int n = 0; n < items.Count && !killed; n++)
            {
                Item item = items[forward ? n : items.Count - 1 - n];
                if (item.callback != null)
                {
                    if (forward && (before < 0f ? item.at >= 0f : item.at > before) && item.at <= t)
                        Engine.Guard(() => item.callback());
                }
                else if (!item.tween.killed && (t >= item.at || item.tween.lastTotal >= 0f))
                    item.tween.Goto(Math.Max(0f, Math.Min(item.tween.FullLength, t - item.at)));
            }
        }

        internal override void Rewind()
        {
            lastTime = -1f;
            foreach (Item item in items)
                item.tween?.Rewind();
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Item item in items)
                item.tween?.Kill();
        }
    }

    public static class DOTween
    {
        class Driver : MonoBehaviour
        {
            void Update() { Tick(Time.deltaTime); }
        }

        internal static readonly List<Tween> live = new List<Tween>();
        static Driver driver;

        public static Sequence Sequence() { return Register(new Sequence()); }

        /// <summary>Kills every tween there is now.</summary>
        public static void Clear()
        {
            foreach (Tween t in live.ToArray())
                t.Kill();
            live.Clear();
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                driver = go.AddComponent<Driver>();
                Object.DontDestroyOnLoad(go);
            }
            tween.createdFrame = Time.frameCount;
            live.Add(tween);
            return tween;
        }

        static void Tick(float dt)
        {
            if (dt <= 0f)
                return;
            foreach (Tween t in live.ToArray())
            {
                if (!t.killed && t.createdFrame != Time.frameCount)
                {
                    bool ok = false;
                    t.elapsed += dt;
                    Engine.Guard(() =>
                    {
                        t.Goto(t.elapsed);
                        ok = true;
                    });
                    if (!ok || (t.loops >= 0 && t.elapsed >= t.FullLength))
                        t.Kill();
                }
                if (t.killed)
                    live.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { return s.Add(s.lastStart = s.end, t, null); }

        public static Sequence Join(this Sequence s, Tween t) { return s.Add(s.lastStart, t, null); }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.Add(atPosition, t, null); }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.end += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return callback == null ? s : s.Add(s.end, null, callback); }

        /// <summary>loops -1 plays forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>One loop's length: for a sequence, what was appended so far.</summary>
        public static float Duration(this Tween t) { return t.Length; }

        public static void Kill(this Tween t) { t.Kill(); }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener Make(Object target, float duration, Func<bool, Action<float>> begin)
        {
            return DOTween.Register(new Tweener { target = target, duration = duration, begin = begin });
        }

        /// <summary>Tweens the axes of position, localPosition or localScale that mask selects, leaving the others alone.</summary>
        static Tweener Vec(Transform t, float dur, int what, Vector3 mask, Vector3 end, bool snap = false)
        {
            Func<Vector3> get = () => what == 0 ? t.position : what == 1 ? t.localPosition : t.localScale;
            return Make(t, dur, rel =>
            {
                Vector3 a = get(), b = a + Vector3.Scale(mask, rel ? end : end - a);
                return p =>
                {
                    Vector3 x = Vector3.Lerp(a, b, p), v = get();
                    if (snap)
                        x = new Vector3((float)Math.Round(x.x), (float)Math.Round(x.y), (float)Math.Round(x.z));
                    v += Vector3.Scale(mask, x - v);
                    if (what == 0)
                        t.position = v;
                    else if (what == 1)
                        t.localPosition = v;
                    else
                        t.localScale = v;
                };
            });
        }

        static readonly Vector3 X = new Vector3(1, 0, 0), Y = Vector3.up;

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) { return Vec(target, duration, 0, X, X * endValue); }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) { return Vec(target, duration, 0, Y, Y * endValue); }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) { return Vec(target, duration, 0, Vector3.one, endValue); }

        /// <summary>snapping rounds the value to whole numbers.</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vec(target, duration, 1, X, X * endValue, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) { return Vec(target, duration, 1, Y, Y * endValue); }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return Vec(target, duration, 2, Vector3.one, Vector3.one * endValue); }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return Vec(target, duration, 2, Y, Y * endValue); }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, duration, rel =>
            {
                Quaternion a = target.rotation, b = Quaternion.Euler(rel ? a.eulerAngles + endValue : endValue);
                return p => target.rotation = Quaternion.Slerp(a, b, p);
            });
        }

        /// <summary>Adds the change since the last frame, so it blends with other moves of the same object.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return Make(target, duration, rel =>
            {
                float done = 0f;
                return p =>
                {
                    target.localPosition += byValue * (p - done);
                    done = p;
                };
            });
        }

        /// <summary>Moves to endValue while y makes numJumps arcs of height jumpPower.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(1, numJumps);
            Tweener move = Make(target, duration, rel =>
            {
                Vector3 a = target.position, b = rel ? a + endValue : endValue;
                return p =>
                {
                    float f = p * jumps % 1f;
                    target.position = Vector3.Lerp(a, b, p) + Vector3.up * (jumpPower * 4f * f * (1f - f));
                };
            });
            return DOTween.Sequence().Append(move);
        }
    }

    public static class DOTweenModuleUI
    {
        static Tweener Tint(Graphic g, Color end, float duration, bool alphaOnly)
        {
            return ShortcutExtensions.Make(g, duration, rel =>
            {
                Color a = g.color;
                return p =>
                {
                    Color c = Color.Lerp(a, end, p);
                    g.color = alphaOnly ? new Color(g.color.r, g.color.g, g.color.b, c.a) : c;
                };
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration) { return Tint(target, new Color(0, 0, 0, endValue), duration, true); }

        public static Tweener DOFade(this Text target, float endValue, float duration) { return Tint(target, new Color(0, 0, 0, endValue), duration, true); }

        public static Tweener DOColor(this Text target, Color endValue, float duration) { return Tint(target, endValue, duration, false); }
    }
}
