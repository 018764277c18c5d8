/*
 * Turns selected action slots into running battle actions for one sportsman. It drives the
 * character animation FSM, the damager's hit detection and a cooldown for each action. Input from
 * OnReceiveInput goes through the checks in TryExecuteAction, and RunAction then replaces the
 * current PlayerAttackData. That data object listens to animation events and calls back into
 * OnHitStart, OnHitEnd, OnAttackComplete, OnBlockComplete and ActionCanBeInterrupted. For the main
 * player outside tutorials, input rejected during an active action is kept and retried within
 * DELAY_TO_REMEMBER_INPUT. Hits from the damager are resolved by the round's interaction rules in
 * OnIntersect, and round and battle events from the mediator reset cooldowns, hit records and the
 * current action.
 */
using PestelLib.Log.Sources;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class PlayerAttack : InitableMonoBehaviour
    {
        /// <summary>
        /// Input slot stored with the time it arrived, so TryExecuteRememberedAction can drop it
        /// once it is older than DELAY_TO_REMEMBER_INPUT.
        /// </summary>
        private class RememberedInput
        {
            public readonly BattleActionSlot Slot;
            public readonly float Timestamp;

            public RememberedInput(BattleActionSlot slot)
            {
                Slot = slot;
                Timestamp = Time.time;
            }
        }

        /// <summary>
        /// Counts down the seconds left for one action and passes the fraction left to the action
        /// on every change. Example: with an effected cooldown of 2 and 0.5 seconds left,
        /// UpdateCooldown receives 0.25.
        /// </summary>
        private class BattleActionCooldown
        {
            private float _cooldownLeft;
            private readonly SharedLogicCore _sharedLogicCore;

            public BattleActionCooldown(BattleAction action, float cooldown, SharedLogicCore sharedLogicCore)
            {
                Action = action;
                _sharedLogicCore = sharedLogicCore;
                CooldownLeft = cooldown;
            }

            public BattleAction Action { get; }

            public float CooldownLeft
            {
                get { return _cooldownLeft; }
                set
                {
                    _cooldownLeft = value;
                    // The divisor is always the card-effected cooldown of the def, including for
                    // SIDE_STEP, whose starting value comes from the sportsman's SideStepCooldown
                    // instead.
                    Action.UpdateCooldown(_cooldownLeft / BattleActionDefUtils.EffectedCooldown(Action.Def, Action.Owner.CardEffectsContainer, _sharedLogicCore));
                }
            }
        }

        /// <summary>
        /// Read by RunAction, TryExecuteAction and PlayerAttackData. DEFENDING maps animation names
        /// to Parry or Remise and makes the data subscribe to block events. Any state other than
        /// NULL rejects the parry counter-attack.
        /// </summary>
        public enum SabreState
        {
            NULL,
            ATTACKING,
            DEFENDING,
        }

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<BattleAction> OnPreActionRun = act => { };
        public event Action<BattleAction> OnActionRun = act => { };
        public event Action OnMissTarget = () => { };
        public event Action OnCanCounterAttack = () => { };
        public event Action OnIntersectTarget = () => { };
        public event Action OnPreBlock = () => { };
        public event Action OnHitBlocked = () => { };
        public event Action OnHitApproved = () => { };
        public event Action OnActionEnd = () => { };
        public event Action OnBlockBroken = () => { };
        public event Action<bool> OnSideStep = startCooldown => { };
        public event Action OnDamagerDisabled = () => { };
        public event Action<BattleAction, Collider> OnDealDamage = (act, c) => { };
        public event Action<HitResult> OnHitResult = h => { };
        /// <summary>
        /// These two are plain delegate fields, not events, so other code can replace the handler
        /// as well as add to it.
        /// </summary>
        public Action<BattleAction> OnStartCooldown = act => { };
        public Action<BattleAction, float> OnUpdateCooldown = (act, cool) => { };

        [UnityDI.Dependency]
        private CommandProcessor _commandProcessor;

        [UnityDI.Dependency]
        private Sportsman _sportsman;

        [UnityDI.Dependency]
        private SportsmanConstructor _sportsmanConstructor;

        [UnityDI.Dependency]

        private CompositeInput _playerInput;

        [UnityDI.Dependency]

        private GameBBMediator _gameBbMediator;

        [UnityDI.Dependency]

        private Damager _damager;

        [UnityDI.Dependency]

        private PlayerBackJump _backJump;

        [UnityDI.Dependency]

        private GamePause _gamePause;

        [UnityDI.Dependency]

        private IFencingStats _fencingStats;

        [UnityDI.Dependency]

        private Gui _gui;

        [UnityDI.Dependency]

        private SharedLogicCore _sharedLogicCore;

        [SerializeField]
        private CharacterFSMHolder _characterAnimFsm;

        /// <summary>
        /// Seconds after an accepted hit during which IsInCooldown is true. This is separate from
        /// the per-action cooldowns in _activeActionCooldowns.
        /// </summary>
        [SerializeField]
        private float _cooldown = 0.15f;
        /// <summary>
        /// Remembered input older than this many seconds is dropped instead of replayed.
        /// </summary>
        private float DELAY_TO_REMEMBER_INPUT = 0.3f;

        [SerializeField]
        private bool _isDebugLog;

        [SerializeField]
        private Material _hitMaterial;
        [SerializeField]
        private Material _missMaterial;
        private GameObject _damageTrigger;

        /// <summary>
        /// Set by CancelAttack and cleared by RunAction. While it is set, OnHitStart does not
        /// activate the damager and OnHitEnd leaves it as it is.
        /// </summary>
        private bool _actionCancelled;
        /// <summary>
        /// Time of the last hit the interaction rules returned as HIT; read by IsInCooldown.
        /// </summary>
        private float _lastIntersectTimestamp;
        /// <summary>
        /// Successful blocks by the main player in the current battle. OnBattleEnd sends the count
        /// in CommandRegisterBlock and then resets it.
        /// </summary>
        private int _commandCountBlocks;
        /// <summary>
        /// Sent as IsFirst with the main player's first accepted hit, then cleared until
        /// CleanUpAfterBattle sets it again.
        /// </summary>
        private bool _isFirstIntersectionInBattle = true;

        private Log _log;

        private RememberedInput _inputInMemory;

        /// <summary>
        /// Action types that landed a hit this round; cleared in OnRoundPrepare.
        /// </summary>
        private HashSet<BattleActionType> _hitActions = new HashSet<BattleActionType>();
        /// <summary>
        /// Main-player action types that hit, kept across rounds until OnBattleEnd; OnIntersect
        /// counts them for the non-stop attack quest.
        /// </summary>
        private HashSet<BattleActionType> _hitUnicActions = new HashSet<BattleActionType>();

        public PlayerAttackData CurrentActionData { get; private set; }

        public bool IsInterruptDisabled { get; set; }

        private AnimEventDispatcher _animEventDispatcher
        {
            get
            {
                return _sportsmanConstructor.AnimEventDispatcher;
            }
        }

        public BattleAction CurrentAction
        {
            get
            {
                if (CurrentActionData == null)
                {
                    return null;
                }
                return CurrentActionData.CurrentAction;
            }
        }

        private RoundLogicBase RoundLogic
        {
            get
            {
                return _gameBbMediator.RoundLogic;
            }
        }

        public bool IsInCooldown
        {
            get
            {
                // Uses a strict comparison. Example: a hit at 10.0 with a cooldown of 0.15 keeps
                // this true while less than 0.15 seconds have passed.
                return _cooldown > Time.time - _lastIntersectTimestamp;
            }
        }

        public bool IsInBlock
        {
            get
            {
                return CurrentActionData != null && CurrentActionData.IsInBlock;
            }
        }

        public bool IsInvulnerable { get; set; }

        public PlayerAttack.SabreState CurSabreState;

        public bool CounterAttackAllowed
        {
            get
            {
                return CurrentActionData != null && CurrentActionData.CounterAttackAllowed;
            }
        }

        private bool IsActionActive
        {
            get
            {
                // A running action blocks new input unless it has opened a counter-attack window
                // or its animation has signalled that it can be interrupted.
                return CurrentAction != null && !CounterAttackAllowed && !CurrentActionData.IsCanInterruptByAction;
            }
        }

        protected override void SafeStart()
        {
            _sportsmanConstructor.SubscribeOnModelChanged(SubscribeOnBodyEvents);
            _sportsman.OnCleanUpAfterBattle += CleanUpAfterBattle;
            _playerInput.ActionSelected += OnReceiveInput;
            Damager.OnIntersect += OnIntersect;
            _gameBbMediator.OnRoundPrepare += OnRoundPrepare;
            _gameBbMediator.OnRoundFinish += OnRoundFinish;
            _commandCountBlocks = 0;
            _gameBbMediator.OnBattleEnd += OnBattleEnd;
            _log = new Log("PlayerAttack");
        }


        private void SubscribeOnBodyEvents()
        {
            _animEventDispatcher.OnAnimatorStateEnterEvent += AnimEventDispatcherOnOnAnimatorStateEnterEvent;
        }

        /// <summary>
        /// Entering an animator state tagged JumpBack aborts the running action, so a back jump
        /// ends any attack or block in progress.
        /// </summary>
        private void AnimEventDispatcherOnOnAnimatorStateEnterEvent(AnimationStateInfo stateInfo)
        {
            if (stateInfo.Tag == "JumpBack" && CurrentActionData != null)
            {
                CancelAttack();
            }
        }

        /// <summary>
        /// Detaches handlers only from the dependencies that are present, then flushes the log.
        /// </summary>
        void OnDestroy()
        {
            if (_animEventDispatcher != null)
            {
                _animEventDispatcher.OnAnimatorStateEnterEvent -= AnimEventDispatcherOnOnAnimatorStateEnterEvent;
            }

            if (_playerInput != null)
            {
                _playerInput.ActionSelected -= OnReceiveInput;
            }

            if (_gameBbMediator != null)
            {
                _gameBbMediator.OnRoundPrepare -= OnRoundPrepare;
                _gameBbMediator.OnRoundFinish -= OnRoundFinish;
                _gameBbMediator.OnBattleEnd -= OnBattleEnd;
            }

            if (_sportsmanConstructor != null)
            {
                _sportsmanConstructor.UnsubscribeOnModelChanged(SubscribeOnBodyEvents);
            }

            if (_sportsman != null)
            {
                _sportsman.OnCleanUpAfterBattle -= CleanUpAfterBattle;
            }

            _log.Dump();
            _log = null;
        }

        private void CleanUpAfterBattle()
        {
            _isFirstIntersectionInBattle = true;
            _inputInMemory = null;
            CancelAttack();
        }

        /// <summary>
        /// Clears this round's hit record, the current action, the back jump and all cooldowns, so
        /// no state carries into the next round.
        /// </summary>
        private void OnRoundPrepare()
        {
            _hitActions.Clear();
            ClearCurrentAction();
            _backJump.Clear();
            ResetActionCooldowns();
        }

        private void OnRoundFinish()
        {
            ResetActionCooldowns();
        }

        private void ResetActionCooldowns()
        {
            // Setting each entry to zero first sends a zero fraction to its action. Clearing the
            // list alone would leave the action showing its last value.
            _activeActionCooldowns.ForEach(cooldownInfo => cooldownInfo.CooldownLeft = 0);
            _activeActionCooldowns.Clear();
        }

        public HitResult LastHitResult { get; private set; }

        public void DebugInputAction(BattleActionSlot input)
        {
            TryExecuteAction(input);
        }

        /// <summary>
        /// Keeps the input only for the main player outside tutorials, and only when an action is
        /// still active after the attempt.
        /// </summary>
        private void OnReceiveInput(BattleActionSlot input)
        {
            var executedSuccesfullly = TryExecuteAction(input);
            if (_sportsman.IsMainPlayer && !executedSuccesfullly && IsActionActive && !_gameBbMediator.RoundLogic.IsTutorial())
            {
                _inputInMemory = new RememberedInput(input);
            }
         
        }

        private readonly List<BattleActionCooldown> _activeActionCooldowns = new List<BattleActionCooldown>();

        /// <summary>
        /// Checks run in order: fight or training state and pause, an active action, a back jump,
        /// no action for the slot, the counter-attack swap, the same action already running, and
        /// the action's cooldown. RunAction starts the action only if every check passes, and the
        /// method returns whether it did.
        /// </summary>
        private bool TryExecuteAction(BattleActionSlot input)
        {
            var playerName = _sportsman.IsMainPlayer ? "Player" : "AI";

            if ((!_gameBbMediator.IsInFight && !_gameBbMediator.IsInTraining) || _gamePause.IsSinglePlayerPause)
            {
                return false;
            }

            if (IsActionActive)
            {
                GameBBMediator.BattleEventsLog.Message($"{playerName} {input} rejected, because {CurrentAction.Type} is active");

                _log.Message($"Input {input} rejected, because {CurrentAction.Type} is active");
                return false;
            }

            if (BackJump.IsJumpingBack)
            {
                GameBBMediator.BattleEventsLog.Message($"{playerName} {input} rejected, because jump back is active");
                return false;
            }

            var action = RoundLogic.BattleActionDispatcher.GetActionBySlot(_sportsman, input);

            if (action == null)
                return false;

            // In the counter-attack window, while the parry animation plays, Attack is replaced by
            // the def's CounterAttackAction. The same-type and cooldown checks below then apply to
            // that replacement.
            if (CounterAttackAllowed && input == BattleActionSlot.Attack && _animEventDispatcher.AnimTag == "Parry")
            {
                if (CurSabreState != SabreState.NULL)
                {
                    return false;
                }

                GameBBMediator.BattleEventsLog.Message($"{playerName} {input} is counter attack");
                action = _sportsman.FindAction(action.Def.CounterAttackAction);
            }

            // The current action can still be present here if it is interruptible or in its
            // counter window, so this stops the same type from restarting itself.
            if (CurrentAction != null && CurrentAction.Type == action.Type)
            {
                _log.Message($"Input {input} rejected; same action is playing now");
                return false;
            }

            // Cooldowns are matched by action instance, not by type.
            var isInCooldown = _activeActionCooldowns.Any(cooldownInfo => cooldownInfo.Action == action);

            if (isInCooldown)
                return false;

            RunAction(action);

            return true;
        }

        /// <summary>
        /// Skips every check in TryExecuteAction: it cancels any current action and runs SIDE_STEP
        /// directly. The cooldown is started only when noCooldown is false.
        /// </summary>
        public void SideStep(bool noCooldown)
        {
            if (CurrentAction != null)
            {
                CancelAttack();
            }

            var sideStepAction = _sportsman.FindAction(BattleActionType.SIDE_STEP);

            RunAction(sideStepAction, !noCooldown);

            OnSideStep(noCooldown);
        }

        /// <summary>
        /// True only while a SIDE_STEP cooldown is still counting, so a side step started with
        /// noCooldown never makes this true.
        /// </summary>
        public bool IsSideStep()
        {
            return _activeActionCooldowns.Any(cooldownInfo => cooldownInfo.Action.Type == BattleActionType.SIDE_STEP);
        }

        /// <summary>
        /// Replaces the current action data and chooses the FSM animation name from the sabre
        /// state. It then raises restart or execute, depending on whether the FSM is already in
        /// Attack, and starts the cooldown when asked.
        /// </summary>
        private void RunAction(BattleAction action, bool statCooldown = true)
        {
            if (_sportsman.IsMainPlayer && _gameBbMediator.IsPve)
            {
                _fencingStats.LogFightAction(action.Def.Slot);
            }

            // Clearing first unsubscribes the old data's animation handlers, so they cannot call
            // back while the new action runs.
            ClearCurrentAction();
            CurrentActionData = new PlayerAttackData(action, this, _animEventDispatcher);

            BattleActionTypeName = action.Def.Type.ToString();
            OnPreActionRun(action);

            _actionCancelled = false;

            // NULL uses the def type name and ATTACKING always uses Jab. DEFENDING maps the
            // Defence slot to Parry, COUNTER_ATTACK to Remise, and any other slot to the action
            // type name.
            if (CurSabreState != SabreState.DEFENDING)
            {
                if (CurSabreState == SabreState.ATTACKING)
                {
                    _characterAnimFsm.Fsm.BattleActionType = "Jab";
                }
                else
                {
                    _characterAnimFsm.Fsm.BattleActionType = BattleActionTypeName;
                }
            }
            else
            {
                string str;
                if (action.Def.Slot == BattleActionSlot.Defence)
                {
                    str = "Parry";
                }
                else if (action.Def.Slot == BattleActionSlot.COUNTER_ATTACK)
                {
                    str = "Remise";
                }
                else
                {
                    str = action.Type.ToString();
                }
                _characterAnimFsm.Fsm.BattleActionType = str;
            }

            if (_characterAnimFsm.Fsm.state == CharacterFSM.FsmState.Attack)
            {
                OnActionRestart();
            }
            else
            {
                OnActionExecute();
            }

            if (statCooldown)
            {
                StartCooldown(action, _sportsman);
            }


            OnActionRun(action);
        }

        private void StartCooldown(BattleAction action, Sportsman sportsman)
        {
            // Compares the exact type, so SabreRound itself registers no cooldowns while any
            // subclass of it does.
            var isSabreRound = RoundLogic.GetType() == typeof(SabreRound);

            if (isSabreRound)
            {
                return;
            }

            var cooldown = action.Type == BattleActionType.SIDE_STEP ? sportsman.SideStepCooldown : BattleActionDefUtils.EffectedCooldown(action.Def, sportsman.CardEffectsContainer, _sharedLogicCore);
            _activeActionCooldowns.Add(new BattleActionCooldown(action, cooldown, _sharedLogicCore));
            OnStartCooldown(action);
        }

        public string BattleActionTypeName { get; set; }

        public Damager Damager
        {
            get
            {
                return _damager;
            }
        }

        public PlayerBackJump BackJump
        {
            get
            {
                return _backJump;
            }
        }

        /// <summary>
        /// Cooldowns stop counting while paused or outside fight and training.
        /// </summary>
        public override void SafeUpdate()
        {
            base.SafeUpdate();

            if ((!_gameBbMediator.IsInFight && !_gameBbMediator.IsInTraining) || _gamePause.IsSinglePlayerPause)
            {
                return;
            }

            // Walks backwards so that RemoveAt does not skip the next entry. An entry is removed
            // only after it drops below zero, so the last value reported for it is negative.
            // Example: 0.05 left with a deltaTime of 0.1 reports -0.05 and then removes it.
            for (var i = _activeActionCooldowns.Count - 1; i >= 0; i--)
            {
                _activeActionCooldowns[i].CooldownLeft -= Time.deltaTime;
                OnUpdateCooldown(_activeActionCooldowns[i].Action, _activeActionCooldowns[i].CooldownLeft);

                if (_activeActionCooldowns[i].CooldownLeft < 0f)
                {
                    _activeActionCooldowns.RemoveAt(i);
                }
            }
        }

        public event Action OnActionExecute = () => { };
        public event Action OnActionRestart = () => { };
        public event Action OnAbortAction = () => { };

        public event Action<BattleAction> OnCooldownEnd = action => { };

        /// <summary>
        /// Called by PlayerAttackData when the animation allows an interrupt, and replays any
        /// remembered input.
        /// </summary>
        public void ActionCanBeInterrupted()
        {
            TryExecuteRememberedAction();
        }

        public void CancelAttack()
        {
            // Runs before _actionCancelled is set, so the damager is still disabled here unless
            // the action was already cancelled. It also needs CurrentActionData in order to report
            // a miss.
            OnHitEnd();
            _log.Message("Canceling current action");
            // Resets the ExecuteAction trigger and removes the named events from the processor, so
            // nothing from the aborted animation fires later against a new action.
            _sportsmanConstructor.Animator.ResetTrigger("ExecuteAction");
            var eventProcessor = _sportsmanConstructor.AnimEventProcessor;
            eventProcessor.RemoveEvents("DisableCancel");
            eventProcessor.RemoveEvents("HitStart");
            eventProcessor.RemoveEvents("HitEnd");
            eventProcessor.RemoveEvents("AttackComplete");
            _actionCancelled = true;

            if (CurrentActionData != null)
            {
                ClearCurrentAction();
                OnActionEnd();
            }

            // Raised even when no action was running.
            OnAbortAction();
        }

        /// <summary>
        /// Ignored until the data's HitEnd handler has set IsWaitingAttackEnd.
        /// </summary>
        public void OnAttackComplete()
        {
            if (CurrentActionData == null || !CurrentActionData.IsWaitingAttackEnd)
            {
                return;
            }

            _log.Message("On Attack complete");
            ClearCurrentAction();
            OnActionEnd();

            // When closer than 1.7 to the opponent, outside SlideTapRound, it jumps back instead
            // of replaying remembered input.
            if (_sportsman.DistanceToOpponent < 1.7f && !(_gameBbMediator.RoundLogic is SlideTapRound))
            {
                BackJump.Jump();
            }
            else
            {
                TryExecuteRememberedAction();
            }
        }

        /// <summary>
        /// Replays stored input only while it is younger than DELAY_TO_REMEMBER_INPUT, and clears
        /// it either way. Example: stored at 5.0, it runs at 5.2 but is dropped at 5.35. A replay
        /// that fails again is not stored again.
        /// </summary>
        private void TryExecuteRememberedAction()
        {
            if (_inputInMemory == null)
            {
                return;
            }

            var timepassed = Time.time - _inputInMemory.Timestamp;

            if (timepassed < DELAY_TO_REMEMBER_INPUT)
            {
                TryExecuteAction(_inputInMemory.Slot);
            }

            _inputInMemory = null;
        }

        /// <summary>
        /// Setting MISS means OnHitEnd reports a miss unless OnIntersect records another result
        /// first.
        /// </summary>
        public void OnHitStart(float timestamp)
        {
            if (_actionCancelled)
                return;

            _log.Message("OnHit Start");
            Damager.UsedBattleAction = CurrentAction;
            Damager.Activate(timestamp);
            LastHitResult = HitResult.MISS;
        }

        /// <summary>
        /// Once the block is reset, the data ignores later block-start events for the rest of this
        /// action.
        /// </summary>
        public void ForceRemoveBlock()
        {
            if (CurrentActionData != null)
            {
                OnBlockBroken();
                CurrentActionData.ForceResetBlock();
            }
        }

        public void PreBlock()
        {
            OnPreBlock();
        }

        private void OnBattleEnd()
        {
            // Sends and resets the block count and the distinct-hit record only for the main
            // player outside tutorials.
            if (_sportsman.IsMainPlayer && !_gameBbMediator.BattleMode.IsTutorial())
            {
                _commandProcessor.ExecuteCommand(new CommandRegisterBlock
                {
                    LevelId = _gameBbMediator.CurrentLevelId,
                    CountOfBlocks = _commandCountBlocks,
                });
                _commandCountBlocks = 0;
                _hitUnicActions.Clear();
            }
        }

        /// <summary>
        /// Counts the block, then, only for DEFENCE or TIMING_PARRY, opens the counter window and
        /// tries Attack at once. TryExecuteAction swaps Attack for the counter action only if the
        /// animator tag is Parry.
        /// </summary>
        public void OnBlockSuccessful()
        {
            _log.Message("On Block success");

            if (_sportsman.IsMainPlayer)
            {
                _commandCountBlocks++;
            }

            GameBBMediator.BattleEventsLog.Message(transform.root.name + " successfully blocked hit");
            OnHitBlocked();
            _sportsman.Blocks++;
            _sportsmanConstructor.Animator.SetTrigger("DefenceSuccess");

            if (CurrentAction == null)
            {
                return;
            }

            if (CurrentAction.Type == BattleActionType.DEFENCE || CurrentAction.Type == BattleActionType.TIMING_PARRY)
            {
                CurrentActionData.OnBlockSuccessfull();
                OnCanCounterAttack();
                TryExecuteAction(BattleActionSlot.Attack);
            }
        }

        public void OnBlockComplete()
        {
            ClearCurrentAction();
            OnActionEnd();
            TryExecuteRememberedAction();
        }

        /// <summary>
        /// Needs a running action, because it reads CurrentAction and CurrentActionData.
        /// </summary>
        private void OnIntersect(Collider hitBox)
        {
            OnIntersectTarget();

            var res = RoundLogic.MovesInteractionRules.ProcessHit(CurrentAction.Type, this, _sportsman.Opponent.GetComponent<PlayerAttack>());
            LastHitResult = res;
            OnHitResult(res);
            // A result other than HIT triggers a back jump only after the action's last hit, so a
            // second hit of DOUBLE_HIT can still follow.
            if (res != HitResult.HIT)
            {
                if (CurrentActionData.IsLastAttack)
                {
                    BackJump.Jump();
                }

                return;
            }

            if (_sportsman.IsMainPlayer)
            {
                _commandProcessor.ExecuteCommand(new CommandQuestRegisterBattleAction
                {
                    ActionType = CurrentAction.Type,
                    LevelId = _gameBbMediator.CurrentLevelId,
                    IsFirst = _isFirstIntersectionInBattle,
                });

                _isFirstIntersectionInBattle = false;
            }

            // A type counts as distinct the first time it hits in a round and is not yet in the
            // battle record.
            if (!_hitUnicActions.Contains(CurrentAction.Type) && _hitActions.Add(CurrentAction.Type))
            {
                if (_sportsman.IsMainPlayer)
                {
                    _hitUnicActions.Add(CurrentAction.Type);
                }
            }

            // Sent on every accepted hit while exactly three distinct types are recorded.
            if (_hitUnicActions.Count == 3 && _sportsman.IsMainPlayer && !_gameBbMediator.BattleMode.IsTutorial())
            {
                _commandProcessor.ExecuteCommand(new CommandRegisterQuestNonStopAttack());
            }

            _log.Message("On Intersect");
            GameBBMediator.BattleEventsLog.Message(transform.root.name + " deals hit");
            _lastIntersectTimestamp = Time.time;
            OnDealDamage(Damager.UsedBattleAction, hitBox);
            // After an accepted hit, both this sportsman and the opponent jump back.
            BackJump.Jump();
            _sportsman.Opponent.GetComponent<PlayerBackJump>().Jump();
        }

        public void ConfirmHit()
        {
            OnHitApproved();
        }

        /// <summary>
        /// A miss is reported before the damager checks, so it is raised even when the damager is
        /// already off or the action was cancelled.
        /// </summary>
        public void OnHitEnd()
        {
            if (CurrentActionData == null)
            {
                return;
            }

            if (LastHitResult == HitResult.MISS)
            {
                OnMissTarget();
                OnHitResult(HitResult.MISS);
            }

            _log.Message("On hit end");

            if (!Damager.enabled)
                return;

            if (_actionCancelled)
            {
                return;
            }

            Damager.UsedBattleAction = null;
            Damager.enabled = false;
            OnDamagerDisabled();
        }

        /// <summary>
        /// CleanUp unsubscribes the data from animation events before it is dropped.
        /// </summary>
        private void ClearCurrentAction()
        {
            if (CurrentActionData != null)
            {
                CurrentActionData.CleanUp();
            }

            CurrentActionData = null;
        }
    }
}
