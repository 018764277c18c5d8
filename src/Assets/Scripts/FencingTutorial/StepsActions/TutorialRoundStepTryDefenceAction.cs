/*
 * Tutorial step that restricts actions and movement from the start. It counts one repeat each time
 * any player action ends, whatever the action's type or outcome.
 */
using S;

namespace Fencing
{
    public class TutorialRoundStepTryDefenceAction : TutorialRoundStepTryAction
    {
        public TutorialRoundStepTryDefenceAction(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType) : base(owner, repeatsToComplete, allowedSlots, isMovementRestricted, actionType)
        {
        }
        
        protected override void ProcessInitialInputRestrictions()
        {
            RestrictActions();
            RestrictMovement();
        }
        
        public override void OnPlayerActionEnd()
        {
            base.OnPlayerActionEnd();
            
            CurrentRepeats++;
        }
    }
}
