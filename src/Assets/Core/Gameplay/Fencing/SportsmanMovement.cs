/*
 * Base class that turns forward and backward input into movement parameters on the character
 * Animator. Subclasses decide how presses change the two pressed flags and call
 * UpdateMovementState, which derives a direction of -1, 0 or 1. While in a fight, SafeUpdate
 * writes that direction and a damped step distance to the Animator each frame. Each body swap from
 * SportsmanConstructor re-applies the opponent distances and hooks the first-step event, and
 * OnDestroy detaches the handlers.
 */
using PestelLib.SharedLogic.Defs;
using UnityEngine;
using UnityDI;

using S;

namespace Fencing
{
    public abstract class SportsmanMovement : InitableMonoBehaviour
    {
        private enum MovementDirectionEnum
        {
            /// <summary>
            /// These numeric values are sent unchanged as the MoveDirection animator integer.
            /// </summary>
            Backward = -1,
            None = 0,
            Forward = 1
        }
        
        public int MovementDirection { get { return (int)_movementDirectionEnum; } }

        [DependencyAttribute]
        private SportsmanConstructor _sportsmanConstructor;
        [Dependency]
        protected GameBBMediator _gameManager;
        
        private MovementDirectionEnum _movementDirectionEnum;
        
        protected bool _backwardPressed;
        protected bool _forwardPressed;
        
        [DependencyAttribute]
        private CompositeInput _playerInput;
        [DependencyAttribute]
        private Sportsman _player;
        [DependencyAttribute]
        private SportsmanConstructor _constructor;
        [DependencyAttribute]
        private GamePause _gamePause;
        
        /// <summary>
        /// Distances passed to the AnimatorAligner whenever the body changes.
        /// </summary>
        private const float _minDistanceToOpponent = 1.55f;
        private const float _maxDistanceToOpponent = 5f;
        private const float _maxPosition = 4.5f;
        private const float _stepDistanceBlendSpeed = 0.1f;
        
        public float MinDistanceToOpponent => _minDistanceToOpponent;
        public float MaxDistanceToOpponent => _maxDistanceToOpponent;

        private Animator _animator { get { return _constructor.Animator; } }

        protected override void SafeStart()
        {
            ContainerHolder.Container.BuildUp(this);
            
            _playerInput.OnBackwardPressed += PlayerInputOnOnBackwardPressed;
            _playerInput.OnForwardPressed += PlayerInputOnOnForwardPressed;
            _playerInput.OnResetMovement += PlayerInputOnResetMovement;

            // Runs at once if a body already exists, and again after every body swap.
            _constructor.SubscribeOnModelChanged(UpdateBodyData);
        }


        private void PlayerInputOnOnForwardPressed(bool pressed)
        {
            // Repeated reports of the same state are dropped; during a single-player pause only
            // presses are blocked, so a release still reaches the subclass.
            if (_forwardPressed == pressed) return;
            if (pressed && _gamePause.IsSinglePlayerPause) return;
            ProcessInputForward(pressed);
        }

        private void PlayerInputOnOnBackwardPressed(bool pressed)
        {
            if (_backwardPressed == pressed) return;
            if (pressed && _gamePause.IsSinglePlayerPause) return;
            ProcessInputBackward(pressed);
        }

        protected abstract void ProcessInputForward(bool pressed);

        protected abstract void ProcessInputBackward(bool pressed);

        private void PlayerInputOnResetMovement()
        {
            // Clears both flags and recomputes, which always ends in direction None.
            _backwardPressed = false;
            _forwardPressed = false;
            UpdateMovementState();
        }

        private void UpdateBodyData()
        {
            _constructor.AnimatorAligner.SetDistanceBetweenOpponents(_minDistanceToOpponent, MaxDistanceToOpponent);
            // Hooked on the dispatcher of the current body; each new body gets its own
            // subscription.
            _constructor.AnimEventDispatcher.OnFirstStepEnd += OnFirstStepEnd;
        }

        protected void UpdateMovementState()
        {
            // With neither key held, the direction resets, pending FirstStep events are removed
            // and the step distance falls back to 0.
            if (!_backwardPressed && !_forwardPressed)
            {
                _movementDirectionEnum = MovementDirectionEnum.None;
                _sportsmanConstructor.AnimEventProcessor.RemoveEvents("FirstStep");
                _stepDist = 0f;
            }

            // With both keys held none of the branches match, so the previous direction stays.
            if (!_forwardPressed && _backwardPressed)
                _movementDirectionEnum = MovementDirectionEnum.Backward;
            if (_forwardPressed && !_backwardPressed)
                _movementDirectionEnum = MovementDirectionEnum.Forward;
        }

        private float _stepDist;
        public override void SafeUpdate()
        {
            if (_constructor.Body == null)
                return;
            if (!_gameManager.IsInFight)
            {
                // Outside a fight, input is cleared every frame and the animator is held at
                // direction 0.
                _backwardPressed = _forwardPressed = false;
                UpdateMovementState();
                _animator.SetInteger("MoveDirection", 0);
                return;
            }

            _animator.SetInteger("MoveDirection", (int)_movementDirectionEnum);
            // Damped toward _stepDist with 0.1 s damping, so the jump from 0 to 1 after the first
            // step blends in over several frames.
            _animator.SetFloat("StepDist", _stepDist, _stepDistanceBlendSpeed, Time.deltaTime);
        }

        private void OnFirstStepEnd()
        {
            // The first step only raises the step distance while still moving; a release before it
            // leaves 0.
            if (_movementDirectionEnum != MovementDirectionEnum.None)
                _stepDist = 1;
        }
        
        void OnDestroy()
        {
            if (_playerInput != null)
            {
                _playerInput.OnBackwardPressed -= PlayerInputOnOnBackwardPressed;
                _playerInput.OnForwardPressed -= PlayerInputOnOnForwardPressed;
                _playerInput.OnResetMovement -= PlayerInputOnResetMovement;
            }

            if (_constructor != null)
            {
                _constructor.UnsubscribeOnModelChanged(UpdateBodyData);
                // Only the current body's dispatcher is unhooked here.
                if (_constructor.AnimEventDispatcher != null)
                {
                    _constructor.AnimEventDispatcher.OnFirstStepEnd -= OnFirstStepEnd;
                }
            }
        }
    }
}
