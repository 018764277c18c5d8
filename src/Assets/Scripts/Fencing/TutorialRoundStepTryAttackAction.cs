/*
 * Counts a repeat for each player hit made with the configured action type. Unlike the distance
 * variant, it locks movement before restricting actions and does not pause the opponent.
 */
using System;

namespace Fencing
{
	public class TutorialRoundStepTryAttackAction : TutorialRoundStepTryAction
	{
		public TutorialRoundStepTryAttackAction(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType) :
			base(owner, repeatsToComplete, allowedSlots, isMovementRestricted, actionType)
		{
		}

		protected override void ProcessInitialInputRestrictions()
		{
			RestrictMovement();
			RestrictActions();
		}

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
