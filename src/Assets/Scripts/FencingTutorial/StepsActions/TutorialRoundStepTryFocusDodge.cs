/*
 * Tutorial step in which the player must take or evade an opponent focus attack while all input
 * stays disabled. Prepare focuses the HUD, puts the player's focus view model into tutorial mode,
 * and sets the player's DefeatHitMinigameDetector result to the evasion flag. NotificationsShown
 * undoes the HUD focus and the tutorial mode. From Activate on, opponent hit results are counted:
 * HIT in normal mode, FAKE_MISS in evasion mode.
 */
using System.Linq;

using UnityDI;

using S;

namespace Fencing
{
    public class TutorialRoundStepTryFocusDodge : TutorialRoundStepBase
    {
        [Dependency("Opponent")]
        private PlayerAttack _opponentAttack;
        
        private readonly bool _isEvasion;
        private DefeatHitMinigameDetector _playerDefeatHitMinigame;

        public TutorialRoundStepTryFocusDodge(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, bool evasion = false) : base(owner, repeatsToComplete, allowedSlots, isMovementRestricted)
        {
            ContainerHolder.Container.BuildUp(this);

            _isEvasion = evasion;
        }
        
        public override void Prepare(System.Action onComplete, System.Action<int> onRepeatsChanged = null)
        {
            base.Prepare(onComplete, onRepeatsChanged);

            Gui.FocusScreen<HUDScreen>();

            Player.ViewModel.Focus.IsFocusTutorial = true;

            // First throws when the player has no DefeatHitMinigameDetector, so the null check
            // only guards the cast.
            _playerDefeatHitMinigame = Player.MinigameDetectors.First(x => x is DefeatHitMinigameDetector) as DefeatHitMinigameDetector;
            if (_playerDefeatHitMinigame != null)
            {
                _playerDefeatHitMinigame.TutorialResult = _isEvasion;
            }
        }

        public override void Activate()
        {
            base.Activate();

            // Hit results are counted only from this point on. Dispose removes the handler.
            _opponentAttack.OnHitResult += OnOpponentHitResult;
        }

        protected override void NotificationsShown()
        {
            base.NotificationsShown();

            Gui.ResetFocusScreen(true);
            
            Player.ViewModel.Focus.IsFocusTutorial = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_opponentAttack != null)
            {
                _opponentAttack.OnHitResult -= OnOpponentHitResult;
            }
        }

        private void OnOpponentHitResult(HitResult hitResult)
        {
            // Any result other than the one expected for the current mode adds nothing.
            if (!_isEvasion)
            {
                if (hitResult == HitResult.HIT)
                {
                    CurrentRepeats++;
                }
            }
            else
            {
                if (hitResult == HitResult.FAKE_MISS)
                {
                    CurrentRepeats++;
                }
            }
        }
        
        protected override void ProcessInitialInputRestrictions()
        {
            DisableAllInput();
        }
    }
}
