/*
 * Animates an arena spectator whose head follows the midpoint between the two fencers, and which
 * reacts to the battle result and to restarts from GameBBMediator. Start injects the dependencies
 * and then disables the component, so Update does not run until both sportsman constructors have
 * reported a model change. Win, loss and restart are driven by animator triggers and by the weight
 * of animator layer 1. That weight is 1 at start and on restart, 0.5 after a player win and 0
 * otherwise.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityDI;
using UnityEngine;

namespace Fencing {
    public class ArenaSpectatorLookAt : MonoBehaviour {
        [SerializeField] private Animator _spectatorAnimator;

        [SerializeField] private float _headRotationOffset;

        [Dependency("Player")]
        private SportsmanConstructor _playerConstructor;

        [Dependency("Opponent")]
        private SportsmanConstructor _opponentConstructor;

        [Dependency("Player")]
        private Player _player;

        [Dependency("Opponent")]
        private AISportsman _opponent;

        [Dependency]
        private GameBBMediator _gameMediator;

        private bool _isPlayerReady;
        private bool _isOpponentReady;

        private void Start() {
            ContainerHolder.Container.BuildUp(this);

            // Update stays off until both model-changed callbacks have fired. Each callback sets
            // its own flag and re-enables the component only once both flags are true.
            enabled = false;
            _playerConstructor.SubscribeOnModelChanged(PlayerModelChanged);
            _opponentConstructor.SubscribeOnModelChanged(OpponentModelChanged);

            _gameMediator.OnBattleResult += OnBattleResult;
            _gameMediator.RestartBattle += OnRestartBattle;
            
            _spectatorAnimator.SetLayerWeight(1, 1f);
        }

        private void Update() {
            // Skips the frame while either sportsman has no aligner yet.
            if (_playerConstructor.AnimatorAligner == null || _opponentConstructor.AnimatorAligner == null) {
                return;
            }

            float playerRelativePos = _playerConstructor.AnimatorAligner.RelativePosition();
            // The opponent's value is flipped to 1 minus itself and then averaged with the
            // player's. For example, player 0.2 and opponent 0.4 give (0.2 + 0.6) / 2 = 0.4, and
            // _headRotationOffset is added before the value is sent to the animator.
            float opponentRelativePos = 1 - _opponentConstructor.AnimatorAligner.RelativePosition();

            float rotVal = (playerRelativePos + opponentRelativePos) / 2;
            _spectatorAnimator.SetFloat("LookAt", rotVal + _headRotationOffset);
        }

        private void OnDestroy() {
            // These fields can still be null here if Start never ran, so each unsubscribe is
            // guarded.
            if (_playerConstructor != null) {
                _playerConstructor.UnsubscribeOnModelChanged(PlayerModelChanged);
            }

            if (_opponentConstructor != null) {
                _opponentConstructor.UnsubscribeOnModelChanged(OpponentModelChanged);
            }

            if (_gameMediator != null) {
                _gameMediator.OnBattleResult -= OnBattleResult;
                _gameMediator.RestartBattle -= OnRestartBattle;
            }
        }
        
        private void OnRestartBattle() {
            _spectatorAnimator.SetLayerWeight(1, 1f);
            // Clears result triggers left from the previous battle so they cannot fire after the
            // restart.
            _spectatorAnimator.ResetTrigger("Win");
            _spectatorAnimator.ResetTrigger("Loose");
            _spectatorAnimator.ResetTrigger("StopApplause");
            _spectatorAnimator.SetTrigger("Restart");
        }

        private void OnBattleResult() {
            // Clears any pending Restart trigger so it does not override the result animation.
            _spectatorAnimator.ResetTrigger("Restart");
            // Only a strictly higher player score counts as a win. A draw takes the Loose branch
            // with layer weight 0.
            if (_player.Points > _opponent.Points) {
                _spectatorAnimator.SetLayerWeight(1, 0.5f);
                _spectatorAnimator.SetTrigger("Win");
                StartCoroutine(StopApplause());
            } else {
                _spectatorAnimator.SetLayerWeight(1, 0);
                _spectatorAnimator.SetTrigger("Loose");
            }
        }
        
        private IEnumerator StopApplause() {
            // Counts down about three seconds of frame time, one frame per step, before stopping
            // the applause that followed a win.
            float timer = 3;
            while (timer > 0) {
                timer -= Time.deltaTime;
                yield return null;
            }

            _spectatorAnimator.SetTrigger("StopApplause");
        }

        private void PlayerModelChanged() {
            _isPlayerReady = true;

            if (_isPlayerReady && _isOpponentReady) {
                enabled = true;
            }
        }

        private void OpponentModelChanged() {
            _isOpponentReady = true;

            if (_isPlayerReady && _isOpponentReady) {
                enabled = true;
            }
        }

        /// <summary>
        /// Plays a single clap through MasterAudio, using the sound name.
        /// </summary>
        private void ClapSound() {
            MasterAudio.PlaySound("SingleClap");
        }
    }
}
