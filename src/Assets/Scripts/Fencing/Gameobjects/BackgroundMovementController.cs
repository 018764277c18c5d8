/*
 * Runs an endless mock fight between two background fencers. Each round,
 * ArenaBackgroundFightController moves a shared anchor to a random position, makes one character
 * attack and the other defend, then waits until both are idle or five seconds have passed. Each
 * ArenaBackgroundFightCharacter plays its action, waits for the dispatcher's completion event,
 * then walks toward the anchor plus its own offset and goes idle once it passes that point.
 * ArenaBackgroundAnimEventDispatcher turns parameterless method calls into the IBaseAnimDispatcher
 * events that the character listens to. Replay start and end hide and show both characters'
 * renderers.
 */
using System;
using Assets.Scripts.Fencing.Animation;
using PestelLib.Replay;
using UnityDI;
using UnityEngine;

namespace Fencing {
    /// <summary>
    /// The events start with empty handlers, so raising them with no subscribers does not throw.
    /// HitStart always reports a timestamp of 0.
    /// </summary>
    public class ArenaBackgroundAnimEventDispatcher : MonoBehaviour, IBaseAnimDispatcher {
        public event Action<float> OnHitStart = timeStamp => { };
        public event Action OnAttackComplete = () => { };
        public event Action OnBlockComplete = () => { };

        private void HitStart() {
            OnHitStart(0);
        }

        private void AttackComplete() {
            OnAttackComplete();
        }
        
        private void BlockComplete() {
            OnBlockComplete();
        }
    }
    
    /// <summary>
    /// Wraps one background fencer's animator, renderers and event dispatcher as a small state
    /// machine. The character is Attacking or Blocking until the action's completion event, then
    /// Moving toward its anchor point, then Idle.
    /// </summary>
    public class ArenaBackgroundFightCharacter : IDisposable {
        private readonly Animator _animator;
        private readonly IBaseAnimDispatcher _animEventDispatcher;
        private readonly Transform _moveAnchor;
        /// <summary>
        /// Offset from the anchor, captured at construction. The target is always the anchor's
        /// current position plus this offset, so moving the anchor moves the target.
        /// </summary>
        private readonly Vector3 _offset;
        private readonly bool _isFacingRight;
        private readonly bool _useLocalPosition;

        /// <summary>
        /// Runs once per attack when the hit-start event arrives. SetAttackCallback replaces it.
        /// </summary>
        private System.Action OnHitStart = () => { };

        private Vector3 CurrentPos => _useLocalPosition ? _animator.transform.localPosition : _animator.transform.position;
        private Vector3 AnchorPos => _useLocalPosition ? _moveAnchor.transform.localPosition : _moveAnchor.transform.position;

        private ArenaBackgroundCharacterState _state;
        public ArenaBackgroundCharacterState State => _state;
        private int _movementDirection;
        private readonly S.BattleActionType[] _attackActions = {
            S.BattleActionType.AttackLeft, 
            S.BattleActionType.AttackRight, S.BattleActionType.AttackMid};
        
        private readonly S.BattleActionType[] _defenceActions = {
            S.BattleActionType.DefenceLeftFirst, 
            S.BattleActionType.DefenceMidSecond, 
            S.BattleActionType.DefenceRightSecond};
        private Renderer[] _meshes;

        public ArenaBackgroundFightCharacter(GameObject sportsman, Transform moveAnchor, bool isFacingRight) {
            _animator = sportsman.GetComponent<Animator>();
            _animEventDispatcher = sportsman.GetComponent<ArenaBackgroundAnimEventDispatcher>();

            _meshes = sportsman.GetComponentsInChildren<Renderer>();

            // _useLocalPosition and _moveAnchor must be set before _offset is computed, because
            // CurrentPos reads the flag. In this constructor both positions are local.
            _useLocalPosition = true;
            _moveAnchor = moveAnchor;
            _offset = CurrentPos - _moveAnchor.localPosition;
            _isFacingRight = isFacingRight;
        }

