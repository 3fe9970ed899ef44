// Stand-in for DOTween as src/ calls it: a tween moves its value over its duration, one step each
// frame of EngineLoop, then fires OnComplete. Also the empty UnityEngine.UI and UnityEngine.Events
// namespaces that some files name. Not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.Events { internal static class Namespace { } }

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutBack }
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);
    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal void Step(float dt)
        {
            elapsed += dt;
            float p = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
            apply(p);
            if (p >= 1f) { DOTween.active.Remove(this); onComplete?.Invoke(); }
        }
    }
    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static bool hooked;
        internal static Tweener Add(Action<float> apply, float duration)
        {
            if (!hooked || active.Count == 0) { EngineLoop.onFrame -= Tick; EngineLoop.onFrame += Tick; hooked = true; }
            Tweener t = new Tweener { apply = apply, duration = duration };
            active.Add(t);
            return t;
        }
        static void Tick() { foreach (Tween t in active.ToArray()) t.Step(Time.deltaTime); }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            Vector3 start = getter();
            return Add(p => setter(Vector3.LerpUnclamped(start, end, p)), duration);
        }
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            float start = getter();
            return Add(p => setter(start + (end - start) * p), duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored here, so every tween moves linearly, while DOTween shapes the motion
        /// with the chosen ease.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping flag is ignored here; in DOTween, a true value rounds the position to whole
        /// numbers on each step.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 end, float duration, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            return DOTween.Add(p => target.localPosition = Vector3.LerpUnclamped(start, end, p), duration);
        }
        public static Tweener DOMove(this Transform target, Vector3 end, float duration, bool snapping = false)
        {
            Vector3 start = target.position;
            return DOTween.Add(p => target.position = Vector3.LerpUnclamped(start, end, p), duration);
        }
        public static Tweener DOScale(this Transform target, Vector3 end, float duration)
        {
            Vector3 start = target.localScale;
            return DOTween.Add(p => target.localScale = Vector3.LerpUnclamped(start, end, p), duration);
        }
    }
}
