using UnityEngine;

namespace Fencing
{
    // Hits never end the round: it runs for its whole time and the one with more hits takes the point.
    public class InfiniteHitsRound : RealtimeRound
    {
        public InfiniteHitsRound(S.CampaignEventType battleMode) : base(battleMode)
        {
            MovesInteractionRules = new MovesInteractionRulesStandard();
        }

        protected override void OnPlayerDealsDamage(BattleAction battleAction, Collider hitBox)
        {
            AddPlayerHit(battleAction);
        }

        protected override void OnOpponentDealsDamage(BattleAction battleAction, Collider hitBox)
        {
            AddOpponentHit(battleAction);
        }

        protected override void HitsOnChange()
        {
        }

        protected override void OnTimeRunsOut()
        {
            UpdatePoints();
            base.OnTimeRunsOut();
        }
    }
}
