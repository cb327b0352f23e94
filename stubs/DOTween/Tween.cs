// Stand-in for DOTween (DG.Tweening): a tween records its settings and callbacks and, once its
// delay has passed, plays over its duration with its ease and loops, ticked each frame by a hidden
// object of the scene (see TweenDriver).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum UpdateType
    {
        Normal,
        Late,
        Fixed,
    }

    /// <summary>The settings of a tween; SetAs copies them from a tween or a set of params onto another tween.</summary>
    public class TweenParams
    {
        public object id;
        public object target;
        public float delay;
        public Ease easeType;
        public EaseFunction customEase;
        /// <summary>Recorded only: the stand-in's curve has no keys to ease by.</summary>
        public AnimationCurve easeCurve;
        public float easeOvershootOrAmplitude = 1.70158f;
        public float easePeriod;
        /// <summary>How many times the tween plays; -1 plays until it is killed.</summary>
        public int loops = 1;
        public LoopType loopType;
        public bool autoKill = true;
        public bool isRecyclable;
        public bool isRelative;
        public bool isSpeedBased;
        public UpdateType updateType;
        /// <summary>Plays on unscaled time.</summary>
        public bool isIndependentUpdate;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        public TweenCallback onPause;
        public TweenCallback onPlay;
        public TweenCallback onRewind;
        public TweenCallback onStart;
        public TweenCallback onStepComplete;
        public TweenCallback onUpdate;
        public TweenCallback onWaypointChange;

        internal void CopyTo(TweenParams other)
        {
            foreach (FieldInfo field in typeof(TweenParams).GetFields())
            {
                field.SetValue(other, field.GetValue(this));
            }
        }
    }

    public abstract class Tween : TweenParams
    {
        internal float duration;
        private float _elapsed;
        private int _loopsDone;
        private bool _started;

        /// <summary>Sets the value for the eased fraction of the way, 0 to 1.</summary>
        internal abstract void Apply(float eased);

        /// <summary>
        /// Advances the tween: OnPlay and OnStart once the delay has passed, the value and OnUpdate
        /// every tick, OnStepComplete at the end of each loop, and at the last one OnComplete and,
        /// with autoKill, OnKill. A Yoyo loop of odd number plays back.
        /// </summary>
        internal void Tick(float delta)
        {
            _elapsed += delta;
            float time = _elapsed - delay;
            if (time < 0f)
            {
                return;
            }
            if (!_started)
            {
                _started = true;
                onPlay?.Invoke();
                onStart?.Invoke();
            }
            int total = loops < 0 ? int.MaxValue : Math.Max(loops, 1);
            int done = duration > 0f ? (int)Math.Min(time / duration, total) : total;
            bool complete = done >= total;
            int loop = complete ? total - 1 : done;
            float position = complete ? 1f : (time - done * duration) / duration;
            Apply(Evaluate(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - position : position));
            onUpdate?.Invoke();
            for (; _loopsDone < done; _loopsDone++)
            {
                onStepComplete?.Invoke();
            }
            if (complete)
            {
                TweenDriver.Remove(this);
                onComplete?.Invoke();
                if (autoKill)
                {
                    onKill?.Invoke();
                }
            }
        }

        /// <summary>The ease of a fraction of the duration; Unset eases as OutQuad, DOTween's default.</summary>
        private float Evaluate(float t)
        {
            if (customEase != null)
            {
                return customEase(t * duration, duration, easeOvershootOrAmplitude, easePeriod);
            }
            switch (easeType)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                default:
                    return t * (2f - t);
            }
        }
    }

    /// <summary>Ticks the playing tweens in its Update; it lives on a hidden object made on the first tween.</summary>
    internal class TweenDriver : MonoBehaviour
    {
        private static TweenDriver _instance;
        private readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenDriver>();
            }
            _instance._tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            if (_instance != null)
            {
                _instance._tweens.Remove(tween);
            }
        }

        private void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                tween.Tick(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of a value of type T1 to an end value of type T2, with the plug-in's options.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tween where TPlugOptions : struct
    {
        public T2 endValue;
        public TPlugOptions plugOptions;
        internal Action<float> setter;

        internal override void Apply(float eased)
        {
            setter(eased);
        }
    }
}
