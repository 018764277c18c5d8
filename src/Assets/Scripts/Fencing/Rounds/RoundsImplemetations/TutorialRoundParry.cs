/*
 * Builds a one-step block tutorial: the player parries from the Defence slot against the
 * "tutorial_fight_basics_2" AI preset, the same preset TutorialRoundFightBasics uses. It records
 * no learned flag because it derives from TutorialRoundBase.
 */
namespace Fencing
{
	public class TutorialRoundParry : TutorialRoundBase
	{
		public TutorialRoundParry(S.CampaignEventType battleMode) : base(battleMode)
		{
			var step = new TutorialRoundStepTryBlock(
					this,
					2,
					new[]
					{
						S.BattleActionSlot.Defence
					},
					true,
					S.BattleActionType.Parry);
			step.SetAiState(true, true);
			step.SetDelayBeforeFreeze(0.6f);
			step.SetAiPreset("tutorial_fight_basics_2");
			step.SetupObjective("tutorial_block_hits_obj");
			step.SetupNotification("tutorial_hint_caption", "tutorial_fight_basics_block");
			step.SetRoundEnding();

			Steps.Add(step);
		}

        public override string GetPlayerStyle()
        {
            return "classic";
        }
	}
}
