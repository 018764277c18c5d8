/*
 * Queued reward-card step that tweens the main card's upgrade slider linearly from one upgrade's
 * starting progress ratio to its current ratio, then writes the card's equivalent stats when it
 * finishes. The duration is scaled by how far the slider moves, and the time scale can be changed
 * while the tween runs.
 */
using DG.Tweening;

namespace Fencing
{
    internal class AdvanceSlider : RewardCardAction
    {
        private PestelLib.SharedLogic.Modules.UpgradeInfo _upgradeInfo;
        private Tweener _advanceTween;

        private RewardCardAnimationEntity _animationEntity;

        private float _currentValue;
        private float _duration;

        private float _timeScale = 1;

        public AdvanceSlider(RewardCardAnimationEntity animationEntity, PestelLib.SharedLogic.Modules.UpgradeInfo upgradeInfo, float duration)
            : base(animationEntity)
        {
            _animationEntity = animationEntity;

            _duration = duration;
            _upgradeInfo = upgradeInfo;

        }

        public override void Process()
        {
            // Casting to float avoids integer division. Example: StartingCurrent 2 of
            // StartingTarget 10 gives 0.2, and Current 7 of Target 10 gives 0.7, so a 0.5 s
            // duration becomes 0.5 × 0.5 = 0.25 s.
            var currentRatio = (float) _upgradeInfo.StartingCurrent / _upgradeInfo.StartingTarget;
            var nextRatio = (float) _upgradeInfo.Current / _upgradeInfo.Target;
            _duration *= nextRatio - currentRatio;

            // The slider is snapped to the starting ratio first, so the tween's getter reads it as
            // the start value.
            _animationEntity.RewardCardView.MainCardView.UpgradeSlider.value = currentRatio;

            _advanceTween = DOTween.To(() => { return _animationEntity.RewardCardView.MainCardView.UpgradeSlider.value; },
                    (x) => { _animationEntity.RewardCardView.MainCardView.UpgradeSlider.value = x; }, nextRatio, _duration)
                .SetEase(Ease.Linear)
                .Pause();

            // The tween was created paused, so the time scale and completion callback are attached
            // before playback begins.
            _advanceTween.timeScale = _timeScale;
            _advanceTween.OnComplete(OnComplete);
            _advanceTween.Play();
        }

        public override float TimeScale
        {
            get { return _timeScale; }
            set
            {
                _timeScale = value;
                if (_started)
                {
                    _advanceTween.timeScale = value;
                }
            }
        }

        public override void Dispose()
        {
            if (_advanceTween == null)
            {
                return;
            }
            _advanceTween.Kill();
        }

        protected override void OnComplete()
        {
            base.OnComplete();
            // Example: UpgradedQuantity 3 with Target 10 gives 13 when IsUpgraded, otherwise 3.
            _animationEntity.RewardCardContext.CardModel.ViewModel.MainCard.CardModel.SetEquivalentStats(_upgradeInfo.IsUpgraded  ? _upgradeInfo.UpgradedQuantity + _upgradeInfo.Target: _upgradeInfo.UpgradedQuantity);
        }
    }
}
