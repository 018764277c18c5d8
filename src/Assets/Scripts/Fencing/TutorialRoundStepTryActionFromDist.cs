/*
 * Counts a repeat each time the player deals damage with the configured action type. While the
 * player stands inside the landmark, the opponent's brain is paused; it restarts when the player
 * leaves.
 */
using System;

namespace Fencing
{
	public class TutorialRoundStepTryActionFromDist : TutorialRoundStepTryAction
	{
		public TutorialRoundStepTryActionFromDist(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType) :
			base(owner, repeatsToComplete, allowedSlots, isMovementRestricted, actionType)
		{
		}

		protected override void ProcessInitialInputRestrictions()
		{
			RestrictActions();
			RestrictMovement();
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_landmark != null)
			{
				_landmark.OnTargetSideChanged -= FocusMovementButtonByLandmark;
			}
		}

		protected override void OnLandmarkEnter()
		{
		    base.OnLandmarkEnter();
			Opponent.PauseBrain();
		}

		protected override void OnLandmarkExit()
		{
		    base.OnLandmarkExit();
			Opponent.RestartBrain();
		}

		/// <summary>
		/// Hits made with any other action type do not count toward completion.
		/// </summary>
		public override void OnPlayerDealDamage(BattleAction action)
		{
			base.OnPlayerDealDamage(action);
			if (action.Type == ActionType)
			{
				CurrentRepeats++;
			}
		}
	}
}
