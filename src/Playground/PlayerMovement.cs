/*
 * Converts forward and backward press and release input into the player's movement state. Each
 * release is delayed by 0.075 s so that brief gaps in input do not stop movement. A new press or
 * release of the same direction cancels any pending release. Every input change also records the
 * current x position in the battle statistics.
 */
using System.Collections;
using UnityEngine;

namespace Fencing
{
    public class PlayerMovement : SportsmanMovement
    {
        private Coroutine _releaseForward;
        private Coroutine _releaseBackward;

        protected override void ProcessInputForward(bool pressed)
        {
            // Cancelling the pending release first means a press arriving within 0.075 s of a
            // release keeps the flag true with no gap. It also stops an older release coroutine
            // from clearing the flag after a newer press.
            if (_releaseForward != null)
            {
                StopCoroutine(_releaseForward);
                _releaseForward = null;
            }

            if (pressed)
            {
                _forwardPressed = true;
                UpdateMovementState();
            }
            else
            {
                // The handle is stored so that a later press can stop this delayed release.
                _releaseForward = StartCoroutine(ReleaseForward());
            }

            // Runs for both press and release, with the flag telling the statistics which one it
            // is.
            _gameManager.BattleStatisticsContainer.InitMovePosition(pressed, gameObject.transform.position.x);
        }

        protected override void ProcessInputBackward(bool pressed)
        {
            if (_releaseBackward != null)
            {
                StopCoroutine(_releaseBackward);
                _releaseBackward = null;
            }

            if (pressed)
            {
                _backwardPressed = true;
                UpdateMovementState();
            }
            else
            {
                _releaseBackward = StartCoroutine(ReleaseBackward());
            }

            _gameManager.BattleStatisticsContainer.InitMovePosition(pressed, gameObject.transform.position.x);
        }

        private IEnumerator ReleaseForward()
        {
            // Example: release at t=0, then press at t=0.05. The press stops this coroutine before
            // it clears the flag, so movement continues uninterrupted.
            yield return new WaitForSeconds(0.075f);
            _forwardPressed = false;
            UpdateMovementState();
        }

        private IEnumerator ReleaseBackward()
        {
            yield return new WaitForSeconds(0.075f);
            _backwardPressed = false;
            UpdateMovementState();
        }
    }
}
