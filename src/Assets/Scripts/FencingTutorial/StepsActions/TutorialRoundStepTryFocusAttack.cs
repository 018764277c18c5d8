/*
 * Tutorial step for a focus attack on the opponent, with two modes chosen by the evasion flag.
 * When input is set up, it restricts movement and actions, subscribes to the player's hit results,
 * and tells the opponent's DefeatHitMinigameDetector which tutorial result to produce. In evasion
 * mode a repeat counts on each FAKE_MISS hit result. Otherwise a repeat counts when the player
 * deals damage with the step's action type.
 */
using System.Linq;

using UnityDI;

using S;

namespace Fencing
{
    public class TutorialRoundStepTryFocusAttack : TutorialRoundStepTryAction
    {
        [Dependency("Player")]
        private PlayerAttack _playerAttack;
        
        [Dependency]
        private GameBBMediator _gameBbMediator;
        
        private readonly bool _isEvasion;
        private DefeatHitMinigameDetector _opponentDefeatHitMinigame;

        public TutorialRoundStepTryFocusAttack(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType, bool evasion = false) : base(owner, repeatsToComplete, allowedSlots, isMovementRestricted, actionType)
        {
            ContainerHolder.Container.BuildUp(this);

            _isEvasion = evasion;
        }

        protected override void ProcessInitialInputRestrictions()
        {
            RestrictMovement();
            RestrictActions();
            
            _playerAttack.OnHitResult += OnPlayerHitResult;
            
            // First throws if the opponent has no DefeatHitMinigameDetector. The branch below
            // amounts to setting TutorialResult to _isEvasion.
            _opponentDefeatHitMinigame = Opponent.MinigameDetectors.First(x => x is DefeatHitMinigameDetector) as DefeatHitMinigameDetector;
            if (_opponentDefeatHitMinigame != null)
            {
                if (_isEvasion)
                {
                    _opponentDefeatHitMinigame.TutorialResult = true;
                }
                else
                {
                    _opponentDefeatHitMinigame.TutorialResult = false;
                }
            }
        }

        private void OnPlayerHitResult(HitResult hitResult)
        {
            if (_isEvasion && hitResult == HitResult.FAKE_MISS)
            {
                CurrentRepeats++;
            }
        }

        public override void OnPlayerDealDamage(BattleAction action)
        {
            base.OnPlayerDealDamage(action);
            
            if (!_isEvasion && action.Type == ActionType)
            {
                CurrentRepeats++;
            }
        }
        
        public override void Dispose()
        {
            base.Dispose();
            // Removing a handler that was never added does nothing, so this also works if
            // ProcessInitialInputRestrictions never ran.
            _playerAttack.OnHitResult -= OnPlayerHitResult;
        }
    }
}
