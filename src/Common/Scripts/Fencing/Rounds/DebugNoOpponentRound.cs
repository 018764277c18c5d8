using UnityEngine;

namespace Fencing
{
    // Debug fight against an idle opponent: its AI is off and its body hidden for the battle.
    public class DebugNoOpponentRound : RealtimeRound
    {
        private readonly AIMode _defaultAiMode;

        public DebugNoOpponentRound(S.CampaignEventType battleMode) : base(battleMode)
        {
            MovesInteractionRules = new MovesInteractionRulesStandard();
            _defaultAiMode = Opponent.BrainMode;
            Opponent.BrainMode = AIMode.Off;
        }

        public override bool ReplayAvailable
        {
            get { return false; }
        }

        public override bool IsJudgeVOEnabled()
        {
            return false;
        }

        public override void PrepareForBattle()
        {
            base.PrepareForBattle();
            if (Opponent.BodyConstructor != null)
            {
                Opponent.BodyConstructor.SetEnabled(false);
            }
        }

        protected override void OnPlayerDealsDamage(BattleAction battleAction, Collider hitBox)
        {
            AddPlayerHit(battleAction);
        }

        protected override void OnOpponentDealsDamage(BattleAction battleAction, Collider hitBox)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            Opponent.BrainMode = _defaultAiMode;
            if (Opponent.BodyConstructor != null)
            {
                Opponent.BodyConstructor.SetEnabled(true);
            }
        }
    }
}
