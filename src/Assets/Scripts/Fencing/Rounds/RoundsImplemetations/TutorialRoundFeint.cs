/*
 * Builds a one-step action tutorial in which the player performs a Feint from the Special slot,
 * whose button is focused. The only step ends the round, and BattleFinished records
 * BaseAttackFeint as learned.
 */
namespace Fencing
{
	public class TutorialRoundFeint : TutorialActionRoundBase
	{
		public TutorialRoundFeint(S.CampaignEventType battleMode) : base(battleMode)
		{
			var step = new TutorialRoundStepTryAttackAction(
				this,
				2,
				new[]
				{
					S.BattleActionSlot.Special
				},
				false,
				S.BattleActionType.Feint);
			step.SetAiState(true, true);
			step.SetActionButtonToFocus(S.BattleActionSlot.Special, true);
			step.SetupObjective("tutorial_deal_hits_obj");
			step.SetupNotification("tutorial_hint_caption", "tutorial_feint_hint_step_2");
			step.SetRoundEnding();

			Steps.Add(step);
		}

		protected override S.TutorialActionFlags GetTutorialActionFlag()
		{
			return S.TutorialActionFlags.BaseAttackFeint;
		}

        public override string GetPlayerStyle()
        {
            return "tactic";
        }
	}
}
