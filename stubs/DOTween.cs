// Stand-in for DOTween (DG.Tweening) with its uGUI shortcuts: tweens and sequences driven by the engine's simulated clock.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only some of DOTween's eases; the real enum also has Quart, Quint, Expo, Circ,
    /// Elastic, Back, Bounce and others.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float position;            // time played, delay included
        internal Ease ease = DOTween.defaultEaseType;
        internal TweenCallback onComplete;
        internal bool active = true, playing = true, started, complete, autoKill = true;

        internal virtual float Duration { get { return duration; } }
        internal abstract void Startup();
        internal abstract void Apply(float time, bool callbacks);

        // Moves the tween to position p; the start value is taken when the delay is over.
        internal void Goto(float p, bool ownCallback, bool innerCallbacks)
        {
            position = p;
            // Once complete, Goto returns at once, so a finished tween can't be rewound or
            // replayed here, unlike DOTween's Rewind and Restart.
            if (complete || p < delay) return;
            if (!started) { started = true; Startup(); }
            float local = Math.Min(p - delay, Duration);
            Apply(local, innerCallbacks);
            if (local >= Duration && !complete && active)
            {
                complete = true;
                if (ownCallback && onComplete != null) onComplete();
            }
        }

        internal bool TargetDestroyed()
        {
            var o = target as UnityEngine.Object;
            return target != null && o == null;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float halfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * halfPi);
                case Ease.OutSine: return MathF.Sin(t * halfPi);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                default: return -t * (t - 2f);   // OutQuad, DOTween's default ease
            }
        }
    }

    public abstract class Tweener : Tween { }

    // A tween of one value between the getter's value at start and an end value.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T endValue;
        T startValue;

        internal TweenerCore(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup() { startValue = getter(); }

        internal override void Apply(float time, bool callbacks)
        {
            if (TargetDestroyed()) return;
            float t = duration <= 0f ? 1f : time / duration;
            setter(t >= 1f ? endValue : lerp(startValue, endValue, Evaluate(ease, t)));
        }
    }

    // Runs its tweens, intervals and callbacks one after another.
    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }

        readonly List<Item> items = new List<Item>();
        float total;

        /// <summary>
        /// The ease is set, but Apply never passes time through Evaluate, so SetEase on a Sequence
        /// has no effect here; DOTween eases a sequence's whole timeline.
        /// </summary>
        internal Sequence() { ease = Ease.Linear; }

        internal override float Duration { get { return total; } }
        internal override void Startup() { }

        internal void Add(Tween t)
        {
            DOTween.Remove(t);
            items.Add(new Item { at = total, tween = t });
            total += t.delay + t.Duration;
        }

        internal void AddInterval(float interval) { total += interval; }
        internal void AddCallback(TweenCallback callback) { items.Add(new Item { at = total, callback = callback }); }

        internal override void Apply(float time, bool callbacks)
        {
            foreach (var item in items)
            {
                if (!active || time < item.at) break;
                if (item.tween != null) item.tween.Goto(time - item.at, callbacks, callbacks);
                else if (!item.fired)
                {
                    item.fired = true;
                    if (callbacks && item.callback != null) item.callback();
                }
            }
        }
    }

    public class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }
        internal static void Remove(Tween t) { tweens.Remove(t); }

        public static DG.Tweening.Sequence Sequence() { return Add(new DG.Tweening.Sequence()); }

        // Called by the engine once per frame after LateUpdate: advances every playing tween.
        internal static void Tick(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetDestroyed()) { Kill(t, false); continue; }
                if (!t.playing) continue;
                try { t.Goto(t.position + deltaTime, true, true); }
                catch (Exception e) { Debug.LogException(e); Kill(t, false); continue; }
                if (t.complete && t.autoKill) Kill(t, false);
            }
        }

        internal static void Complete(Tween t, bool withCallbacks)
        {
            if (!t.active || t.complete) return;
            t.Goto(t.delay + t.Duration, true, withCallbacks);
            if (t.autoKill) Kill(t, false);
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (!t.active) return;
            if (complete) Complete(t, false);
            t.active = false;
            t.playing = false;
            tweens.Remove(t);
        }

        /// <summary>
        /// Only the target is compared. DOTween also matches a tween's id set with SetId, which
        /// this stub lacks, and it does not treat a component's gameObject or transform as the same
        /// target.
        /// </summary>
        static bool Matches(Tween t, object target)
        {
            if (t.target == null) return false;
            if (ReferenceEquals(t.target, target)) return true;
            var c = target as Component;
            return c != null && (ReferenceEquals(t.target, c.gameObject) || ReferenceEquals(t.target, c.transform));
        }

        // Completes the running tweens whose target is the given object (for a Component also its gameObject and transform).
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && Matches(t, targetOrId)) { Complete(t, withCallbacks); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all) Kill(t, complete);
            return all.Length;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t.active) t.playing = true; return t; }
        public static void Kill(this Tween t, bool complete = false) { DOTween.Kill(t, complete); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { s.Add(t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.AddInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddCallback(callback); return s; }
    }

    static class Lerp
    {
        internal static float Float(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 Vec2(Vector2 a, Vector2 b, float t) { return new Vector2(Float(a.x, b.x, t), Float(a.y, b.y, t)); }
        internal static Vector3 Vec3(Vector3 a, Vector3 b, float t) { return new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t)); }
        internal static Vector2 Snap(Vector2 v) { return new Vector2(MathF.Round(v.x), MathF.Round(v.y)); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vec3));
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, Lerp.Float));
        }

        public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target, withCallbacks); }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp.Float));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, Lerp.Float));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOFade((Graphic)target, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new TweenerCore<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = snapping ? Lerp.Snap(v) : v, endValue, duration, Lerp.Vec2));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new TweenerCore<float>(target, () => target.anchoredPosition.x,
                v => { var p = target.anchoredPosition; p.x = snapping ? MathF.Round(v) : v; target.anchoredPosition = p; }, endValue, duration, Lerp.Float));
        }
    }
}