        /// <summary>
        /// World-space variant for a full SportsmanConstructor. Its dispatcher comes from the
        /// constructor instead of a component lookup.
        /// </summary>
        public ArenaBackgroundFightCharacter(SportsmanConstructor sportsmanConstructor, Transform moveAnchor, bool isFacingRight)
        {
            _animator = sportsmanConstructor.Animator;
            _meshes = sportsmanConstructor.GetComponentsInChildren<Renderer>();
            _animEventDispatcher = sportsmanConstructor.AnimEventDispatcher;

            _useLocalPosition = false;
            _moveAnchor = moveAnchor;
            _offset = CurrentPos - _moveAnchor.position;
            _isFacingRight = isFacingRight;
        }

        /// <summary>
        /// Returns the character to idle and removes all three handlers, so the dispatcher no
        /// longer calls into this object. Removing a handler that was never added has no effect.
        /// </summary>
        public void Dispose() {
            GoToIdle();

            if (_animEventDispatcher != null)
            {
                _animEventDispatcher.OnAttackComplete -= OnActionComplete;
                _animEventDispatcher.OnBlockComplete -= OnActionComplete;
                _animEventDispatcher.OnHitStart -= OnMyHitStart;
            }
        }

        public void SetActive(bool isActive) {
            for (int i = 0; i < _meshes.Length; i++) {
                _meshes[i].enabled = isActive;
            }
        }

        public void SetAttackCallback(Action onAttack) {
            OnHitStart = onAttack;
        }
        
        public void Attack() {
            // Handlers are added for each action and removed by OnMyHitStart and OnActionComplete
            // when they fire.
            _animEventDispatcher.OnHitStart += OnMyHitStart;
            _animEventDispatcher.OnAttackComplete += OnActionComplete;

            // The integer Random.Range excludes its maximum, so each of the three attacks is
            // equally likely. The enum name doubles as the animator state name.
            S.BattleActionType animType = _attackActions[UnityEngine.Random.Range(0, _attackActions.Length)];
            
            _animator.CrossFade(animType.ToString(), 0.1f);

            _state = ArenaBackgroundCharacterState.Attacking;
        }

        public void Defend() {
            _animEventDispatcher.OnBlockComplete += OnActionComplete;
                        
            // The index runs from 0 to 2, which picks one of the three defence states.
            S.BattleActionType animType = _defenceActions[UnityEngine.Random.Range(0, _attackActions.Length)];
            _animator.CrossFade(animType.ToString(), 0.1f);
            
            _state = ArenaBackgroundCharacterState.Blocking;
        }

        /// <summary>
        /// The owner must call this every frame. It only reads positions and never moves the
        /// transform. For example, a character facing right at x 2 with a destination at x 0 moves
        /// with direction −1 and goes idle on the first frame its x drops below 0.
        /// </summary>
        public void Update() {
            if (_state == ArenaBackgroundCharacterState.Moving) {

                var dest = AnchorPos + _offset;
                bool ml = false;
                
                if (_isFacingRight) {
                    ml = _movementDirection == 1 && CurrentPos.x > dest.x ||
                        _movementDirection == -1 && CurrentPos.x < dest.x;
                } else {
                    ml = _movementDirection == 1 && CurrentPos.x < dest.x ||
                        _movementDirection == -1 && CurrentPos.x > dest.x;
                }

                if (ml) {
                    GoToIdle();
                }
            }
        }

        /// <summary>
        /// Unsubscribes before invoking, so the callback runs only once per attack.
        /// </summary>
        private void OnMyHitStart(float timeStamp) {
            _animEventDispatcher.OnHitStart -= OnMyHitStart;

            OnHitStart();
        }

        /// <summary>
        /// The same handler serves both attacks and blocks, so both subscriptions are removed
        /// whichever one fired.
        /// </summary>
        private void OnActionComplete() {
            _animEventDispatcher.OnAttackComplete -= OnActionComplete;
            _animEventDispatcher.OnBlockComplete -= OnActionComplete;

            MoveToPoint();
        }

