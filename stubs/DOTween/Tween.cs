// Stand-in for DOTween (namespace DG.Tweening): a small tween engine written from the game's calls,
// not DOTween's code. Every live tween advances once per frame on EngineHost.FrameUpdate, by
// Time.deltaTime, or by Time.unscaledDeltaTime after SetUpdate(true).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only these eight eases exist in this stub; DOTween's Ease enum has many more, such as InQuad
    /// or OutCubic.
    /// </summary>
    public enum Ease { Unset, Linear, InOutSine, OutQuad, InOutQuad, InCubic, InBack, OutBack }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// DOTween also offers WorldAxisAdd and LocalAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal object target;
        internal float duration, delay, delayLeft, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.Unset;
        internal AnimationCurve curve;
        internal bool unscaled, autoKill = true, paused, startupDone, complete, killed;
        internal TweenCallback onComplete, onUpdate;
        internal Action startup;       // reads the start value (after the delay)
        internal Action<float> apply;  // sets the value for an eased position

        internal void Step()
        {
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return;
            }
            if (paused || complete)
                return;
            float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0)
                    return;
                dt = -delayLeft;
                delayLeft = 0;
            }
            if (!startupDone)
            {
                startupDone = true;
                startup();
            }
            elapsed += dt;
            bool done = duration <= 0 || (loops >= 0 && elapsed >= duration * loops - 1e-5f);
            if (done)
                Set(Math.Max(loops, 1) - 1, 1);
            else
            {
                int loop = (int)(elapsed / duration + 1e-5f);
                Set(loop, Math.Max(elapsed / duration - loop, 0));
            }
            if (onUpdate != null)
                onUpdate();
            if (done)
                Finish();
        }

        void Set(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1 - t;
            // The curve is read at t in 0..1, unlike DOTween, which scales time to the curve's
            // last key, so a curve whose last key is at 2 plays only its first half here.
            apply(curve != null ? curve.Evaluate(t) : Evaluate(ease, t));
        }

        internal void Finish()
        {
            complete = true;
            if (autoKill)
                killed = true;
            if (onComplete != null)
                onComplete();
        }

        internal void DoKill(bool toEnd)
        {
            if (killed)
                return;
            if (toEnd && !complete)
            {
                if (!startupDone)
                {
                    startupDone = true;
                    startup();
                }
                Set(Math.Max(loops, 1) - 1, 1);
                Finish();
            }
            killed = true;
        }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (killed)
                return;
            if (changeDelayTo >= 0)
                delay = changeDelayTo;
            delayLeft = includeDelay ? delay : 0;
            elapsed = 0;
            complete = paused = false;
            if (startupDone)
                Set(0, 0);
        }

        static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return t * (2 - t); // Unset and OutQuad (DOTween's default ease)
            }
        }
    }

    /// <summary>
    /// Empty in this stub; DOTween's Tweener also has members such as ChangeEndValue.
    /// </summary>
    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.FrameUpdate += Update;
        }

        static void Update()
        {
            int n = tweens.Count;
            for (int i = 0; i < n && i < tweens.Count; i++)
            {
                Tween t = tweens[i];
                if (t.killed)
                    continue;
                try
                {
                    t.Step();
                }
                catch (Exception e)
                {
                    // DOTween's safe mode: a failing tween or callback is logged and dropped.
                    t.killed = true;
                    Debug.LogWarning("DOTween: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp)
        {
            Tweener tw = new Tweener { target = target, duration = duration };
            T start = default(T);
            tw.startup = () => start = getter();
            tw.apply = k => setter(lerp(start, endValue, k));
            tweens.Add(tw);
            return tw;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    t.DoKill(complete);
                    n++;
                }
            }
            return n;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, k) => (int)Math.Round(a + (b - a) * k));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.curve = animCurve;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.startupDone)
                t.delay = t.delayLeft = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    // Like DOTween, these accept a null tween (it is ignored).
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
                t.DoKill(complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
                t.paused = true;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t != null)
                t.DoRestart(includeDelay, changeDelayTo);
        }
    }
}
