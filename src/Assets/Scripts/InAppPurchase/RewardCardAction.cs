/*
 * Abstract base for queued reward-card animation steps. It shares one card entity with its
 * subclasses and requires each of them to expose an adjustable time scale.
 */
using Fencing.ActionQueue;


namespace Fencing
{
    internal abstract class RewardCardAction : ActionBase, ITimeScalable
    {

        protected RewardCardAnimationEntity _cardEntity;

        protected RewardCardAction(RewardCardAnimationEntity animationEntity)
        {
            _cardEntity = animationEntity;
        }

        public abstract float TimeScale { get; set; }
    }
}
