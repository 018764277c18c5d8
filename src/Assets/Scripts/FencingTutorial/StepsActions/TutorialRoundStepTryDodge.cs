/*
 * Runs a tutorial dodge step. The player is invulnerable from Activate until Dispose. Each
 * opponent attack slows time to a freeze over _delayBeforeFreeze, after which only the parry
 * button is focused. OnPlayerAction restores time, holds the opponent's animation for 0.4 seconds
 * and locks input again. A repeat counts when an opponent attack ends without a HIT result.
 */
using UnityEngine;

using UnityDI;

using PestelLib.Utils;

using S;

namespace Fencing
{
    public class TutorialRoundStepTryDodge : TutorialRoundStepTryAction
    {
        [Dependency]
        private UpdateProvider _updateProvider;
        
        [Dependency("Player")]
        private PlayerAttack _playerAttack;
        
        private bool _isTrackingOpponentAction;
        private float _delayBeforeFreeze;
        private float _waitTimer;

        public TutorialRoundStepTryDodge(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType) : base(owner, repeatsToComplete, allowedSlots, isMovementRestricted, actionType)
        {
            ContainerHolder.Container.BuildUp(this);
            _updateProvider.OnUpdate += OnUpdate;
        }
        
        public override void Dispose()
        {
            base.Dispose();

            if (_updateProvider != null)
            {
                _updateProvider.OnUpdate -= OnUpdate;
            }

            if (_playerAttack != null)
            {
                _playerAttack.IsInvulnerable = false;
            }
        }
        
        public void SetDelayBeforeFreeze(float delay)
        {
            _delayBeforeFreeze = delay;
        }
        
        protected override void ProcessInitialInputRestrictions()
        {
            DisableAllInput();
        }

        public override void Activate()
        {
            base.Activate();
            
            // Invulnerability lasts for the whole step: OnOpponentActionEnd leaves it on, and only
            // Dispose clears it.
            _playerAttack.IsInvulnerable = true;
        }

        public override void OnOpponentAction(BattleAction action)
        {
            base.OnOpponentAction(action);
            _isTrackingOpponentAction = true;
        }

        public override void OnOpponentActionEnd()
        {
            base.OnOpponentActionEnd();
            
            _isTrackingOpponentAction = false;

            // The result is read from the opponent's own PlayerAttack component. Any result other
            // than HIT counts as a successful dodge.
            HitResult hitResult = Opponent.GetComponent<PlayerAttack>().LastHitResult;
            if (hitResult != HitResult.HIT)
            {
                CurrentRepeats++;
            }
        }

        public override void OnPlayerAction(BattleAction action)
        {
            base.OnPlayerAction(action);

            Opponent.BodyConstructor.Animator.speed = 0;
            // The same 0.4 seconds is used for the animator pause and for the event offset, so
            // animation events still fire at their matching points in the clip.
            float timerDuration = 0.4f;
            Opponent.BodyConstructor.AnimEventProcessor.OffsetAllEvents(timerDuration);

            Timer timer = new Timer(_updateProvider, timerDuration, () =>
            {
                Opponent.BodyConstructor.Animator.speed = 1;
                InputScreen.SetPauseEnabled(true);
            });
            
            timer.Run();

            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, 1);
            _waitTimer = 0;

            DisableAllInput();
        }
        
        private void OnUpdate()
        {
            if (!_isTrackingOpponentAction)
            {
                return;
            }

            _waitTimer += Time.unscaledDeltaTime;
            // The time scale falls linearly with unscaled time; for example, a delay of 0.6 with
            // 0.15 s elapsed gives 0.75.
            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, Mathf.Lerp(1f, 0f, _waitTimer / _delayBeforeFreeze));

            if (_waitTimer >= _delayBeforeFreeze)
            {
                TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, 0);
                // Pause is disabled while time is frozen. The timer started in OnPlayerAction
                // turns it back on.
                InputScreen.SetPauseEnabled(false);
                _isTrackingOpponentAction = false;

                ExecuteAction();
            }
        }

        private void ExecuteAction()
        {
            RestrictActions();
            InputScreen.FocusParryButton(true);
        }
    }
}
