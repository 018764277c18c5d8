/*
 * Plain realtime round in which every damage event from either side counts as a hit, using the
 * standard move rules; GetDescription fills MaxPoints into the event description's format string.
 */
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class StandardRound : RealtimeRound
    {
        public StandardRound(S.CampaignEventType battleMode) : base(battleMode)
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

        public override string GetDescription()
        {
            return string.Format(base.GetDescription(), MaxPoints);
        }
    }
}
