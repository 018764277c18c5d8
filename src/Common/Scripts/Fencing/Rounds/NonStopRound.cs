using UnityEngine;

namespace Fencing
{
    // The fight does not stop after a hit: every hit is a point, the round ends at the points limit or on time.
    public class NonStopRound : RealtimeRound
    {
        public NonStopRound(S.CampaignEventType battleMode) : base(battleMode)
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

        public override void AddPlayerHit(BattleAction battleAction)
        {
            base.AddPlayerHit(battleAction);
            ++Player.Points;
            FinishOnMaxPoints();
        }

        public override void AddOpponentHit(BattleAction battleAction)
        {
            base.AddOpponentHit(battleAction);
            ++Opponent.Points;
            FinishOnMaxPoints();
        }

        protected override void HitsOnChange()
        {
        }

        private void FinishOnMaxPoints()
        {
            if (IsMaxPoints)
            {
                FinishRound();
            }
        }
    }
}
