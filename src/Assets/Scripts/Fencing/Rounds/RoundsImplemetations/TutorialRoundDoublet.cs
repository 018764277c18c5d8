/*
 * Builds a one-step action tutorial for the Doublet attack, recorded as BaseAttackTempo when the
 * battle finishes. Unlike the counter rounds, it uses an attack step with a landmark and a
 * movement point tied to the opponent. It also focuses the Attack button, and the step ends the
 * round.
 */
namespace Fencing
{
	public class TutorialRoundDoublet : TutorialActionRoundBase
	{
		public TutorialRoundDoublet(S.CampaignEventType battleMode) : base(battleMode)
		{
			var step = new TutorialRoundStepTryAttackAction(
				this,
				2,
				new[]
				{
					S.BattleActionSlot.Attack
				},
				false,
				S.BattleActionType.Doublet);
			step.SetAiState(true, true);
			step.SetLandmark(true);
			// Reading Opponent here works because the base constructors have already run before
			// this body.
			step.SetupMovementPoint(1f, Opponent.transform);
			step.SetActionButtonToFocus(S.BattleActionSlot.Attack, false);
			step.SetupObjective("tutorial_deal_hits_obj");
			step.SetupNotification("tutorial_hint_caption", "tutorial_doublet_hint_step_2");
			step.SetTweenIgnoreTimeScaleOnPause(false);
			step.SetRoundEnding();

			Steps.Add(step);
		}

		protected override S.TutorialActionFlags GetTutorialActionFlag()
		{
			return S.TutorialActionFlags.BaseAttackTempo;
		}

        public override string GetPlayerStyle()
        {
            return "sword";
        }
	}
}