        /// <summary>
        /// Picks a walking direction from where the destination lies and which way the character
        /// faces. If x is exactly equal, a right-facing character gets direction 1 and a
        /// left-facing one gets −1.
        /// </summary>
        private void MoveToPoint() {

            var dest = AnchorPos + _offset;

            _state = ArenaBackgroundCharacterState.Moving;
            
            if (CurrentPos.x > dest.x) {
                _movementDirection = _isFacingRight ? -1 : 1;
            } else {
                _movementDirection = _isFacingRight ? 1 : -1;
            }

            if (_movementDirection == 1) {
                _animator.CrossFade("MoveForward", 0.1f);
            } else if (_movementDirection == -1) {
                _animator.CrossFade("MoveBackward", 0.1f);
            }
        }
        
        /// <summary>
        /// Direction 0 means no movement, and Update checks positions only while the state is
        /// Moving.
        /// </summary>
        private void GoToIdle() {
            _state = ArenaBackgroundCharacterState.Idle;

            _animator.CrossFade("Idle", 0.1f);
            
            _movementDirection = 0;
        }
    }

    /// <summary>
    /// Owns the two background characters, runs the round loop, and hides the characters during
    /// replays.
    /// </summary>
    public class ArenaBackgroundFightController : MonoBehaviour {

        [Dependency]
        private ReplayManager _replayManager;

        [SerializeField] 
        private GameObject _leftSportsman;

        [SerializeField] 
        private GameObject _rightSportsman;
        
        [SerializeField]
        private Transform _moveAnchor;

        private Vector3 _defaultMoveAnchorPosition;

        private ArenaBackgroundFightCharacter _character1;
        private ArenaBackgroundFightCharacter _character2;

        private void Start() {
            
            ContainerHolder.Container.BuildUp(this);
            
            // The default anchor position is saved so each round's random x stays within one unit
            // of the original and cannot drift.
            _defaultMoveAnchorPosition = _moveAnchor.localPosition;
            
            // The left sportsman faces right and the right sportsman faces left.
            _character1 = new ArenaBackgroundFightCharacter(_leftSportsman, _moveAnchor, true);
            _character2 = new ArenaBackgroundFightCharacter(_rightSportsman, _moveAnchor, false);
            
            StartCoroutine(Fight());

            _replayManager.OnReplayBegin += OnReplayBegin;
            _replayManager.OnReplayEnd += OnReplayEnd;
        }

        private void OnDestroy() {
            if (_character1 != null) {
                _character1.Dispose();
                _character1 = null;
            }

            if (_character2 != null) {
                _character2.Dispose();
                _character2 = null;
            }

            if (_replayManager != null) {
                _replayManager.OnReplayBegin -= OnReplayBegin;
                _replayManager.OnReplayEnd -= OnReplayEnd;
            }
        }

        private void OnReplayBegin() {
            _character1.SetActive(false);
            _character2.SetActive(false);
        }
        
        private void OnReplayEnd() {
            _character1.SetActive(true);
            _character2.SetActive(true);
        }

        private System.Collections.IEnumerator Fight() {
            yield return null;

            while (true) {
                var locPos = _moveAnchor.transform.localPosition;
                // Moves the anchor to a random x within ±1 of its saved default, so a default of 3
                // gives a value from 2 to 4. Y and z keep their current values.
                locPos.x = UnityEngine.Random.Range(_defaultMoveAnchorPosition.x - 1f, _defaultMoveAnchorPosition.x + 1f);
                _moveAnchor.transform.localPosition = locPos;

                ChooseAttacker();

                float timer = 0f;

                // The round ends once both characters are idle, or after more than five seconds,
                // so a missed animation event cannot stall the loop.
                while (_character1.State != ArenaBackgroundCharacterState.Idle || _character2.State != ArenaBackgroundCharacterState.Idle) {
                    timer += Time.deltaTime;
                    if (timer > 5f) {
                        break;
                    }
                    yield return null;
                }
            }
        }
        
    
        private void ChooseAttacker() {
            // Even odds decide which character attacks, and the other one defends.
            if (UnityEngine.Random.Range(0f, 1f) >= 0.5f) {
                _character1.Attack();
                _character2.Defend();
            } else {
                _character2.Attack();
                _character1.Defend();
            }
        }

        private void Update() {
            // Null-conditional, because the characters are created in Start and cleared in
            // OnDestroy.
            _character1?.Update();
            _character2?.Update();
        }
    }
}
