/*
 * Runs an automated capture loop that pairs each lead-in animation with each attack animation on
 * the player character and records per-frame attack data, which SaveRecords merges into the stored
 * database. Each cycle runs in order. ChooseStartAnimation starts one await controller, whose
 * completion sends OnStartAnimationReady to the FSM component. ChooseAttackMove captures the start
 * pose and cross-fades into the attack, and the frame-recording methods append MoveFrameData.
 * ReturnToIdle stores the record, and a second later the next pair is selected. Animator callbacks
 * reach the FSM as named events, and the two index fields hold the shared position in the pair
 * grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using S;
using PestelLib.MecanimTransitionStorage;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing.AttackMovesData {
public class AttackMovesDataRecorder : MonoBehaviour {
    /// <summary>
    /// Set by the first instance's Awake; any later instance logs an error and destroys its own
    /// GameObject.
    /// </summary>
    public static AttackMovesDataRecorder Instance { get; private set; }

    public Animator Animator {
        get { return _playerConstructor.Animator; }
    }

    public SportsmanConstructor Constructor {
        get { return _playerConstructor; }
    }
    
    /// <summary>
    /// These injected fields stay null until Init calls BuildUp, so Animator, Constructor and every
    /// player-dependent method only work after StartRecording.
    /// </summary>
    [Dependency("Player")] private SportsmanConstructor _playerConstructor;
    [Dependency("Player")] private PlayerAttack _playerAttack;
    [Dependency("Player")] private MovesAnimationDataDispatcher _movesAnimationDataDispatcher;
    /// <summary>
    /// Fetched in Init and disabled for the whole recording; CleanUp enables it again.
    /// </summary>
    private PlayerMovement _playerMovement;

    private FakePlaymakerFsm _fsm;
    /// <summary>
    /// Used by CrossFadeTo callers and GetAnimNameById; an id without an entry throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<AnimationId, string> _animIdToStateName;
    /// <summary>
    /// Holds only attack-type ids; ChooseStartAnimation looks up the current attack here, so every
    /// id in the attack list needs an entry.
    /// </summary>
    private Dictionary<AnimationId, BattleActionType> _animIdToActionType;

    private AwaitAnimBaseController[] _awaitAnimationControllers;

    private AnimationId[] _attackAnimations;
    /// <summary>
    /// Outer index into _attackAnimations; it only advances after the inner controller index wraps
    /// past the last controller.
    /// </summary>
    private int _awaitingAttackAnimationIdx;
    private int _awaitingAnimationCtrlIdx;

    /// <summary>
    /// All finished records for the session. It is created in StartRecording and nulled by CleanUp.
    /// </summary>
    private MovesAnimationData _dataToStore;
    /// <summary>
    /// Filled during one cycle: non-null from ChooseStartAnimation until ReturnToIdle moves it into
    /// _dataToStore and clears it.
    /// </summary>
    private MoveRecordData _activeRecordData;
    /// <summary>
    /// Loaded in StartRecording; CrossFadeTo reads it, so cross-fades before that point fail on
    /// null.
    /// </summary>
    private TransitionStorage _transitionStorage;

    /// <summary>
    /// Names passed to _fsm.SendEvent; attack completion and block completion both send
    /// EvtOnAttackComplete.
    /// </summary>
    private const string EvtAllDataRecorded = "AllDataRecorded";
    private const string EvtOnAttackComplete = "OnAttackComplete";
    private const string EvtOnDamagerActive = "OnDamagerActive";
    private const string EvtOnDamagerDisabled = "OnDamagerDisabled";
    private const string EvtOnStartAnimationReady = "OnStartAnimationReady";
    private const string EvtOnReadyForNextCycle = "OnReadyForNextCycle";
    private const string EvtOnBlockStarted = "OnBlockStarted";
    private const string EvtOnBlockEnded = "OnBlockEnded";
    /// <summary>
    /// Pose captured when the attack is ordered. It is passed to GetCurrentAttackFrameData for
    /// every frame, and ReturnToIdle measures MoveDistance from its x.
    /// </summary>
    private Vector3 _startAttackPosition;
    private Quaternion _startAttackRotation;
    
    private void Awake() {
        if (Instance != null) {
            Debug.LogError("More than one AttackMovesDataRecorder in the scene");
            Destroy(gameObject);
            return;
        }

        Instance = this;

        _fsm = GetComponent<FakePlaymakerFsm>();
        // Kept off until StartRecording, so no cycle step runs before the injected fields exist.
        _fsm.enabled = false;

        _animIdToStateName = new Dictionary<AnimationId, string> {
            {AnimationId.Empty, string.Empty},
            {AnimationId.Idle, "Idle"},
            {AnimationId.FwdWalk, "MoveForward"},
            {AnimationId.BackWalk, "MoveBackward"},
            {AnimationId.JumpBack, "JumpBack"},
            {AnimationId.StayReady, "SabreIdle"},
            {AnimationId.Jab, "Jab"},
            {AnimationId.Lunge, "Lunge"},
            {AnimationId.Parry, "Parry"},
            {AnimationId.Remise, "Remise"},
            {AnimationId.CounterAtack, "CounterAttack"},
            {AnimationId.Feint, "Feint"},
            {AnimationId.Doublet, "Doublet"},
            {AnimationId.Beat, "Beat"},
            {AnimationId.Volt, "Volt"},
            {AnimationId.CounterTemp, "CounterTemp"},
            {AnimationId.WeaponGame, "WeaponGame"},
            {AnimationId.JabMastered, "JabMastered"},
            {AnimationId.LungeMastered, "LungeMastered"},
            {AnimationId.ParryMastered, "ParryMastered"},
            {AnimationId.RemiseMastered, "RemiseMastered"},
            {AnimationId.CounterAtackMastered, "CounterAttackMastered"},
            {AnimationId.FeintMastered, "FeintMastered"},
            {AnimationId.DoubletMastered, "DoubletMastered"},
            {AnimationId.BeatMastered, "BeatMastered"},
            {AnimationId.VoltMastered, "VoltMastered"},
            {AnimationId.CounterTempMastered, "CounterTempMastered"},
            {AnimationId.WeaponGameMastered, "WeaponGameMastered"}
        };
        _animIdToActionType = new Dictionary<AnimationId, BattleActionType> {
            {AnimationId.Jab, BattleActionType.Jab}, 
            {AnimationId.Lunge, BattleActionType.Lunge},
            {AnimationId.Parry, BattleActionType.Parry}, 
            {AnimationId.Remise, BattleActionType.RemiseOrBack},
            {AnimationId.CounterAtack, BattleActionType.CounterAttack}, 
            {AnimationId.Feint, BattleActionType.Feint},
            {AnimationId.Doublet, BattleActionType.Doublet}, 
            {AnimationId.Beat, BattleActionType.Beat}, 
            {AnimationId.Volt, BattleActionType.Volt},
            {AnimationId.CounterTemp, BattleActionType.CounterTemp}, 
            {AnimationId.WeaponGame, BattleActionType.WeaponGame}, 
            {
                AnimationId.JabMastered, BattleActionType.JabMw
            }, {
                AnimationId.LungeMastered, BattleActionType.LungeMw
            }, {
                AnimationId.ParryMastered, BattleActionType.ParryMw
            }, {
                AnimationId.RemiseMastered, BattleActionType.RemiseMw
            }, 
            {
                AnimationId.FeintMastered, BattleActionType.FeintMw
            }, {
                AnimationId.DoubletMastered, BattleActionType.DoubletMw
            }, {
                AnimationId.BeatMastered, BattleActionType.BeatMw
            }, {
                AnimationId.VoltMastered, BattleActionType.VoltMw
            }, {
                AnimationId.CounterTempMastered, BattleActionType.CounterTempMw
            }, {
                AnimationId.CounterAtackMastered, BattleActionType.CounterAttackMw
            }
        };

        // Both lists are built once and reused by every cycle; each controller's Start resets its
        // own per-run flags.
        _attackAnimations = AttackMovesDataSequencesGenerator.GenerateAttackSequence();
        _awaitAnimationControllers = AttackMovesDataSequencesGenerator.GenerateStartAnimSequence(this, OnStartAnimReady);
    }

    private void OnDestroy() {
        CleanUp();
    }

    /// <summary>
    /// Init must run first: it fills the injected fields and hooks the animator state callbacks
    /// that the await controllers rely on.
    /// </summary>
    public void StartRecording() {
        Init();
        _fsm.enabled = true;
        _dataToStore = new MovesAnimationData();
        _transitionStorage = Resources.Load<TransitionStorage>("transitions");

    }

    /// <summary>
    /// CleanUp nulls _dataToStore, so SaveRecords or AllJobDone has to run before this call.
    /// </summary>
    public void StopRecording() {
        _fsm.enabled = false;
        CleanUp();
    }

    public void SaveRecords() {
        AttackMovesRecordsReadWrite.AddToProtocol(_dataToStore, _playerConstructor.Gender);
    }

    public string GetAnimNameById(AnimationId id) {
        return _animIdToStateName[id];
    }

    private void Init() {
        ContainerHolder.Container.BuildUp(this);
        _playerMovement = Constructor.GetComponent<PlayerMovement>();
        _playerConstructor.AnimEventDispatcher.OnAnimatorStateEnterEvent += OnAnimatorStateEnter;
        _playerConstructor.AnimEventDispatcher.OnAnimatorStateExitEvent += OnAnimatorStateExit;
        _playerMovement.enabled = false;
    }

    /// <summary>
    /// Returns to the pre-start state. Both indices go back to the first pair, and each controller
    /// is force-cleaned so a pending delayed completion never calls OnDone. Animator callbacks are
    /// unhooked and movement is re-enabled. The null checks let it run from OnDestroy even if
    /// recording never started.
    /// </summary>
    private void CleanUp() {
        _dataToStore = null;
        _activeRecordData = null;
        _awaitingAnimationCtrlIdx = 0;
        _awaitingAttackAnimationIdx = 0;
        if (_awaitAnimationControllers != null) {
            for (int i = 0; i < _awaitAnimationControllers.Length; i++) {
                _awaitAnimationControllers[i].ForceCleanUp();
            }
        }

        if (_playerConstructor != null && _playerConstructor.AnimEventDispatcher != null) {
            _playerConstructor.AnimEventDispatcher.OnAnimatorStateEnterEvent -= OnAnimatorStateEnter;
            _playerConstructor.AnimEventDispatcher.OnAnimatorStateExitEvent -= OnAnimatorStateExit;
        }

        if (_playerMovement != null) {
            _playerMovement.enabled = true;
        }
    }

    /// <summary>
    /// The fallback is 0.2 seconds expressed as a fraction of the current state's length, e.g. a
    /// 0.8 s state gives 0.25. A value stored for the pair (current state hash, target name)
    /// replaces it, and the target always starts at normalized time 0 on layer 0.
    /// </summary>
    public void CrossFadeTo(string stateName) {
        AnimatorStateInfo state = Animator.GetCurrentAnimatorStateInfo(0);
        float defaultTransitionTime = 0.2f/state.length;
        if (_transitionStorage.TransitionsDictionary.ContainsKey(state.shortNameHash)) {
            if (_transitionStorage.TransitionsDictionary[state.shortNameHash].ContainsKey(stateName)) {
                defaultTransitionTime = _transitionStorage.TransitionsDictionary[state.shortNameHash][stateName];
            }
        }
        Animator.CrossFade(stateName, defaultTransitionTime, 0, 0f);
    }

    /// <summary>
    /// The guard stops a second cycle from starting while the previous record has not yet been
    /// handed over by ReturnToIdle.
    /// </summary>
    public void ChooseStartAnimation() {
        if (_activeRecordData != null) {
            Debug.LogError("Active record data is not flushed");
            return;
        }

        // The pair is the lead-in controller at the inner index and the attack at the outer index;
        // the controller's BlendValue is kept with the record.
        AnimationId fromAnim = _awaitAnimationControllers[_awaitingAnimationCtrlIdx].AnimId;
        AnimationId toAnim = _attackAnimations[_awaitingAttackAnimationIdx];

        _activeRecordData = new MoveRecordData {
            ActionType = _animIdToActionType[_attackAnimations[_awaitingAttackAnimationIdx]],
            FromAnim = fromAnim,
            ToAnim = toAnim,
            BlendParameter = _awaitAnimationControllers[_awaitingAnimationCtrlIdx].BlendValue
        };
        _awaitAnimationControllers[_awaitingAnimationCtrlIdx].Start();
    }

    /// <summary>
    /// Must follow ChooseStartAnimation, since it writes into _activeRecordData.
    /// </summary>
    public void ChooseAttackMove() {
        _startAttackPosition = _playerAttack.transform.position;
        _startAttackRotation = _playerAttack.transform.rotation;
        
        // This keeps only the phase within the current loop of the lead-in, e.g. normalizedTime
        // 2.35 gives 0.35.
        _activeRecordData.NormalizedTime = _playerConstructor.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1f;

        _playerConstructor.AnimEventProcessor.RemoveEvents("AttackComplete");
        _playerConstructor.AnimEventProcessor.RemoveEvents("BlockStart");
        _playerConstructor.AnimEventProcessor.RemoveEvents("BlockEnd");
        _playerConstructor.AnimEventProcessor.RemoveEvents("BlockComplete");
        AnimationId animId = _attackAnimations[_awaitingAttackAnimationIdx];
        CrossFadeTo(_animIdToStateName[animId]);
        LogUtils.FrameLog("Attack ordered " + _animIdToStateName[animId]);
        // These subscriptions are added on every cycle and removed in ResetToStartPosition;
        // without that removal, handlers would stack and the FSM would get duplicate events.
        _playerConstructor.AnimEventDispatcher.OnHitStart += OnHitStart;
        _playerConstructor.AnimEventDispatcher.OnAttackComplete += OnAttackComplete;
        _playerConstructor.AnimEventDispatcher.OnHitEnd += OnHitEnd;
        _playerConstructor.AnimEventDispatcher.OnBlockStart += OnBlockStart;
        _playerConstructor.AnimEventDispatcher.OnBlockEnd += OnBlockEnd;
        _playerConstructor.AnimEventDispatcher.OnBlockComplete += OnBlockComplete;
    }

    /// <summary>
    /// This and WaitUntilActionComplete both record DamagerInactive frames; ReturnToIdle later
    /// trims the trailing ones.
    /// </summary>
    public void WaitDamagerActive() {
        RecordMoveFrameData(MoveFrameState.DamagerInactive);
    }

    public void DamagerActive() {
        RecordMoveFrameData(MoveFrameState.DamagerActive);
    }
    public void BlockActive() {
        RecordMoveFrameData(MoveFrameState.BlockActive);
    }

    public void WaitUntilActionComplete() {
        RecordMoveFrameData(MoveFrameState.DamagerInactive);
    }

    /// <summary>
    /// Trailing DamagerInactive frames are dropped except for Volt and VoltMw. For example, states
    /// [Inactive, Active, Active, Inactive, Inactive] become [Inactive, Active, Active]. A record
    /// with no active frame ends up empty.
    /// </summary>
    public void ReturnToIdle() {
        if (_activeRecordData.ActionType != BattleActionType.Volt && _activeRecordData.ActionType != BattleActionType.VoltMw) {
            for (int i = _activeRecordData.Frames.Count-1; i >= 0; i--) {
                if (_activeRecordData.Frames[i].State == MoveFrameState.DamagerInactive) {
                    _activeRecordData.Frames.RemoveAt(i);
                } else {
                    break;
                }
            }
        }

        // Only x travel counts, as an absolute value, so forward and backward moves both give a
        // positive distance.
        _activeRecordData.MoveDistance = Mathf.Abs(_playerAttack.transform.position.x - _startAttackPosition.x);
        
        // The record goes into the list matching the character's gender; with any other value it
        // is logged and dropped.
        if (_playerConstructor.Gender == PlayerChar.Male) {
            _dataToStore.ManRecords.Add(_activeRecordData);
        } else if (_playerConstructor.Gender == PlayerChar.Female) {
            _dataToStore.WomanRecords.Add(_activeRecordData);
        } else {
            Debug.LogError("Unspecified gender");
        }

        _activeRecordData = null;
        
        CrossFadeTo(_animIdToStateName[AnimationId.Idle]);
        // The one-second wait runs after the idle cross-fade has been ordered, before the next
        // pair is chosen.
        StartCoroutine(WaitForNextCycleStart());
    }

    public void AllJobDone() {
        SaveRecords();
    }
    
    /// <summary>
    /// Forwards a state entry to the single active controller. If a second active one is found, it
    /// logs and returns, so the first has already received the event.
    /// </summary>
    private void OnAnimatorStateEnter(AnimationStateInfo stateInfo) {
        bool isSet = false;
        for (int i = 0; i < _awaitAnimationControllers.Length; i++) {
            AwaitAnimBaseController controller = _awaitAnimationControllers[i];
            if (controller.IsActive) {
                if (isSet) {
                    Debug.LogError("Few await controllers are active");
                    return;
                }
                controller.OnAnimationStateChanged(stateInfo);
                isSet = true;
            }
        }
    }

    private void OnStartAnimReady() {
        _fsm.SendEvent(EvtOnStartAnimationReady);
    }

    /// <summary>
    /// Subscribed and unsubscribed alongside the enter handler but does nothing.
    /// </summary>
    private void OnAnimatorStateExit(AnimationStateInfo stateInfo) {
    }

    /// <summary>
    /// Keeps at most one frame per FrameNum at the tail: a second call in the same frame replaces
    /// the last entry. For example, Inactive then Active at frame 12 leaves only Active.
    /// </summary>
    private void RecordMoveFrameData(MoveFrameState state) {
        var frameData = _movesAnimationDataDispatcher.GetCurrentAttackFrameData(_startAttackPosition, _startAttackRotation);
        frameData.State = state;
        if (_activeRecordData.Frames.Count > 0) {
            MoveFrameData lastElement = _activeRecordData.Frames[_activeRecordData.Frames.Count - 1];
            if (lastElement != null) {
                if (lastElement.FrameNum == frameData.FrameNum) {
                    _activeRecordData.Frames.Remove(lastElement);
                }
            }
        }
        _activeRecordData.Frames.Add(frameData);
    }

    /// <summary>
    /// Order matters here: the indices advance first, then the hit and block handlers are unhooked
    /// and the player is placed at the arena start, and only then does the FSM hear
    /// OnReadyForNextCycle.
    /// </summary>
    private IEnumerator WaitForNextCycleStart() {
        yield return new WaitForSeconds(1);
        SelectNextSequence();
        ResetToStartPosition();
        _fsm.SendEvent(EvtOnReadyForNextCycle);
    }

    /// <summary>
    /// Advances the inner controller index and wraps into the next attack, skipping invalid pairs.
    /// For example, after Remise→CounterAtack every other lead-in is skipped for CounterAtack. For
    /// CounterAtackMastered only the RemiseMastered lead-in is kept. When the attacks run out,
    /// AllDataRecorded is sent.
    /// </summary>
    private void SelectNextSequence() {
        do {
            _awaitingAnimationCtrlIdx++;
            if (_awaitingAnimationCtrlIdx >= _awaitAnimationControllers.Length) {
                _awaitingAnimationCtrlIdx = 0;
                _awaitingAttackAnimationIdx++;
                LogUtils.FrameLog("Increasing _awaitingAttackAnimationIdx " + _awaitingAttackAnimationIdx);
                if (_awaitingAttackAnimationIdx >= _attackAnimations.Length) {
                    _fsm.SendEvent(EvtAllDataRecorded);
                    return;
                }
            }
        } while (!IsCurrentSequenceValid());
    }

    /// <summary>
    /// The only rule: CounterAtack may start only from Remise and CounterAtackMastered only from
    /// RemiseMastered, and every other pair is valid.
    /// </summary>
    private bool IsCurrentSequenceValid() {

        AnimationId fromAnim = _awaitAnimationControllers[_awaitingAnimationCtrlIdx].AnimId;
        AnimationId attackAnim = _attackAnimations[_awaitingAttackAnimationIdx];

        bool counterNotFromRemise = (attackAnim == AnimationId.CounterAtack && fromAnim != AnimationId.Remise) ||
                       (attackAnim == AnimationId.CounterAtackMastered && fromAnim != AnimationId.RemiseMastered);
        
        bool result = (!counterNotFromRemise);

        return result;
    }

    private void OnHitStart(float timestamp) {
        _fsm.SendEvent(EvtOnDamagerActive);
    }
    
    private void OnHitEnd() {
        _fsm.SendEvent(EvtOnDamagerDisabled);        
    }

    private void OnBlockStart() {
        LogUtils.FrameLog("BlockStart");
        _fsm.SendEvent(EvtOnBlockStarted);
    }
    
    private void OnBlockEnd() {
        LogUtils.FrameLog("BlockEnd");
        _fsm.SendEvent(EvtOnBlockEnded);        
    }

    private void ResetToStartPosition() {
        _playerConstructor.AnimEventDispatcher.OnHitStart -= OnHitStart;
        _playerConstructor.AnimEventDispatcher.OnAttackComplete -= OnAttackComplete;
        _playerConstructor.AnimEventDispatcher.OnHitEnd -= OnHitEnd;
        _playerConstructor.AnimEventDispatcher.OnBlockStart -= OnBlockStart;
        _playerConstructor.AnimEventDispatcher.OnBlockEnd -= OnBlockEnd;
        _playerConstructor.AnimEventDispatcher.OnBlockComplete -= OnBlockComplete;
        
        var arenaStartPosController = ContainerHolder.Container.Resolve<ArenaStartPosController>();
        var targetTransform = arenaStartPosController.GetPlayerStartPos();
        _playerConstructor.transform.position = targetTransform.position;
        _playerConstructor.transform.rotation = targetTransform.rotation;
    }

    private void OnAttackComplete() {
        LogUtils.FrameLog("Attack complete");
        _fsm.SendEvent(EvtOnAttackComplete);
    }

    /// <summary>
    /// It sends the same FSM event as an attack completion, so blocks and attacks share the step
    /// that follows.
    /// </summary>
    private void OnBlockComplete() {
        LogUtils.FrameLog("Block complete");
        _fsm.SendEvent(EvtOnAttackComplete);        
    }

    /// <summary>
    /// Polls each active controller every frame; among the controllers, only the move controller
    /// does work in Update.
    /// </summary>
    private void Update() {
        for (int i = 0; i < _awaitAnimationControllers.Length; i++) {
            if (_awaitAnimationControllers[i].IsActive) {
                _awaitAnimationControllers[i].Update();
            }
        }
    }
}
}
