// Replacement for DOTween: tweens on transforms and graphics advanced once a frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only five eases, unlike DOTween's Ease enum, which has many more curves.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public abstract partial class Tween
    {
        internal UnityEngine.Object targetObject;
        internal float duration;
        internal float elapsed;
        internal bool isSpeedBased;
        internal Ease easeType = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool killed;

        public object target
        {
            get { return targetObject; }
        }

        // Reads the start value; a speed-based tween turns its speed into a duration here.
        internal abstract void Startup();

        internal abstract void Apply(float easedPosition);

        internal void Step(float deltaTime)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += deltaTime;
            // The small margin keeps summed frame times from ending a frame late.
            if (elapsed >= duration - 0.0001f)
            {
                Complete();
                return;
            }
            Apply(Evaluate(elapsed / duration));
        }

        internal void Complete()
        {
            if (killed)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            killed = true;
            Apply(1f);
            TweenManager.Remove(this);
            if (onComplete != null)
            {
                try
                {
                    onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween OnComplete callback error: " + e);
                }
            }
        }

        internal void Kill(bool complete)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                Complete();
                return;
            }
            killed = true;
            TweenManager.Remove(this);
        }

        float Evaluate(float t)
        {
            switch (easeType)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public abstract partial class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, float> distance;
        readonly T endValue;
        T startValue;

        public ValueTweener(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.targetObject = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.distance = distance;
        }

        internal override void Startup()
        {
            startValue = getter();
            if (isSpeedBased)
            {
                float speed = duration;
                duration = speed > 0 ? distance(startValue, endValue) / speed : 0;
            }
        }

        internal override void Apply(float easedPosition)
        {
            if (easedPosition >= 1f)
            {
                setter(endValue);
                return;
            }
            setter(lerp(startValue, endValue, easedPosition));
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.TweenStep += Step;
            Engine.Resetting += () => tweens.Clear();
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                // Safe mode: a tween whose target was destroyed is dropped without its callback.
                if (tween.targetObject == null)
                {
                    tween.killed = true;
                    tweens.Remove(tween);
                    continue;
                }
                tween.Step(dt);
            }
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && ReferenceEquals(tween.targetObject, target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static Tweener To(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var tween = new ValueTweener<Vector3>(target, getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => Vector3.Distance(a, b));
            Add(tween);
            return tween;
        }

        internal static Tweener To(UnityEngine.Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var tween = new ValueTweener<float>(target, getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => Mathf.Abs(b - a));
            Add(tween);
            return tween;
        }

        internal static Tweener To(UnityEngine.Object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            var tween = new ValueTweener<Color>(target, getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => Mathf.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g) + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a)));
            Add(tween);
            return tween;
        }
    }

    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease == Ease.Unset ? Ease.OutQuad : ease;
            }
            return t;
        }

        // With speed-based on, the duration given to the tween is read as units per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.isSpeedBased = isSpeedBased;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }
    }

    public static partial class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// This stub has no snapping argument, unlike DOTween's DOMove and DOLocalMoveX, which take
        /// an optional one.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOLocalMoveAxis(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOLocalMoveAxis(target, 1, endValue, duration);
        }

        static Tweener DOLocalMoveAxis(Transform target, int axis, float endValue, float duration)
        {
            return TweenManager.To(target, () => target.localPosition[axis], v =>
            {
                Vector3 p = target.localPosition;
                p[axis] = v;
                target.localPosition = p;
            }, endValue, duration);
        }

        // Kills every tween started on this target; with complete the tweens jump to their end and call OnComplete.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }
    }

    public static partial class ShortcutExtensions46
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return TweenManager.To(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
