/*
 * Builds a one-step action tutorial: a counter-attack step using the Special slot and the Beat
 * action. The step ends the round and is the last one, so completing it finishes the round with
 * the player at EventData.MaxPoints. BattleFinished then records TaauntRiposte as learned.
 */
namespace Fencing
{
	public class TutorialRoundBeat : TutorialActionRoundBase
	{
		public TutorialRoundBeat(S.CampaignEventType battleMode) : base(battleMode)
		{
			var step = new TutorialRoundStepTryCounterAttack(
				this,
				2,
				new[]
				{
					S.BattleActionSlot.Special
				},
				true,
				S.BattleActionType.Beat);
			step.SetAiState(true, true);
			step.SetDelayBeforeFreeze(0.3f);
			step.SetupObjective("tutorial_counter_hits_obj");
			step.SetupNotification("tutorial_hint_caption", "tutorial_beat_hint_step_2");
			step.SetRoundEnding();

			Steps.Add(step);
		}

		protected override S.TutorialActionFlags GetTutorialActionFlag()
		{
			return S.TutorialActionFlags.TaauntRiposte;
		}

        public override string GetPlayerStyle()
        {
            return "str";
        }
	}
}
