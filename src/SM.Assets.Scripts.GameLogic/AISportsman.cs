/*
 * Drives a computer-controlled fencer by extending Sportsman with a decision object
 * (AIDecisionSimple) and a brain state machine (AILogicHolder) that it feeds with events.
 * Assigning CurrentSettingsDef picks a behaviour preset from the player skill module, copies it,
 * turns the brain on in Normal mode and rebuilds the action repertoire. When the brain is on,
 * PrepareForBattle subscribes to own attack, opponent attack, animation and back-jump events, and
 * RoundStarted builds a fresh decision object and restarts the state machine. Each SafeUpdate
 * measures signed speed, pushes distance flags into the state machine and ticks the decision
 * object. Round end, battle end and PauseBrain dispose the decision object, and battle end and
 * destroy drop the subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PestelLib.ClientConfig;
using PestelLib.QualitySwitcher;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using UnityDI;
using UnityEngine;
using PestelLib.Log;
using PestelLib.Utils;
using SM;
using SM.Core;
namespace Fencing
{
    public class AISportsman : Sportsman
    {
        /// <summary>
        /// Margin along x pulled in from this fencer's movement limit toward the opponent's limit
        /// in IsInCornerAndDefending, so the corner counts as reached slightly before the limit
        /// itself.
        /// </summary>
        private const float CornerRestriction = 0.3f;
        [Dependency]
        private FacebookFriendProfileHolder _facebookFriendProfileHolder;
        [Dependency]
        private GameBBMediator _gameBbMediator;
        [Dependency]
        private SharedLogicCore _sharedLogicCore;
        [Dependency]
        private AISettingsPresetHolder _presetHolder;
        [Dependency]
        private PlayerBackJump _backJump;
        [Dependency] 
        private SportsmanCustomizationAI _sportsmanCustomizationAi;
        [Dependency] 
        private SportsmanConstructor _myConstructor;
        [Dependency] 
        private AILogicHolder _aiLogicFsm;

        /// <summary>
        /// Recreated by RoundStarted and RestartBrain, and disposed and set to null on round end,
        /// battle end and PauseBrain; null means no decisions run, and SafeUpdate, OnMyActionEnd
        /// and OnBackJumpComplete check for it.
        /// </summary>
        private AIDecisionBase _decisionLogic;
        private AISettingsDef _currentSettingsDef;
        /// <summary>
        /// The preset as supplied by the skill module; the setter of OriginalBehaviourPreset also
        /// builds _currentBehaviourPreset as a separate AIBehaviorDef copied from it, and both are
        /// handed to AIDecisionSimple.
        /// </summary>
        private AIBehaviorDef _origBehaviourPreset;
        private AIBehaviorDef _currentBehaviourPreset;
        /// <summary>
        /// Resolved with GetComponent on every access and can be null, so CorrectDistance,
        /// StopMovement and PerformAction check it before use.
        /// </summary>
        private AIInput Input => gameObject.GetComponent<AIInput>();
        private PlayerAttack _opponentAttack;
        private PlayerAttack _myAttack;
        private AIMovement _myMovement;
        private CharacterFSMHolder _characterFastFsm;
        public AIMovement MovementComp => _myMovement;

        public bool IsDebugLog { get; set; }
        
        private bool _isCounterAttacking;
        /// <summary>
        /// Position at the previous SafeUpdate, used to derive CurrentSpeed.
        /// </summary>
        private Vector3 _lastPosition;
        
        /// <summary>
        /// True while a delayed provoke event is pending, so repeated ToggleProvokeBehaviour calls
        /// start only one coroutine.
        /// </summary>
        private bool _preperToProvoke = false;

        /// <summary>
        /// Мозги включены сейчас
        /// </summary>
        public bool IsAiDriven => _brainMode != AIMode.Off;

        private AIMode _brainMode = AIMode.Off;

        private int _hardPresetIdx;

        private const AILogic.FsmEvent evtAIStart = AILogic.FsmEvent.OnAIStart;
        private const AILogic.FsmEvent evtActionExecuted = AILogic.FsmEvent.OnActionExecuted;
        private const AILogic.FsmEvent evtAttackActionApprove = AILogic.FsmEvent.OnAttackActionApprove;
        private const AILogic.FsmEvent evtAttackBehaviour = AILogic.FsmEvent.OnAttackBehaviour;
        private const AILogic.FsmEvent evtDefenceBehaviour = AILogic.FsmEvent.OnDefenceBehaviour;
        private const AILogic.FsmEvent evtGoToIdle = AILogic.FsmEvent.OnIdle;
        private const AILogic.FsmEvent evtDefenceAction = AILogic.FsmEvent.OnDefenceAction;
        private const AILogic.FsmEvent evtOpponentAttack = AILogic.FsmEvent.OnOpponentAttack;
        private const AILogic.FsmEvent evtOnBackJump = AILogic.FsmEvent.OnBackJump;
        private const AILogic.FsmEvent evtOnBackJumpComplete = AILogic.FsmEvent.OnBackJumpComplete;
        private const AILogic.FsmEvent evtDefenceActionApproved = AILogic.FsmEvent.OnDefenceActionApprove;
        private const AILogic.FsmEvent evtCounterAttack = AILogic.FsmEvent.OnCounterAttack;
        private const AILogic.FsmEvent evtProvokeBehaviour = AILogic.FsmEvent.OnProvokeBehaviour;
        private const AILogic.FsmEvent evtAwaitCounterAttack = AILogic.FsmEvent.OnCounterAttackAwait;
        private const AILogic.FsmEvent evtActionStarted = AILogic.FsmEvent.OnActionStarted;

        /// <summary>
        /// Signed speed set on every SafeUpdate: positive when the last frame's displacement points
        /// along transform.forward, negative when against it.
        /// </summary>
        public float CurrentSpeed { get; private set; }

        /// <summary>
        /// Reset to None whenever this fencer's own hit is approved.
        /// </summary>
        public S.BattleActionFamily LastActionHittedMe { get; set; }

        
        public AIMode BrainMode
        {
            get => _brainMode;
            // Turning the brain Off also disables the FSM, disposes the decision object and stops
            // input; other modes only store the value, and the FSM is started by RoundStarted or
            // RestartBrain.
            set
            {
                _brainMode = value;
                if (_brainMode == AIMode.Off)
                {
                    PauseBrain();
                    Input.Stop();
                }
            }
        }

        public float RealDistance
        {
            // Horizontal distance only; e.g. positions x = 1.5 and x = -0.5 give 2.0 whatever the
            // y or z values are.
            get { return Mathf.Abs(transform.position.x - Opponent.transform.position.x); }
        }

        /// <summary>
        /// Taken from the animator aligner; the distance checks below treat values under 0.2 and
        /// 0.05 as cases that pass regardless of the lower distance bound.
        /// </summary>
        public float RelativePositionOnTrack
        {
            get { return _myConstructor.AnimatorAligner.RelativePosition(); }
        }

        public BattleAction OpponentCurrentAction => _opponentAttack.CurrentAction;
        public PlayerAttack OpponentAttack { get { return _opponentAttack; } }

        #region AI logic properties

        /// <summary>
        /// For a preset that can move, valid when distance is below DesiredDistance + 0.2 and
        /// either above MinimalDesiredDistance or RelativePositionOnTrack is under 0.2. Example
        /// with minimum 1.0 and desired 2.0: distance 1.5 passes, 2.3 fails, 0.8 passes only when
        /// the relative position is under 0.2. A preset that cannot move always counts as valid.
        /// </summary>
        private bool IsAttackDistanceValid()
        {
            var valid = false;

            if (_currentBehaviourPreset.IsCanMove)
                valid = (RealDistance > _decisionLogic.MinimalDesiredDistance ||
                         RelativePositionOnTrack < 0.2f)
                        && RealDistance < _decisionLogic.DesiredDistance + 0.2f;

            return !_currentBehaviourPreset.IsCanMove || valid;
        }

        /// <summary>
        /// For a preset that can move, valid when distance lies strictly between DesiredDistance
        /// and the movement's MaxDistanceToOpponent, or when RelativePositionOnTrack is under 0.05
        /// at any distance; a preset that cannot move always counts as valid.
        /// </summary>
        private bool IsDefenceDistanceValid()
        {
            var isValid = false;
            
            if (_currentBehaviourPreset.IsCanMove)
                isValid = (RealDistance > _decisionLogic.DesiredDistance && RealDistance < _myMovement.MaxDistanceToOpponent)
                       || RelativePositionOnTrack < 0.05f;
            
            return !_currentBehaviourPreset.IsCanMove || isValid;
        }

        /// <summary>
        /// Returns -1 when closer than DesiredDistance, +1 when farther, and 0 on exact equality or
        /// when the preset cannot move; e.g. desired 2.0 at distance 2.5 gives +1, which
        /// CorrectDistance turns into MoveForward.
        /// </summary>
        public int MoveDirection
        {
            get
            {
                if (!_currentBehaviourPreset.IsCanMove)
                    return 0;

                if (_decisionLogic.DesiredDistance > RealDistance)
                    return -1;

                if (_decisionLogic.DesiredDistance < RealDistance)
                    return 1;

                return 0;
            }
        }

        #endregion

        public AIBehaviorDef OriginalBehaviourPreset
        {
            get => _origBehaviourPreset;
            // Copies the incoming preset into a fresh AIBehaviorDef, forces the brain into Normal
            // mode and rebuilds the repertoire; the original is stored first because
            // IsActionValidForRepertuar rejects every action while it is null.
            private set
            {
                _origBehaviourPreset = value;
                _currentBehaviourPreset = new AIBehaviorDef();
                _origBehaviourPreset.CopyTo(_currentBehaviourPreset);
                BrainMode = AIMode.Normal;
                UpdateProperties();
            }
        }
        
        public AISettingsDef CurrentSettingsDef
        {
            get => _currentSettingsDef;
            // On the last stage of a multi-staged level, the preset comes from the player's PvE
            // skill level minus one, floored at 0 (skill 3 gives 2, skill 0 gives 0); otherwise
            // the skill module picks it from the settings alone. Both paths go through the
            // OriginalBehaviourPreset setter, so assigning settings also rebuilds the repertoire
            // and turns the brain on.
            set
            {
                _currentSettingsDef = value;
                var level = _gameBbMediator.CurrentLevel;
                if (level != null && level.Def.IsMultiStaged(_sharedLogicCore.Defs) && level.IsLastStage)
                {
                    var predefinedSkillLevel = _sharedLogicCore.Context.PlayerSkillModule.CurrentPveSkillLevel - 1;
                    if (predefinedSkillLevel < 0)
                        predefinedSkillLevel = 0;
                    OriginalBehaviourPreset =
                        _sharedLogicCore.Context.PlayerSkillModule.GetPveAiBehavior(_currentSettingsDef,
                            predefinedSkillLevel);
                }
                else
                {
                    OriginalBehaviourPreset =
                        _sharedLogicCore.Context.PlayerSkillModule.GetPveAiBehaviorBySkill(_currentSettingsDef);
                }
            }
        }
        public bool IsInCornerAndDefending
        {
            get
            {
                var MyCornerRestriction = (_myConstructor.AnimatorAligner.MyMoveRestrictionX);
                var side = Math.Sign(_myConstructor.AnimatorAligner.MyMoveRestrictionX - _myConstructor.AnimatorAligner.OppMoveRestrictionX);
                MyCornerRestriction -= side * CornerRestriction;
              
                bool restricted;
                var cornerDif = Mathf.Abs(_myConstructor.AnimatorAligner.MyMoveRestrictionX) - Mathf.Abs(_myConstructor.AnimatorAligner.OppMoveRestrictionX);
                if (cornerDif > 0 || Mathf.Abs(cornerDif) < 0.1)
                    restricted = MyCornerRestriction >= 0
                        ? _myConstructor.AnimatorAligner.Position.x >= MyCornerRestriction
                        : _myConstructor.AnimatorAligner.Position.x <= MyCornerRestriction;
                else
                    restricted = MyCornerRestriction < 0
                        ? _myConstructor.AnimatorAligner.Position.x >= MyCornerRestriction
                        : _myConstructor.AnimatorAligner.Position.x <= MyCornerRestriction;
                
                return restricted && _myConstructor.AnimatorAligner.DistanceBetweenOpponents <
                       _origBehaviourPreset.MaxDefenceDistance;
            }
        }
        public override void Init()
        {
            // Dependencies are injected before base initialisation runs; the character FSM cached
            // here is used by RoundStarted.
            ContainerHolder.Container.BuildUp(this);
            base.Init();
            ViewModel.Name = "AI";
            _characterFastFsm = GetComponent<CharacterFSMHolder>();
        }

        public void SetBehaviourById(string id)
        {
            // Through the CurrentSettingsDef setter this also reselects the preset and rebuilds
            // the repertoire.
            CurrentSettingsDef = _presetHolder.GetPresetById(id);
        }

        protected override void SetupRepertuar()
        {
            // Rebuilds the opened action states from scratch: each action def accepted by
            // IsActionValidForRepertuar is added as an activated default action, and
            // UpdateOpenedActions then builds BattleAction objects from those states.
            OpenedActionStates.Clear();

            for (var i = 0; i < _actionDefs.ActionDefs.Count; i++)
            {
                var actionDef = _actionDefs.ActionDefs[i];
                if (IsActionValidForRepertuar(actionDef))
                {
                    var act = AddNewAction(MakeDefaultAction(actionDef.Type, false));
                    act.Data.IsActivated = true;
                    act.UpdateViewModel();
                }
            }

            UpdateOpenedActions();
        }
        
        public void SetEquipmentCards(List<S.ItemCardState> cards, bool useDefaultReplacement = true)
        {
            // Cards are equipped in list order by looking each id up in the item card defs;
            // default replacement items are equipped afterwards unless the caller turns that off.
            foreach (var card in cards)
            {
                var def = _sharedLogicCore.Defs.ItemCardsById[card.Id];
                _sportsmanCustomizationAi.EquipItemCard(def);
            }

            if (useDefaultReplacement)
            {
                _sportsmanCustomizationAi.EquipDefaultReplacementItems();
            }
        }

        private BattleAction AddNewAction(BattleAction action)
        {
            OpenedActionStates.Add(action.Data);
            return action;
        }

        protected override bool IsActionValidForRepertuar(BattleActionDef def)
        {
            // Rejects every action until a preset exists; after that an action qualifies if the
            // current settings list it in the repertoire or it has no slot.
            if (OriginalBehaviourPreset == null) return false;
            return _presetHolder.IsActionInRepertuar(CurrentSettingsDef, def.Type) || def.Slot == S.BattleActionSlot.None;
        }

        public override void UpdateOpenedActions()
        {
            // Both lists are rebuilt in the same index order as OpenedActionStates, then every
            // action is refreshed.
            OpenedActions.Clear();
            OpenedActionsTypes.Clear();

            for (var i = 0; i < OpenedActionStates.Count; i++)
            {
                var action = new BattleAction(this, OpenedActionStates[i], _sharedLogicCore);
                OpenedActions.Add(action);
                OpenedActionsTypes.Add(action.Type);
            }

            UpdateAllActions();
        }

        public override BattleAction GetSlotAction(S.BattleActionSlot slot)
        {
            return GetSlotActionInternal(slot);
        }

        public override bool HasSlotAction(S.BattleActionSlot slot)
        {
            return GetSlotActionInternal(slot) != null;
        }

        private BattleAction GetSlotActionInternal(S.BattleActionSlot slot)
        {
            // Returns the first activated battle action bound to the slot, or null when none is;
            // HasSlotAction is just a null test on this result.
            for (var i = 0; i < BattleActions.Count; i++)
            {
               if (BattleActions[i].IsActivated && BattleActions[i].Def.Slot == slot)
                    return BattleActions[i];
            }
            return null;
        }

        public override void PrepareForBattle()
        {
            // Base preparation runs first, then battle actions are replaced with the opened list
            // and the repertoire is rebuilt. Subscriptions are made only when the brain is on, and
            // UnsubscribeAll removes them on battle end and destroy; interrupts of this fencer's
            // own actions are disabled here.
            base.PrepareForBattle();
            OverrideBattleActions(OpenedActions);
            UpdateProperties();
            
            if (IsAiDriven)
            {
                _opponentAttack = Opponent.GetComponent<PlayerAttack>();
                _opponentAttack.OnPreActionRun += OnOpponentAction;
                _myConstructor = GetComponent<SportsmanConstructor>();
                _myConstructor.AnimEventDispatcher.OnAnimatorStateExitEvent += OnMyAnimEnd;
                _myAttack = GetComponent<PlayerAttack>();
                _myAttack.IsInterruptDisabled = true;
                _myAttack.OnActionEnd += OnMyActionEnd;
                _myAttack.OnActionRun += OnMyActionStart;
                _myAttack.OnHitApproved += OnMyHitAppoved;
                _myMovement = GetComponent<AIMovement>();
                _backJump.OnBackJump += OnBackJump;
                _backJump.OnBackJumpComplete += OnBackJumpComplete;
            }
            
        }

        public void UpdateProperties()
        {
            SetupRepertuar();
        }

        public override void RoundStarted()
        {
            base.RoundStarted();

            if (IsAiDriven)
            {

                // In a tutorial preset, once Points reaches one below the round's MaxPoints (4
                // when MaxPoints is 5), the settings switch to a fixed tutorial preset before the
                // decision object is built from them.
                if (OriginalBehaviourPreset.IsTutorial &&
                    Points >= _gameBbMediator.RoundLogic.MaxPoints - 1)
                    SetBehaviourById("tutorial_battle_whipping_boy");
                // Any previous decision object is disposed before the new one replaces it;
                // afterwards the FSM is enabled and restarted, movement stops, the counter-attack
                // flag clears and the character FSM leaves sabre idle.
                if (_decisionLogic != null)
                    _decisionLogic.Dispose();
                _decisionLogic = new AIDecisionSimple(this, _currentSettingsDef, OriginalBehaviourPreset,
                    _currentBehaviourPreset);
                _aiLogicFsm.enabled = true;
                _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.RESTART);
                StopMovement();
                _isCounterAttacking = false;
                _characterFastFsm.ProcessEvent(CharacterFSM.FsmEvent.ExitSabreIdle);
            }
        }

        #region IDLE logic

        /// <summary>
        /// The public hooks from here on either raise an event on the brain FSM or delegate to the
        /// decision object, which must be non-null at that moment.
        /// </summary>
        public void ToggleIdleBehaviour()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnIdle);
        }

        public void OnIdle()
        {
            GameBBMediator.BattleEventsLog.Message("AI in idle");
            _decisionLogic.OnEnteredIdle();
        }
        
        
        /// <summary>
        /// move to optimal distance depending on best possible attack distance
        /// </summary>
        public void CorrectDistance()
        {
            // Does nothing when no AIInput component is attached.
            if (Input == null)
                return;

            if (MoveDirection > 0)
            {
                Input.MoveForward();
            }
            else if (MoveDirection < 0)
            {
                Input.MoveBackward();
            }
            else
            {
                Input.Stop();
            }
        }
        
        public void StopMovement()
        {
            GameBBMediator.BattleEventsLog.Message("AI stops movement");
            if (Input != null)
                Input.Stop();
        }

        #endregion

        #region Defence logic

        public void ToggleDefenceBehaviour()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnDefenceBehaviour);
        }

        public void OnOpponentAttack()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnOpponentAttack);
        }

        public void ToggleDefenceAction()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnDefenceAction);
        }

        public void ApproveDefenceAction()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnDefenceActionApprove);
        }

        /// <summary>
        /// makes a desicion abot chosen defence action
        /// </summary>
        public void ChooseDefenceAction()
        {        
            _decisionLogic.ChooseDefenceAction(_opponentAttack.CurrentAction);
        }

        public void UpdateDefence()
        {
        }

        public void OnDefence()
        {
            GameBBMediator.BattleEventsLog.Message("AI goes to defence");
            _decisionLogic.OnEnteredDefence();
        }

        public void AwaitForDefenceAction()
        {
            _decisionLogic.AwaitForDefenceAction();
        }

        /// <summary>
        /// Subscribed to the opponent's OnPreActionRun: actions of the Covering subset are ignored,
        /// and any other action raises OnOpponentAttack on the brain FSM.
        /// </summary>
        private void OnOpponentAction(BattleAction action)
        {
            if (action.Def.Subset == S.BattleActionSubset.Covering)
                return;
            OnOpponentAttack();
        }

        public void DefenceAction()
        {
            GameBBMediator.BattleEventsLog.Message("AI in Defence Action");
            _decisionLogic.ExecuteDefenceAction();
        }

        #endregion

        #region Attack logic

         public void ToggleAttackBehaviour()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnAttackBehaviour);
        }

         public void RequestAttackActionApprove()
         {
             _decisionLogic.RequestAttackActionApprove();
         }
        
        public void ApproveAttackAction()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnAttackActionApprove);
        }

        public void ExecuteCounterAttack()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnCounterAttack);
        }

        public void AwaitCounterAttack()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnCounterAttackAwait);
        }

        public void OnAttack()
        {
           
        }

        /// <summary>
        /// makes a decision about attack action
        /// </summary>
        public void ChooseAttack()
        {
            // The attack distance flag is cleared before choosing, so the FSM sees false until the
            // next SafeUpdate recomputes it through UpdateDistances.
            _aiLogicFsm.Fsm.IsAttackDistanceValid = false;
            _decisionLogic.ChooseAttack();
        }

        public void PerformAttack()
        {
            _decisionLogic.ExecuteAttackAction();
        }

        public void AttackUpdate()
        {
        }

        #endregion

        #region provoke logic

        public void SetProvokeBehaviour()
        {
            _decisionLogic.SetProvokeBehaviour();
        }

        /// <summary>
        /// Raises the provoke event 0.22 seconds later, then clears the pending flag so another
        /// provoke can be scheduled.
        /// </summary>
        public IEnumerator ToggleProvokeBehaviourDelay()
        {
            yield return new WaitForSeconds(0.22f);
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnProvokeBehaviour);
            _preperToProvoke = false;
            
        }

        public void ToggleProvokeBehaviour()
        {
            // Calls that arrive while one provoke is pending are dropped.
            if (!_preperToProvoke)
            {
                _preperToProvoke = true;
                StartCoroutine(ToggleProvokeBehaviourDelay());
            }
        }
        
        #endregion
        
        public void PerformAction(S.BattleActionSlot slot)
        {
            if (Input == null)
                return;

            Input.PerformAction(slot);
        }

        public override void OnRoundFinished()
        {
            // Disposes the decision object and disables the brain FSM but keeps the event
            // subscriptions; RoundStarted rebuilds both for the next round.
            base.OnRoundFinished();
            
            if (_decisionLogic != null)
            {
                _decisionLogic.Dispose();
                _decisionLogic = null;
            }
            
            _aiLogicFsm.enabled = false;
        }

        public override void BattleEnd()
        {
            base.BattleEnd();

            if (IsAiDriven)
            {
                _aiLogicFsm.enabled = false;
                if (_decisionLogic != null)
                {
                    _decisionLogic.Dispose();
                    _decisionLogic = null;
                }
            }

            // Runs whatever the brain mode is, since handlers may have been added while the brain
            // was on.
            UnsubscribeAll();
        }

        private void OnBackJumpComplete()
        {
            // Both are null-checked because the back jump can finish after the decision object has
            // been disposed between rounds.
            if (_aiLogicFsm != null)
                _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnBackJumpComplete);
            if (_decisionLogic != null)
                _decisionLogic.OnBackJumpComplete();
        }

        private void OnBackJump()
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnBackJump);
        }

        private void OnMyActionStart(BattleAction action)
        {
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnActionStarted);
        }

        private void OnMyActionEnd()
        {
            // Ignored while no decision object exists, e.g. between rounds; otherwise the FSM
            // receives OnActionExecuted before the decision object learns which action finished.
            if (_decisionLogic == null)
                return;
            
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.OnActionExecuted);
            _decisionLogic.OnActionPerformed(_myAttack.CurrentAction);
            


        }
        
        private void OnMyAnimEnd(AnimationStateInfo stateInfo)
        {
            var tag = stateInfo.Tag;
            
            // The tag of each finished animator state is logged only when IsDebugLog is set.
            Log($"My anim end with tag {tag}");
            
            if (tag != "Parry" &&
                tag != "Attack" &&
                tag != "JumpBack")
            {
                return;
            }
             

            if (tag == "Parry" && _isCounterAttacking)
                return;
        }

        private void OnMyHitAppoved()
        {
            // Called when this fencer's own hit is approved.
            LastActionHittedMe = S.BattleActionFamily.None;
        }
        
        
        // Пауза боту
        /// <summary>
        /// pasuses brain FSM
        /// </summary>
        public void PauseBrain()
        {
            if (_aiLogicFsm != null)
                _aiLogicFsm.enabled = false;
            
            // Nulling the decision object stops SafeUpdate from ticking it until RestartBrain or
            // RoundStarted creates a new one.
            if (_decisionLogic != null)
            {
                _decisionLogic.Dispose();
                _decisionLogic = null;
            }
        }
        
        //Рестарт мозга
        /// <summary>
        /// restarts brain FSM
        /// </summary>
        public void RestartBrain()
        {
            // Unlike RoundStarted, this leaves movement and the counter-attack flag as they are.
            if (_decisionLogic != null)
                _decisionLogic.Dispose();
            
            _decisionLogic = new AIDecisionSimple(this, _currentSettingsDef, OriginalBehaviourPreset,
                _currentBehaviourPreset);
            
            _aiLogicFsm.enabled = true;
            _aiLogicFsm.ProcessEvent(AILogic.FsmEvent.RESTART);

        }

        public override void SafeUpdate()
        {
            base.SafeUpdate();
            var curPos = transform.position;
            // CurrentSpeed is the distance moved since the last frame divided by deltaTime, signed
            // by the direction of the move relative to transform.forward: 0.05 backward in a 0.02
            // s frame gives -2.5. Mathf.Sign returns 1 for zero, so motion perpendicular to
            // forward counts as positive.
            var displacement = curPos - _lastPosition;
            var dot = Vector3.Dot(transform.forward, displacement);
            var distance = Vector3.Distance(curPos, _lastPosition) ;
            CurrentSpeed = distance / Time.deltaTime * Mathf.Sign(dot);
            _lastPosition = curPos;
            
            if(_decisionLogic != null)
            {
                
                // Distance flags are refreshed only while the brain FSM is enabled, and the
                // decision object ticks only while it exists.
                if(_aiLogicFsm.enabled)
                    UpdateDistances();
                
                _decisionLogic.Update();
            }
        }

        public void UpdateDistances()
        {
            // Copies both distance checks into FSM variables so the brain's transitions can read
            // them.
            _aiLogicFsm.Fsm.IsAttackDistanceValid = IsAttackDistanceValid();
            _aiLogicFsm.Fsm.IsDefenceDistanceValid = IsDefenceDistanceValid();
        }

        
        #region Misc
        
            public override void EquipItemCards(List<S.ItemCardState> cards)
            {
                // Builds the effects container with no style school plus the addition effects of
                // the current level, whose def is read here; in duels the resulting power is
                // logged as a warning.
                ItemCards = cards;
                var additionEffects = CampaignLevelUtils.GetAdditionEffects(_gameBbMediator.CurrentLevel.Def);
                CardEffectsContainer = _sharedLogicCore.Context.CardEffectsModule.CardsEffectsFactory.GetContainer(cards, S.StyleSchoolType.None, additionEffects);
                if (_gameMediator.BattleMode == S.CampaignEventType.Duel)
                    Debug.LogWarning($"Opponent power equals {CardEffectsContainer.Power}");
            }

            public void SetCardEffectsContainer(List<S.ItemCardState> cards, S.StyleSchoolType schoolType)
            {
                // Rebuilds the effects for the given school without level addition effects, then
                // notifies through OnCardEffectsUpdated.
                CardEffectsContainer =
                    _sharedLogicCore.Context.CardEffectsModule.CardsEffectsFactory.GetContainer(cards, schoolType);
                OnCardEffectsUpdated();
            }

            public void SetEquipAndEffects(List<S.ItemCardState> cards, AISettingsDef settingsDef)
            {
                // Builds this fencer's effects with the Attacker school, then assigns the
                // settings, which reselects the preset and rebuilds the repertoire, and finally
                // equips the same cards on the opponent.
                CardEffectsContainer = _sharedLogicCore.Context.CardEffectsModule.CardsEffectsFactory.GetContainer(cards, S.StyleSchoolType.Attacker);
                OnCardEffectsUpdated();
               

                CurrentSettingsDef = settingsDef;
                Opponent.EquipItemCards(cards);
            }
        
        #endregion

        private void UnsubscribeAll()
        {
            // Each source is null-checked because subscriptions exist only if PrepareForBattle ran
            // with the brain on; removing a handler that was never added has no effect on a C#
            // event, so BattleEnd followed by OnDestroy does no harm.
            if (_opponentAttack != null)
                _opponentAttack.OnPreActionRun -= OnOpponentAction;

            if (_myConstructor != null && _myConstructor.AnimEventDispatcher != null)
                _myConstructor.AnimEventDispatcher.OnAnimatorStateExitEvent -= OnMyAnimEnd;
            
            if (_backJump != null)
            {
                _backJump.OnBackJumpComplete -= OnBackJumpComplete;
                _backJump.OnBackJump -= OnBackJump;
            }

            if (_myAttack != null)
            {
                _myAttack.OnActionEnd -= OnMyActionEnd;
                _myAttack.OnActionRun -= OnMyActionStart;
                _myAttack.OnHitApproved -= OnMyHitAppoved;
            }
        }

        void OnDestroy()
        {
            UnsubscribeAll();
        }

        private void Log(string msg)
        {
            if (IsDebugLog)
                LogUtils.FrameLog(msg);
        }
        
        void OnDrawGizmos()
        {
            // Debug drawing happens only while a decision object exists.
            if (_decisionLogic != null)
                _decisionLogic.DrawDebugInfo();
        }
        
    }
}
