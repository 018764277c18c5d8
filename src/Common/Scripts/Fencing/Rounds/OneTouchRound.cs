using UnityEngine;

namespace Fencing
{
    // One touch decides the round: the first hit scores the point and ends it.
    public class OneTouchRound : RealtimeRound
    {
        public OneTouchRound(S.CampaignEventType battleMode) : base(battleMode)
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
            UpdatePoints();
            FinishRound();
        }
    }
}
