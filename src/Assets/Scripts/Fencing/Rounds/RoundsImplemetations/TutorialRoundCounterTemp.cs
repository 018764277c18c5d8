/*
 * Builds a one-step action tutorial around a counter-attack step with the CounterTemp action. The
 * step is both round-ending and last, so completing it finishes the round with maximum points.
 * BattleFinished records ConterTempoAttack as learned.
 */
namespace Fencing
{
	public class TutorialRoundCounterTemp : TutorialActionRoundBase
	{
		public TutorialRoundCounterTemp(S.CampaignEventType battleMode) : base(battleMode)
		{
			var step = new TutorialRoundStepTryCounterAttack(
				this,
				2,
				new[]
				{
                    GetSelectedStyle() == "attack" ? S.BattleActionSlot.Defence : S.BattleActionSlot.Attack,
				},
				true,
				S.BattleActionType.CounterTemp);
			step.SetAiState(true, true);
			step.SetDelayBeforeFreeze(0.45f);
			step.SetupObjective("tutorial_counter_hits_obj");
			step.SetupNotification("tutorial_hint_caption", "tutorial_counter_temp_hint_step_2");
			step.SetRoundEnding();

			Steps.Add(step);
		}

		protected override S.TutorialActionFlags GetTutorialActionFlag()
		{
			return S.TutorialActionFlags.ConterTempoAttack;
		}

        public override string GetPlayerStyle()
        {
            return "mobility";
        }
    }
}
