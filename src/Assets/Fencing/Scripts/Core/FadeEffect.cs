using System;
using System.Collections;
using UnityEngine;

namespace Fencing
{
    // Full-screen fade: FadeIn darkens the screen, FadeOut clears it, each after an optional delay and over
    // the given time (real time unless told otherwise); OnFadeComplete is raised when a fade ends.
    public class FadeEffect : MonoBehaviour
    {
        public event Action OnFadeComplete = () => { };

        [SerializeField]
        private CanvasGroup _canvasGroup;

        private Coroutine _fade;

        public void FadeIn(float duration, float delay = 0f, bool unscaledTime = true)
        {
            StartFade(1f, duration, delay, unscaledTime);
        }

        public void FadeOut(float duration, float delay = 0f, bool unscaledTime = true)
        {
            StartFade(0f, duration, delay, unscaledTime);
        }

        public void FadeInstantly()
        {
            StopFade();
            SetAlpha(1f);
        }

        private void StartFade(float target, float duration, float delay, bool unscaledTime)
        {
            StopFade();
            _fade = StartCoroutine(Fade(target, duration, delay, unscaledTime));
        }

        private void StopFade()
        {
            if (_fade != null)
            {
                StopCoroutine(_fade);
                _fade = null;
            }
        }

        private IEnumerator Fade(float target, float duration, float delay, bool unscaledTime)
        {
            if (delay > 0f)
            {
                float delayStart = Now(unscaledTime);
                while (Now(unscaledTime) - delayStart < delay)
                {
                    yield return null;
                }
            }

            SetBlocking(true);
            float from = _canvasGroup.alpha;
            float start = Now(unscaledTime);
            while (Now(unscaledTime) - start < duration)
            {
                SetAlpha(Mathf.Lerp(from, target, (Now(unscaledTime) - start) / duration));
                yield return null;
            }

            SetAlpha(target);
            _fade = null;
            OnFadeComplete();
        }

        private void SetAlpha(float alpha)
        {
            _canvasGroup.alpha = alpha;
            SetBlocking(alpha > 0f);
        }

        private void SetBlocking(bool blocking)
        {
            _canvasGroup.blocksRaycasts = blocking;
        }

        private static float Now(bool unscaledTime)
        {
            return unscaledTime ? Time.unscaledTime : Time.time;
        }
    }
}
