// Replacement for Prime31 GoKitLite: Transform tweens (position, localPosition, scale), custom actions and
// chaining, advanced each frame over the engine stand-in's time by a hidden "[GoKitLite]" object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.GoKitLite
{
    public enum EaseType { Linear, QuadIn, QuadOut, QuadInOut, CubicIn, CubicOut, CubicInOut }

    public class GoKitLite : MonoBehaviour
    {
        public enum TweenType { Position, LocalPosition, Scale, Action }

        public class Tween
        {
            internal Transform transform;
            internal TweenType type;
            internal float duration, delay, elapsed;
            internal Vector3 start, target;
            internal bool isRelative, started;
            internal EaseType easeType = EaseType.Linear;
            internal Action<Transform, float> customAction;
            internal Action<Transform> onComplete;
            internal Tween nextTween;

            public Tween setEaseType(EaseType easeType)
            {
                this.easeType = easeType;
                return this;
            }

            public Tween setDelay(float delay)
            {
                this.delay = delay;
                return this;
            }

            public Tween setCompletionHandler(Action<Transform> handler)
            {
                onComplete = handler;
                return this;
            }

            // Queues a tween of the same transform that starts when this one completes; returns it.
            public Tween next(TweenType type, float duration, Vector3 target, bool isRelative = false)
            {
                nextTween = new Tween { transform = transform, type = type, duration = duration, target = target, isRelative = isRelative };
                return nextTween;
            }

            internal Vector3 Value
            {
                get { return type == TweenType.Position ? transform.position : type == TweenType.LocalPosition ? transform.localPosition : transform.localScale; }
                set
                {
                    if (type == TweenType.Position) transform.position = value;
                    else if (type == TweenType.LocalPosition) transform.localPosition = value;
                    else transform.localScale = value;
                }
            }

            // Returns true when done.
            internal bool Tick(float dt)
            {
                if (delay > 0f)
                {
                    delay -= dt;
                    if (delay > 0f)
                    {
                        return false;
                    }
                    dt = -delay;
                    delay = 0f;
                }
                if (!started)
                {
                    started = true;
                    if (type != TweenType.Action)
                    {
                        start = Value;
                        if (isRelative)
                        {
                            target += start;
                        }
                    }
                }
                elapsed += dt;
                bool done = elapsed >= duration - 1e-6f;
                float t = done ? 1f : Ease(easeType, elapsed / duration);
                if (type == TweenType.Action)
                {
                    customAction?.Invoke(transform, t);
                }
                else
                {
                    Value = done ? target : Vector3.LerpUnclamped(start, target, t);
                }
                return done;
            }
        }

        private static GoKitLite _instance;
        private readonly List<Tween> tweens = new List<Tween>();

        public static GoKitLite instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("[GoKitLite]") { hideFlags = HideFlags.HideAndDontSave };
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<GoKitLite>();
                }
                return _instance;
            }
        }

        public Tween positionTo(Transform trans, float duration, Vector3 target, bool isRelative = false) => Add(trans, TweenType.Position, duration, target, isRelative);
        public Tween localPositionTo(Transform trans, float duration, Vector3 target, bool isRelative = false) => Add(trans, TweenType.LocalPosition, duration, target, isRelative);
        public Tween scaleTo(Transform trans, float duration, Vector3 target, bool isRelative = false) => Add(trans, TweenType.Scale, duration, target, isRelative);

        // Calls action(transform, easedTime 0..1) each frame for the duration.
        public Tween customAction(Transform trans, float duration, Action<Transform, float> action)
        {
            Tween t = Add(trans, TweenType.Action, duration, Vector3.zero, false);
            t.customAction = action;
            return t;
        }

        private Tween Add(Transform trans, TweenType type, float duration, Vector3 target, bool isRelative)
        {
            var t = new Tween { transform = trans, type = type, duration = duration, target = target, isRelative = isRelative };
            tweens.Add(t);
            return t;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                // A tween whose transform was destroyed is dropped silently, with its chain.
                if (t.transform == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (!t.Tick(dt))
                {
                    continue;
                }
                tweens.Remove(t);
                if (t.nextTween != null)
                {
                    tweens.Add(t.nextTween);
                }
                try
                {
                    t.onComplete?.Invoke(t.transform);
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
        }

        private static float Ease(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.QuadIn: return t * t;
                case EaseType.QuadOut: return 1f - (1f - t) * (1f - t);
                case EaseType.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case EaseType.CubicIn: return t * t * t;
                case EaseType.CubicOut: return 1f - (1f - t) * (1f - t) * (1f - t);
                case EaseType.CubicInOut: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                default: return t;
            }
        }
    }
}
