// Stand-in for DOTween (DG.Tweening.DOTween and its enums): creates tweens and sequences that the hidden runner advances on the engine's frame loop.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutCubic,
        InOutCubic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum UpdateType
    {
        Normal
    }

    public enum ScrambleMode
    {
        None
    }

    public static class DOTween
    {
        public static bool defaultAutoKill = true;
        public static bool defaultTimeScaleIndependent;

        internal const Ease DefaultEase = Ease.OutQuad;

        public static void Init()
        {
            TweenManager.EnsureRunner();
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            TweenManager.Add(sequence);
            return sequence;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Start(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Start(new TweenerCore<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Start(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
        }

        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration)
        {
            return Start(new TweenerCore<Quaternion>(getter, setter, endValue, duration, Quaternion.SlerpUnclamped));
        }

        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration) { return To(getter, setter, Quaternion.Euler(endValue), duration); }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Start(new TweenerCore<Color>(getter, setter, endValue, duration, Color.LerpUnclamped));
        }

        internal static Tweener Start(Tweener tweener)
        {
            TweenManager.Add(tweener);
            return tweener;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T newValue);
}
