/*
 * Queued reward-card step that plays the upgrade card's animation through PlatAnimation and
 * completes when that animation reports its end. The Animator speed follows the step's time scale.
 */
namespace Fencing
{
    internal class PlayOverlayCards : RewardCardAction
    {
        private float _timeScale;

        public PlayOverlayCards(RewardCardAnimationEntity animationEntity)
            : base(animationEntity)
        {

        }

        public override void Process()
        {
            base.Process();
            UIRewardCardsSourceBindingUtils.PlatAnimation(_cardEntity.RewardCardView.UpgradeCard, OnComplete);
            // Runs after PlatAnimation, replacing the speed of 1 it sets with the stored time
            // scale.
            _cardEntity.RewardCardView.UpgradeCard.GetComponent<UnityEngine.Animator>().speed = _timeScale;
        }

        public override void Dispose()
        {
        }

        public override float TimeScale
        {
            get { return _timeScale; }
            set
            {
                _timeScale = value;
                if (_started)
                {
                    _cardEntity.RewardCardView.UpgradeCard.GetComponent<UnityEngine.Animator>().speed = value;
                }
            }
        }
    }
}
