/*
 * Queued reward-card step that plays the main card's animation through PlatAnimation and completes
 * when the animation's end notification fires. The Animator speed is tied to the step's time
 * scale.
 */
namespace Fencing
{
    internal class ShowCard : RewardCardAction
    {
        private float _timeScale;

        public ShowCard(RewardCardAnimationEntity animationEntity)
            : base(animationEntity)
        {

        }

        public override void Process()
        {
            base.Process();
            UIRewardCardsSourceBindingUtils.PlatAnimation(_cardEntity.RewardCardView.MainCard, OnComplete);
            // Set after PlatAnimation, replacing its speed of 1 with the stored time scale.
            _cardEntity.RewardCardView.MainCard.GetComponent<UnityEngine.Animator>().speed = _timeScale;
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
                    _cardEntity.RewardCardView.MainCard.GetComponent<UnityEngine.Animator>().speed = value;
                }
            }
        }
    }
}
