// Stand-in for DOTween: tweens, delayed calls and sequences, advanced on the Unity stand-in's
// frames by a runner object kept across scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist in this stub; DOTween's Ease has many more.
    /// </summary>
    public enum Ease { OutQuad, OutBack }

    public class Tween
    {
        internal float duration, elapsed;
        internal bool done;
        internal TweenCallback onComplete;

        public void Kill() => done = true;

        /// <summary>Moves the tween to that time; at its end, onComplete is called once.</summary>
        internal virtual void Goto(float time)
        {
            if (done) return;
            Apply(duration <= 0 ? 1 : Math.Min(time / duration, 1));
            if (time < duration) return;
            done = true;
            onComplete?.Invoke();
        }

        internal virtual void Apply(float t) { }
    }

    public class Tweener : Tween
    {
        /// <summary>Takes the start values (swapped for a From tween) and gives the setter by eased time.</summary>
        internal Func<bool, Action<float>> begin;
        internal Action<float> setter;
        internal Ease ease;

        internal override void Apply(float t)
        {
            setter ??= begin(false);
            const float s = 1.70158f;
            setter(ease == Ease.OutBack ? (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1 : t * (2 - t));
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> parts = new List<(float, Tween)>();
        float lastAt;

        /// <summary>Plays the tween after everything added before it.</summary>
        public Sequence Append(Tween tween)
        {
            lastAt = duration;
            return Join(tween);
        }

        /// <summary>Plays the tween together with the one appended last.</summary>
        public Sequence Join(Tween tween)
        {
            DOTween.active.Remove(tween);
            parts.Add((lastAt, tween));
            duration = Math.Max(duration, lastAt + tween.duration);
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (var (at, tween) in parts.Where(p => time >= p.at)) tween.Goto(time - at);
            base.Goto(time);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static GameObject runner;

        internal static T Play<T>(T tween) where T : Tween
        {
            if (!runner)
            {
                runner = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runner);
                runner.AddComponent<DOTweenComponent>();
            }
            active.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Play(new Sequence());
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween tween in DOTween.active.ToList()) tween.Goto(tween.elapsed += Time.deltaTime);
            DOTween.active.RemoveAll(t => t.done);
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// ignoreTimeScale is ignored in this stub, unlike DOTween, where true makes the delay
        /// count unscaled time; here every tween advances by the fixed Time.deltaTime.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Play(new Tween { duration = delay, onComplete = callback });
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static Tweener SetEase(this Tweener tween, Ease ease)
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>Sets the target to the given value now and tweens back to where it was.</summary>
        public static Tweener From(this Tweener tween)
        {
            tween.setter = tween.begin(true);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            To(() => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(() => target.alpha, v => target.alpha = v, endValue, duration, (a, b, t) => a + (b - a) * t);

        static Tweener To<T>(Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp) =>
            DOTween.Play(new Tweener
            {
                duration = duration,
                begin = from =>
                {
                    T start = get(), end = endValue;
                    if (from)
                    {
                        (start, end) = (end, start);
                        set(start);
                    }
                    return t => set(lerp(start, end, t));
                }
            });
    }
}
