/*
 * Tracks a back jump. Jump cancels any attack, sets IsJumpingBack and waits for the body's
 * attack-complete animation event to mark the end. Both completion and Clear detach that handler
 * and reset the flag. Clear is the way to abandon a jump before the animation reports completion.
 */
using System;
using UnityDI;

namespace Fencing
{
    public class PlayerBackJump : InitableMonoBehaviour
    {
        [Dependency]
        private PlayerAttack _playerAttack;

        [Dependency]
        private SportsmanConstructor _constructor;

        public event Action OnBackJump = () => { };

        public event Action OnBackJumpComplete = () => { };

        public bool IsJumpingBack { get; private set; }

        public void Jump()
        {
            IsJumpingBack = true;

            // The attack is cancelled before listening, so that only the jump's own animation
            // completion is awaited.
            _playerAttack.CancelAttack();

            // The end of the back jump is detected through the same attack-complete animation
            // event used for attacks.
            _constructor.AnimEventDispatcher.OnAttackComplete += OnJumpComplete;

            OnBackJump();
        }

        public void Clear()
        {
            // The null check lets Clear run even when the constructor was never injected.
            if (_constructor != null)
            {
                _constructor.AnimEventDispatcher.OnAttackComplete -= OnJumpComplete;
            }

            IsJumpingBack = false;
        }

        private void OnJumpComplete()
        {
            IsJumpingBack = false;
            _constructor.AnimEventDispatcher.OnAttackComplete -= OnJumpComplete;

            OnBackJumpComplete();
        }
    }
}
