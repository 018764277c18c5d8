/*
 * Makes a judge's head follow the bout while its animator is in the Idle state. The component
 * stays disabled until both sportsman models report a change. After that, each frame it fades
 * animator layer 1 in when Idle is entered and out when it is left, and feeds a LookAt value built
 * from both fighters' relative positions.
 */
using DG.Tweening;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    [RequireComponent(typeof(Animator))]
    public class ArenaJudgeHeadTracking : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private float _offset;

        [SerializeField]
        private float _multiplier;

        [Dependency("Player")]
        private SportsmanConstructor _playerConstructor;

        [Dependency("Opponent")]
        private SportsmanConstructor _opponentConstructor;

        private bool _isPlayerReady;
        private bool _isOpponentReady;

        private bool _isInIdle;

        private Tweener _tweener;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            // Update stays off until both model-change callbacks have fired. The ready flags are
            // never cleared, so later model changes leave it enabled.
            enabled = false;

            _playerConstructor.SubscribeOnModelChanged(PlayerModelChanged);
            _opponentConstructor.SubscribeOnModelChanged(OpponentModelChanged);
        }

        private void OnDestroy()
        {
            if (_playerConstructor != null)
            {
                _playerConstructor.UnsubscribeOnModelChanged(PlayerModelChanged);
            }

            if (_opponentConstructor != null)
            {
                _opponentConstructor.UnsubscribeOnModelChanged(OpponentModelChanged);
            }
        }

        private void Update()
        {
            // The frame is skipped until both constructors expose an aligner.
            if (_playerConstructor.AnimatorAligner == null || _opponentConstructor.AnimatorAligner == null)
            {
                return;
            }

            if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                // _isInIdle makes the fade edge-triggered: one tween starts per entry or exit, not
                // one every frame.
                if (!_isInIdle)
                {
                    if (_tweener != null)
                    {
                        // Killing the previous tween keeps two fades from fighting over the layer
                        // weight.
                        _tweener.Kill();
                    }
                    // Fades layer 1's weight from its current value to 1 over a random 0.3 to 0.7
                    // seconds.
                    _tweener = DOTween.To(() => { return _animator.GetLayerWeight(1); },
                        x => { _animator.SetLayerWeight(1, x); },
                        1, Random.Range(0.3f, 0.7f));

                    _isInIdle = true;
                }

                var playerPosition = _playerConstructor.AnimatorAligner.RelativePosition();
                // The opponent's value is mirrored as 1 minus its position, halved, then added to
                // the player's. Player 0.2 and opponent 0.4 give 0.2 + 0.6 / 2 = 0.5.
                var opponentPosition = 1 - _opponentConstructor.AnimatorAligner.RelativePosition();
                var position = playerPosition + (opponentPosition / 2);

                // The sum is shifted by _offset and then scaled by _multiplier before it reaches
                // the animator.
                _animator.SetFloat("LookAt", (position + _offset) * _multiplier);
            }
            else
            {
                if (_isInIdle)
                {
                    if (_tweener != null)
                    {
                        _tweener.Kill();
                    }
                    _tweener = DOTween.To(() => { return _animator.GetLayerWeight(1); },
                        x => { _animator.SetLayerWeight(1, x); },
                        0, Random.Range(0.3f, 0.7f));
                    _isInIdle = false;
                }
            }
        }

        private void PlayerModelChanged()
        {
            _isPlayerReady = true;
            if (_isPlayerReady && _isOpponentReady)
            {
                enabled = true;
            }
        }

        private void OpponentModelChanged()
        {
            _isOpponentReady = true;
            if (_isPlayerReady && _isOpponentReady)
            {
                enabled = true;
            }
        }
    }
}
