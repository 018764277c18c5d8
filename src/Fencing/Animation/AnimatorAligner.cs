/*
 * Applies the animator's root motion to the parent transform, keeping a fencer inside its lane and
 * at a set distance from the opponent. SafeStart takes the Animator and AnimEventDispatcher from
 * the same object, and the opponent's SportsmanConstructor via the parent's Sportsman. The
 * opponent's aligner is filled only when that constructor reports a model change, and until then
 * arena movement is skipped. SetMoveRestriction and SetDistanceBetweenOpponents supply the limits
 * that OnAnimatorMove and ProcessPosRestrictions apply each frame, and a state tagged Cutscene
 * switches to unrestricted motion.
 */
using PestelLib.Log;
using PestelLib.Replay;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fencing
{
    public class AnimatorAligner : InitableMonoBehaviour
    {
        [Dependency] private GameBBMediator _gameManager;
        [Dependency] private ReplayManager _replayManager;

        private Animator _animator;
        private SportsmanConstructor _opponentConstructor;
        private AnimatorAligner _opponentAligner;
        private AnimEventDispatcher _animEventDispatcher;

        private float _maxDistanceBetweenOpponents;
        private float _minDistanceBetweenOpponents;
        private bool _collision;

        private enum Mode
        {
            Restricted,
            Free
        }

        [Tooltip("UnityHack: Transition during another one is not properly supported in Unity, it leads to incorrect animator data, this modifier reduces speed in this case, such transitions also have reduced duration in AnimatorCrossfade.")]
        [SerializeField] private float _multiTransitionSpeedModifier = 0.5f;
        private Mode _mode;
        private bool _iAmGoingRight;

        private Transform Target { set; get; }

        public double SpeedMultiplier { get; set; }
        public bool IgnoreMovementRestrictions { get; set; }
        public bool IgnoreOpponent { get; set; }
        public float MyMoveRestrictionX { get; private set; }
        public float OppMoveRestrictionX { get; private set; }
        /// <summary>
        /// Predicted gap on x: the opponent's position against this fencer's position plus the
        /// current root-motion delta.
        /// </summary>
        public float DistanceBetweenOpponents {
            get { return Mathf.Abs(_opponentAligner.Position.x - (Target.position.x + _animator.deltaPosition.x)); }
        }

        public Vector3 Position
        {
            get { return transform.position; }
        }

        /// <summary>
        /// Maps the position to 0 at this fencer's restriction point and 1 at the opponent's: going
        /// right with points 0 and 10, x 2.5 gives 0.25; going left with points 10 and 0, x 7.5
        /// also gives 0.25.
        /// </summary>
        public float RelativePosition()
        {
            if (IAmGoingRight)
            {
                return (Target.position.x - MyMoveRestrictionX) / (OppMoveRestrictionX - MyMoveRestrictionX);
            }

            if(IAmGoingLeft)
            {
                return 1 - (Target.position.x - OppMoveRestrictionX) / (MyMoveRestrictionX - OppMoveRestrictionX);
            }

            return 0;
        }

        protected override void SafeStart()
        {
            _animator = GetComponent<Animator>();
            _animEventDispatcher = GetComponent<AnimEventDispatcher>();

            Target = transform.parent;

            var opponent = Target.GetComponent<Sportsman>();

            _opponentConstructor = opponent.Opponent.GetComponent<SportsmanConstructor>();
            _opponentConstructor.SubscribeOnModelChanged(OnOpponentModelChanged);

            _animEventDispatcher.OnAnimatorStateEnterEvent += OnAnimatorStateEnter;
            _mode = Mode.Restricted;

            SpeedMultiplier = 1f;
        }

        public void SetMoveRestriction(float myRestrictionPoint, float oppRestrictionPoint, bool isFacingRight)
        {
            MyMoveRestrictionX = myRestrictionPoint;
            OppMoveRestrictionX = oppRestrictionPoint;
            _iAmGoingRight = isFacingRight;
        }

        public void SetDistanceBetweenOpponents(float min, float max)
        {
            _minDistanceBetweenOpponents = min;
            _maxDistanceBetweenOpponents = max;
        }

        private void OnOpponentModelChanged()
        {
            _opponentAligner = _opponentConstructor.AnimatorAligner;
        }

        private void OnAnimatorMove()
        {
            if (!Initialized) return;

            // While Target is parented to another transform, root motion is not applied at all.
            if (Target.transform.parent != null)
            {
                return;
            }

            if (!_gameManager.IsInArena)
            {
                // A NaN delta x is dropped so the position is not corrupted.
                if (!float.IsNaN(_animator.deltaPosition.x))
                {
                    Target.position += _animator.deltaPosition;
                }
                return;
            }

            if (_animator == null || _opponentAligner == null) return;

            // During replay playback, or with no replay manager injected, root motion is not
            // applied.
            if (_replayManager == null || _replayManager.IsPlaying) return;

            if (_mode == Mode.Free)
            {
                Target.position += _animator.deltaPosition;
                return;
            }

            // With restrictions ignored, only x moves, by velocity times SpeedMultiplier times
            // frame time; the delta's y and z are discarded.
            if (IgnoreMovementRestrictions)
            {
                var finalValue = Target.position.x + _animator.velocity.x * (float)SpeedMultiplier * Time.deltaTime;
                Target.position = new Vector3(finalValue, Target.position.y, Target.position.z);

                return;
            }

            var isOpponentInTransition = _animator.IsInTransition(0) && _animator.GetBool("MultiTransition");

            // With IgnoreOpponent this fencer's own unscaled velocity stands in for the
            // opponent's.
            double opponentSpeed = IgnoreOpponent ? _animator.velocity.x : _opponentConstructor.Animator.velocity.x;
            double mySpeed = isOpponentInTransition
                ? _animator.velocity.x * _multiTransitionSpeedModifier
                : _animator.velocity.x;
            var deltaSpeed = (mySpeed + opponentSpeed) * 0.5;

            // pushAway is true when the gap is growing, since when facing right the gap changes by
            // opponentSpeed minus mySpeed. In that case closeness does not count as a collision.
            var pushAway = (IAmGoingRight && mySpeed < opponentSpeed) || (IAmGoingLeft && mySpeed > opponentSpeed);

            _collision = DistanceBetweenOpponents < _minDistanceBetweenOpponents && !pushAway;

            // In a collision both speeds are averaged: moving at 1.0 against an opponent at -0.6
            // gives 0.2.
            var finalSpeed = _collision ? deltaSpeed : mySpeed;

            var finalPosX = (Target.position.x + finalSpeed * SpeedMultiplier * Time.deltaTime);
            var finalPosition = new Vector3((float)finalPosX, Target.position.y, Target.position.z);
            Target.position = ProcessPosRestrictions(finalPosition);
        }

        private bool IAmGoingRight => _iAmGoingRight;
        private bool IAmGoingLeft => !_iAmGoingRight;

        /// <summary>
        /// First stops the fencer from passing behind its own restriction point. It then caps
        /// advance at the opponent's restriction point minus the minimum distance, judged from the
        /// animator object's position plus delta rather than newPosition. Finally, unless
        /// IgnoreOpponent is set, any move is refused while the predicted gap exceeds the maximum
        /// distance.
        /// </summary>
        private Vector3 ProcessPosRestrictions(Vector3 newPosition)
        {
            if ((IAmGoingRight && newPosition.x < MyMoveRestrictionX) || (IAmGoingLeft && newPosition.x > MyMoveRestrictionX))
            {
                newPosition.x = MyMoveRestrictionX;
            }

            if (IAmGoingRight)
            {
                var maxPosX = OppMoveRestrictionX - _minDistanceBetweenOpponents;

                if (Position.x + _animator.deltaPosition.x > maxPosX)
                {
                    return new Vector3(maxPosX, Target.position.y, Target.position.z);
                }
            }
            else
            {
                var maxPosX = OppMoveRestrictionX + _minDistanceBetweenOpponents;

                if (Position.x + _animator.deltaPosition.x < maxPosX)
                {
                    return new Vector3(maxPosX, Target.position.y, Target.position.z);
                }
            }

            if (!IgnoreOpponent)
            {
                var dist = DistanceBetweenOpponents;
                if (dist > _maxDistanceBetweenOpponents)
                {
                    return Target.position;
                }
            }

            return newPosition;
        }

        private void OnAnimatorStateEnter(AnimationStateInfo stateInfo)
        {
            // Any state tagged Cutscene lets root motion move freely; every other tag restores
            // restricted mode.
            _mode = stateInfo.Tag == "Cutscene" ? Mode.Free : Mode.Restricted;
        }

        private void OnDestroy()
        {
            if (_opponentConstructor != null)
            {
                _opponentConstructor.UnsubscribeOnModelChanged(OnOpponentModelChanged);
            }

            if(_animEventDispatcher != null)
            {
                _animEventDispatcher.OnAnimatorStateEnterEvent -= OnAnimatorStateEnter;
            }
        }
    }
}
