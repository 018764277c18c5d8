/*
 * Builds a one-step action tutorial: a counter-attack step using the NullBlockCounter action from
 * the Defence slot. The step ends the round and, being last, grants maximum points. BattleFinished
 * records BaseParryRiposte as learned.
 */
namespace Fencing
{
	public class TutorialRoundRiposte : TutorialActionRoundBase
	{
		public TutorialRoundRiposte(S.CampaignEventType battleMode) : base(battleMode)
		{
			var step = new TutorialRoundStepTryCounterAttack(
				this,
				2,
				new[]
				{
					S.BattleActionSlot.Defence
				},
				true,
				S.BattleActionType.NullBlockCounter);
			step.SetAiState(true, true);
			step.SetDelayBeforeFreeze(0.45f);
			step.SetupObjective("tutorial_block_hits_obj");
			step.SetupNotification("tutorial_hint_caption", "tutorial_riposte_hint_step_2");
			step.SetRoundEnding();

			Steps.Add(step);
		}

		protected override S.TutorialActionFlags GetTutorialActionFlag()
		{
			return S.TutorialActionFlags.BaseParryRiposte;
		}

        public override string GetPlayerStyle()
        {
            return "tactic";
        }
	}
}
