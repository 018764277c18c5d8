/*
 * Tutorial step that teaches parrying an opponent attack and then following it up, tracked by a
 * two-value State. An opponent attack makes the player invulnerable and slows time to a stop over
 * _delayBeforeFreeze, after which the allowed parry slots are focused. When the parry ends, the
 * opponent's AI is switched off and time freezes again with only the follow-up slots enabled. When
 * the follow-up ends, the AI restarts and the opponent attacks at once, which starts the next
 * cycle. Only damage dealt with FolloupAction counts as a repeat.
 */
using System;

using UnityEngine;

using UnityDI;

using DG.Tweening;

using PestelLib.Utils;

using S;

namespace Fencing
{
    public class TutorialRoundStepTryParryFollowup : TutorialRoundStepTryAction
    {
        [Dependency]
        private UpdateProvider _updateProvider;
        
        [Dependency("Player")]
        private PlayerAttack _playerAttack;

        /// <summary>
        /// The slots offered after a parry. This must be set before the first parry ends, because
        /// ExecuteFollowupAction reads its Length.
        /// </summary>
        public S.BattleActionSlot[] AllowedFollowupSlots { get; set; }
        public S.BattleActionType FolloupAction { get; set; }
        
        private float _delayBeforeFreeze;
        /// <summary>
        /// Parry while waiting for the opponent's attack, Followup after the player's parry.
        /// Activate starts the step at Parry.
        /// </summary>
        private State _currentState;

        private bool _isTrackingOpponentAction;
        private float _waitTimer;

        public TutorialRoundStepTryParryFollowup(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType) : base(owner, repeatsToComplete, allowedSlots, isMovementRestricted, actionType)
        {
            ContainerHolder.Container.BuildUp(this);
            _updateProvider.OnUpdate += OnUpdate;
        }
        
        public override void Activate()
        {
            base.Activate();
            
            _currentState = State.Parry;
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

        public override void OnPlayerActionEnd()
        {
            base.OnPlayerActionEnd();

            // The player's parry has just ended. The AI is halted and the opponent stopped, so the
            // opponent stands still while the follow-up is chosen.
            if (_currentState == State.Parry)
            {
                Opponent.BrainMode = AIMode.Off;
                Opponent.StopMovement();

                ExecuteFollowupAction();
            }
            else if (_currentState == State.Followup)
            {
                // The follow-up has ended. The AI is restarted and made to attack straight away;
                // that attack reaches OnOpponentAction and starts the next parry cycle.
                Opponent.BrainMode = AIMode.Normal;
                Opponent.RestartBrain();

                Opponent.PerformAction(S.BattleActionSlot.Attack);

                _currentState = State.Parry;
            }
        }
        
        public override void OnOpponentActionEnd()
        {
            base.OnOpponentActionEnd();
            
            _isTrackingOpponentAction = false;
            // Invulnerability ends with each opponent attack. Dispose also clears it.
            _playerAttack.IsInvulnerable = false;
        }

        public override void OnPlayerAction(BattleAction action)
        {
            base.OnPlayerAction(action);

            // Holds the opponent for 0.05 seconds with its animation events shifted to match. It
            // also resets the time scale to 1, so the player's action, including the follow-up,
            // plays at normal speed.
            Opponent.BodyConstructor.Animator.speed = 0;
            Opponent.BodyConstructor.AnimEventProcessor.OffsetAllEvents(0.05f);

            Timer timer = new Timer(_updateProvider, 0.05f, () =>
            {
                Opponent.BodyConstructor.Animator.speed = 1;
                InputScreen.SetPauseEnabled(true);
            });
            
            timer.Run();

            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, 1);

            _waitTimer = 0;

            DisableAllInput();
        }

        public override void OnPlayerDealDamage(BattleAction action)
        {
            base.OnPlayerDealDamage(action);

            if (action.Type == FolloupAction)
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

            _waitTimer += Time.unscaledDeltaTime;
            // For example, a delay of 0.8 with 0.2 s elapsed gives a time scale of 0.75. At or
            // past the delay, the scale is pinned to 0.
            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, Mathf.Lerp(1f, 0f, _waitTimer / _delayBeforeFreeze));

            if (_waitTimer >= _delayBeforeFreeze)
            {
                TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, 0);
                _isTrackingOpponentAction = false;

                ExecuteParryAction();
            }
        }

        private void ExecuteParryAction()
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

        private void ExecuteFollowupAction()
        {
            _currentState = State.Followup;
            
            InputScreen.SetPauseEnabled(false);
            
            // All three buttons are first unfocused and disabled, so only the follow-up slots end
            // up usable.
            InputScreen.FocusAttackButton(false);
            InputScreen.FocusSpecialButton(false);
            InputScreen.FocusParryButton(false);

            InputScreen.SetAttackButtonEnabled(false);
            InputScreen.SetSpecialButtonEnabled(false);
            InputScreen.SetParryButtonEnabled(false);

            for (int i = 0; i < AllowedFollowupSlots.Length; i++)
            {
                switch (AllowedFollowupSlots[i])
                {
                    case S.BattleActionSlot.Attack:
                        InputScreen.SetAttackButtonEnabled(true);
                        InputScreen.FocusAttackButton(true);
                        break;
                    
                    case S.BattleActionSlot.Special:
                        InputScreen.SetSpecialButtonEnabled(true);
                        InputScreen.FocusSpecialButton(true);
                        break;
                    
                    case S.BattleActionSlot.Defence:
                        InputScreen.SetParryButtonEnabled(true);
                        InputScreen.FocusParryButton(true);
                        break;
                }
            }
            
            // Time stays frozen until the follow-up action starts, when OnPlayerAction sets it
            // back to 1.
            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscalable, 0);
        }
        
        private enum State
        {
            Parry,
            Followup
        }
    }
}
