/*
 * Runs a tutorial step in which the player answers an opponent attack: time slows to a stop while
 * the attack plays, and then only the allowed action buttons are focused. The step stays
 * subscribed to UpdateProvider from construction until Dispose. OnOpponentAction starts the
 * slow-down and makes the player invulnerable. OnUpdate freezes time and calls ExecuteAction once
 * _delayBeforeFreeze has passed. OnPlayerAction restores time, briefly holds the opponent's
 * animation and locks input again. A repeat counts when the player deals damage with the step's
 * action type or with a parry.
 */
using UnityEngine;

using UnityDI;

using DG.Tweening;

using PestelLib.Utils;

using S;

namespace Fencing
{
    public class TutorialRoundStepTryCounterAttack : TutorialRoundStepTryAction
    {
        [Dependency]
        private UpdateProvider _updateProvider;
        
        [Dependency("Player")]
        private PlayerAttack _playerAttack;

        /// <summary>
        /// Seconds of unscaled time over which the time scale falls from 1 to 0. It is set through
        /// SetDelayBeforeFreeze.
        /// </summary>
        private float _delayBeforeFreeze;

        private bool _isTrackingOpponentAction;
        private float _waitTimer;

        public TutorialRoundStepTryCounterAttack(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType) : base(owner, repeatsToComplete, allowedSlots, isMovementRestricted, actionType)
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

            _playerAttack.IsInvulnerable = false;
        }

        public void SetDelayBeforeFreeze(float delay)
        {
            _delayBeforeFreeze = delay;
        }
        
        protected override void ProcessInitialInputRestrictions()
        {
            DisableAllInput();
        }

        public override void OnOpponentAction(BattleAction action)
        {
            base.OnOpponentAction(action);
            _isTrackingOpponentAction = true;

            _playerAttack.IsInvulnerable = true;
        }

        public override void OnOpponentActionEnd()
        {
            base.OnOpponentActionEnd();

            _isTrackingOpponentAction = false;

            _playerAttack.IsInvulnerable = false;
        }

        public override void OnPlayerAction(BattleAction action)
        {
            base.OnPlayerAction(action);

            // Stops the opponent's animator for 0.05 seconds and shifts its animation events by
            // the same amount, so the events stay in step with the paused clip. The timer then
            // restarts the animator and re-enables pause.
            Opponent.BodyConstructor.Animator.speed = 0;
            Opponent.BodyConstructor.AnimEventProcessor.OffsetAllEvents(0.05f);

            Timer timer = new Timer(_updateProvider, 0.05f, () =>
            {
                Opponent.BodyConstructor.Animator.speed = 1;
                InputScreen.SetPauseEnabled(true);
            });
            
            timer.Run();

            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, 1);

            // Resetting the counter makes the next opponent attack start its slow-down from full
            // speed.
            _waitTimer = 0;

            DisableAllInput();
        }

        public override void OnPlayerDealDamage(BattleAction action)
        {
            base.OnPlayerDealDamage(action);
            
            if (action.Type == ActionType || action.Type == S.BattleActionType.Parry)
            {
                CurrentRepeats++;
            }
        }

        private void OnUpdate()
        {
            if (!_isTrackingOpponentAction)
            {
                return;
            }

            // Unscaled time is used because the scaled clock is the thing being slowed. For
            // example, a delay of 0.6 with 0.3 s elapsed gives a time scale of 0.5. Mathf.Lerp
            // clamps, so the scale never drops below 0.
            _waitTimer += Time.unscaledDeltaTime;
            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, Mathf.Lerp(1f, 0f, _waitTimer / _delayBeforeFreeze));

            if (_waitTimer >= _delayBeforeFreeze)
            {
                TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, 0);
                // Clearing the flag makes the freeze and ExecuteAction happen only once per
                // opponent attack.
                _isTrackingOpponentAction = false;

                ExecuteAction();
            }
        }

        private void ExecuteAction()
        {
            InputScreen.SetPauseEnabled(false);

            RestrictActions();
            
            for (int i = 0; i < AllowedSlots.Length; i++)
            {
                switch (AllowedSlots[i])
                {
                    case S.BattleActionSlot.Attack:
                        InputScreen.FocusAttackButton(true);
                        break;

                    case S.BattleActionSlot.Special:
                        InputScreen.FocusSpecialButton(true);
                        break;

                    case S.BattleActionSlot.Defence:
                        InputScreen.FocusParryButton(true);
                        break;
                }
            }
        }
    }
}
