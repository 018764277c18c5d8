/*
 * Queued reward-card step that puts a zero-width expander into the card's slot among its siblings.
 * It then tweens the expander's width to the card's expected width over the card's expected
 * duration, and the step completes when the tween ends.
 */
using DG.Tweening;
using NData;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    internal class Expand : RewardCardAction
    {
        private RectTransform _expander;
        private float _widght;
        private float _duration;

        private Tweener _delimeterExpandTween;

        private float _timeScale = 1;

        public Expand(RewardCardAnimationEntity animationEntity, RectTransform expander) : base(animationEntity)
        {
            _expander = expander;
        }

        public override void Process()
        {
            // Width restarts at zero on every run, while the current height is kept.
            _expander.sizeDelta = new Vector2(0, _expander.sizeDelta.y);
            _expander.SetParent(_cardEntity.RewardCardRoot.transform.parent, false);
            _expander.transform.localPosition = new Vector3(0, 0, -200);

            // Taking the card root's sibling index inserts the expander at the card's position
            // under the same parent, which shifts the card one place later.
            _expander.transform.SetSiblingIndex(_cardEntity.RewardCardRoot.transform.GetSiblingIndex());

            _expander.gameObject.SetActive(true);

            // The card root must carry an ExpectedSizeBeh, which supplies both the target width
            // and the duration.
            ExpectedSizeBeh entityExpectedSize = _cardEntity.RewardCardRoot.GetComponent<ExpectedSizeBeh>();

            _delimeterExpandTween = DOTween.To(() => { return _expander.sizeDelta.x; },
                    x =>
                    {
                        _expander.sizeDelta = new Vector2(x, _expander.sizeDelta.y);
                    }, entityExpectedSize.ExpectedSize.x,
                    entityExpectedSize.ExpectedDuration).SetTarget(_expander.gameObject)
                .SetEase(Ease.Linear)
                .Pause();

            _delimeterExpandTween.timeScale = _timeScale;
            _delimeterExpandTween.OnComplete(OnComplete);
            _delimeterExpandTween.Play();
        }


        public override float TimeScale
        {
            get { return _timeScale; }
            set
            {
                _timeScale = value;
                // Before Process has run, the value is only stored, and it is applied when the
                // tween is created.
                if (_started)
                {
                    _delimeterExpandTween.timeScale = value;
                }
            }
        }

        public override void Dispose()
        {
            if (_delimeterExpandTween == null)
            {
                return;
            }
            _delimeterExpandTween.Kill();
        }
    }
}
