/*
 * Slides a RectTransform between a hidden anchored position 60 units down and a visible one at
 * zero, using 0.5 s DOTween tweens. Show slides it in and schedules a hide after 3 seconds,
 * restarting that timer on each call. ExtendVisibleDuration restarts it only once the slide-in has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Fencing
{
    public class SliderAutoHide : MonoBehaviour
    {
        [SerializeField] private RectTransform _rectTransform;
        Vector2 _hiddenPosition = new Vector2(0, -60);
        Vector2 _visiblePosition = new Vector2(0, 0);

        private Coroutine _hideCoroutine;

        private Tweener _tweener;

        /// <summary>
        /// This is set only when a tween completes, so it stays false while the slider is still
        /// moving in.
        /// </summary>
        private bool _visible;

        private void OnEnable()
        {
            // Each enable snaps the slider to hidden without animating.
            _rectTransform.anchoredPosition = _hiddenPosition;
        }

        private void OnDestroy()
        {
            KillTweener();
        }

        public void ExtendVisibleDuration()
        {
            // Calls during the slide-in, or while hidden, are ignored. A fully shown slider has
            // its slide-in replayed from its current spot and its 3 s timer restarted.
            if (_visible)
            {
                Show();
            }
        }

        public void Show()
        {
            KillTweener();
            _tweener = DOTween.To(
                GetCurrentSliderPosition,
                SetNewSliderPosition,
                _visiblePosition,
                .5f
            ).OnComplete(() =>
            {
                _visible = true;
            });

            // Any pending hide is cancelled, so the 3 s count starts again from this call.
            if (_hideCoroutine != null)
                StopCoroutine(_hideCoroutine);

            // Unity cannot start a coroutine on an inactive object. In that case the slider slides
            // in but has no scheduled hide.
            if(gameObject.activeInHierarchy)
                _hideCoroutine = StartCoroutine(Hide()); 
        }

        private void KillTweener()
        {
            _tweener?.Kill();
        }

        IEnumerator Hide()
        {
            yield return new WaitForSeconds(3);
            // The slide-in tween is stopped before sliding out, so the two tweens do not fight
            // over the position.
            KillTweener();
            HideNow();
        }

        Vector2 GetCurrentSliderPosition()
        {
            return _rectTransform.anchoredPosition;
        }

        void SetNewSliderPosition(Vector2 pNewValue)
        {
            _rectTransform.anchoredPosition = pNewValue;
        }

        public void HideNow()
        {
            // This replaces _tweener without killing the tween it held before.
            _tweener = DOTween.To(
                GetCurrentSliderPosition,
                SetNewSliderPosition,
                _hiddenPosition,
                .5f
            ).OnComplete(() =>
            {
                _visible = false;
            }); ;
        }
    }
}
