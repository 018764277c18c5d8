// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions and the DO* shortcut extensions the game calls).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.Loops = loops == 0 ? 1 : loops;
            t.LoopKind = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.AutoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.Playing = false;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.To(() => target.localRotation, x => target.localRotation = x, endValue, duration);
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            var endValue = Quaternion.LookRotation(towards - target.position);
            return DOTween.To(() => target.rotation, x => target.rotation = x, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration);
        }

        // Reveals endValue over the time, the characters not yet reached keep the start text.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            var end = endValue ?? string.Empty;
            var tweener = new Core.TweenerCoreText(() => target.text, x => target.text = x, end, duration);
            return DOTween.Start(tweener);
        }
    }
}

namespace DG.Tweening.Core
{
    internal class TweenerCoreText : TweenerCore<string>
    {
        public TweenerCoreText(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
            : base(getter, setter, endValue, duration, Reveal)
        {
        }

        private static string Reveal(string start, string end, float t)
        {
            start = start ?? string.Empty;
            int count = (int)System.Math.Round(end.Length * System.Math.Max(0f, System.Math.Min(1f, t)));
            return end.Substring(0, count) + (start.Length > count ? start.Substring(count) : string.Empty);
        }
    }
}
