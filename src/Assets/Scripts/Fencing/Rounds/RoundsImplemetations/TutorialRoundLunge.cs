/*
 * Builds a one-step tutorial for the ApprRun action taken from distance. It uses a landmark, a
 * movement point offset -0.7 from the opponent's transform, and a focused Special button. It
 * derives from TutorialRoundBase directly, so nothing is marked learned when the battle finishes.
 */
namespace Fencing
{
	public class TutorialRoundLunge : TutorialRoundBase
	{
		public TutorialRoundLunge(S.CampaignEventType battleMode) : base(battleMode)
		{
			var step = new TutorialRoundStepTryActionFromDist(
				this,
				2,
				new[]
				{
					S.BattleActionSlot.Special
				},
				false,
				S.BattleActionType.ApprRun);
			step.SetAiState(true, true);
			step.SetAiPreset("tutorial_fight_basics_3");
			step.SetLandmark(true);
			// Opponent is available here because base constructors run before this body.
			step.SetupMovementPoint(-0.7f, Opponent.transform);
			step.SetupObjective("tutorial_deal_hits_obj");
			step.SetupNotification("tutorial_hint_caption", "tutorial_fight_basics_special");
			step.SetTweenIgnoreTimeScaleOnPause(false);
			step.SetRoundEnding();
			step.SetActionButtonToFocus(S.BattleActionSlot.Special, false);

			Steps.Add(step);
		}

        public override string GetPlayerStyle()
        {
            return "classic";
        }
	}
}
