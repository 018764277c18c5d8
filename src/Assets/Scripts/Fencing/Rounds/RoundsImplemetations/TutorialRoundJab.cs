/*
 * Builds a one-step tutorial for the Jab attack with the Attack button focused. It derives from
 * TutorialRoundBase directly, so no learned flag is recorded at battle end. Completing the
 * round-ending step gives the player EventData.MaxPoints.
 */
namespace Fencing
{
	public class TutorialRoundJab : TutorialRoundBase
	{
		public TutorialRoundJab(S.CampaignEventType battleMode) : base(battleMode)
		{
			var step = new TutorialRoundStepTryAttackAction(
					this,
					2,
					new[]
					{
						S.BattleActionSlot.Attack
					},
					false,
					S.BattleActionType.Jab);
			step.SetAiState(true, true);
			step.SetActionButtonToFocus(S.BattleActionSlot.Attack, true);
			step.SetAiPreset("tutorial_fight_basics_1");
			step.SetupObjective("tutorial_deal_hits_obj");
			step.SetupNotification("tutorial_hint_caption", "tutorial_fight_basics_attack");
			step.SetRoundEnding();

			Steps.Add(step);
		}

        public override string GetPlayerStyle()
        {
            return "classic";
        }
	}
}
