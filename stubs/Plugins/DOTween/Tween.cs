// Replacement for DOTween (DG.Tweening) core: Tween/Tweener, easing, and the hidden "[DOTween]" manager
// that advances every live tween each frame over the engine stand-in's time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease
    {
        /// <summary>
        /// Only these eases exist here, whereas DOTween also has Expo, Circ, Quart, Quint, Elastic
        /// and Flash eases, among others.
        /// </summary>
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal float duration, delay;
        internal double elapsed, delayLeft;
        internal int loops = 1, completedLoops, createdFrame;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started, complete, autoKill = true, unscaled, relative;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;
        public object id;
        public object target;

        // Captures the start value (and the relative end) when the tween first runs.
        internal abstract void Setup();
        // Applies the eased position in the current loop; loop counts whole cycles for LoopType.Incremental.
        internal abstract void Apply(float eased, int loop);

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal void Advance(double dt)
        {
            if (!active || !playing || complete)
            {
                return;
            }
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0)
                {
                    return;
                }
                dt = -delayLeft;
                delayLeft = 0;
            }
            Begin();
            elapsed += dt;
            while (active && !complete)
            {
                if (elapsed < duration - 1e-6)
                {
                    ApplyAt((float)(elapsed / duration));
                    DOTween.Call(onUpdate);
                    return;
                }
                ApplyAt(1f);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    DOTween.Call(onUpdate);
                    Finish();
                    return;
                }
                DOTween.Call(onStepComplete);
                elapsed = duration > 0 ? elapsed - duration : 0;
                if (duration <= 0)
                {
                    return;
                }
            }
        }

        private void Begin()
        {
            if (!started)
            {
                started = true;
                Setup();
                DOTween.Call(onStart);
            }
        }

        private void ApplyAt(float fraction)
        {
            bool back = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            Apply(Easing.Evaluate(ease, back ? 1f - fraction : fraction), loopType == LoopType.Incremental ? completedLoops : 0);
        }

        private void Finish()
        {
            complete = true;
            playing = false;
            DOTween.Call(onStepComplete);
            DOTween.Call(onComplete);
            if (autoKill)
            {
                Kill();
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            if (active)
            {
                active = false;
                playing = false;
                DOTween.Call(onKill);
            }
        }

        // Jumps to the end value of the last loop (of the current one when looping forever) and completes.
        public void Complete()
        {
            if (!active || complete)
            {
                return;
            }
            Begin();
            // With loops at -1 this still ends the tween on the current loop's end value, whereas
            // DOTween's Complete has no effect on a tween that loops forever.
            if (loops > 0)
            {
                completedLoops = loops - 1;
            }
            ApplyAt(1f);
            completedLoops++;
            Finish();
        }

        /// <summary>
        /// Play and Pause return nothing here, whereas DOTween's Play and Pause return the tween so
        /// that calls can be chained.
        /// </summary>
        public void Play()
        {
            if (active && !complete)
            {
                playing = true;
            }
        }

        public void Pause()
        {
            playing = false;
        }

        /// <summary>
        /// Takes no arguments and always replays the delay, which matches DOTween's Restart only
        /// with its defaults; there is no way here to skip the delay or change it.
        /// </summary>
        public void Restart()
        {
            if (!active)
            {
                return;
            }
            completedLoops = 0;
            if (started)
            {
                Apply(Easing.Evaluate(ease, 0f), 0);
            }
            elapsed = 0;
            delayLeft = delay;
            complete = false;
            playing = true;
        }

        public bool IsActive() => active;
        public bool IsPlaying() => active && playing && !complete;
        public bool IsComplete() => complete;
        public float Duration(bool includeLoops = true) => includeLoops && loops != 1 ? (loops < 0 ? float.PositiveInfinity : duration * loops) : duration;
        /// <summary>
        /// Takes no includeLoops argument and gives only the time within the current loop, since
        /// elapsed drops by one duration at each loop end; DOTween's Elapsed counts every completed
        /// loop by default.
        /// </summary>
        public float Elapsed() => (float)elapsed;

        // Yields in a coroutine until the tween completes or is killed.
        public CustomYieldInstruction WaitForCompletion() => new CompletionWait(this);

        private sealed class CompletionWait : CustomYieldInstruction
        {
            private readonly Tween tween;
            public CompletionWait(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween.active && !tween.complete && !tween.TargetGone;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action setup;
        private readonly Action<float, int> apply;

        private Tweener(Action setup, Action<float, int> apply)
        {
            this.setup = setup;
            this.apply = apply;
        }

        internal override void Setup() => setup();
        internal override void Apply(float eased, int loop) => apply(eased, loop);

        // A tween of a value from its current one (read when the tween starts) to end.
        internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            T from = default, to = end;
            Tweener t = null;
            t = new Tweener(() =>
            {
                from = getter();
                to = t.relative ? add(from, end) : end;
            }, (eased, loop) => setter(loop == 0 && eased == 1f ? to : loop == 0 && eased == 0f ? from : lerp(from, to, eased + loop)));
            t.duration = Math.Max(0f, duration);
            DOTween.Add(t);
            return t;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static Runner runner;

        public static Ease defaultEaseType = Ease.OutQuad;

        /// <summary>
        /// Only float, Vector3 and Color values can be tweened here, whereas DOTween's To has
        /// overloads for many more value types.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Tweener.Create(getter, setter, endValue, duration, Mathf.LerpUnclamped, (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweener.Create(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Tweener.Create(getter, setter, endValue, duration, Color.LerpUnclamped, (a, b) => a + b);

        // Kills the tweens whose target or id is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static void Add(Tween t)
        {
            // The manager goes only when the whole world is reset: tweens of the old world go with it.
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            t.ease = defaultEaseType;
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                lock (EngineHost.Errors)
                {
                    EngineHost.Errors.Add(e);
                }
                Debug.LogException(e);
            }
        }

        private sealed class Runner : MonoBehaviour
        {
            private void Update()
            {
                // Tweens start on the frame after the one they were made in.
                foreach (Tween t in tweens.ToArray())
                {
                    if (t.active && t.TargetGone)
                    {
                        t.active = false;
                    }
                    else if (t.createdFrame != Time.frameCount)
                    {
                        t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                    }
                }
                tweens.RemoveAll(t => !t.active);
            }
        }
    }

    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.OutBack: return 1f - Evaluate(Ease.InBack, 1f - t);
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2f * t) / 2f : 0.5f + Evaluate(Ease.OutBack, 2f * t - 1f) / 2f;
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
                default: return 1f - (1f - t) * (1f - t); // OutQuad, DOTween's default
            }
        }

        // Four parabolic hops, each lower than the last, landing on 1.
        private static float Bounce(float t)
        {
            const float k = 7.5625f, d = 2.75f;
            if (t < 1f / d) return k * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }
}
