using System;
using UnityEngine;

namespace Fencing
{
    // The computer opponent's "hands": AISportsman presses and releases the move buttons and picks actions
    // through it, and CompositeInput hears it like any other player input.
    public class AIInput : MonoBehaviour, IPlayerInput
    {
        public event Action<S.BattleActionSlot> ActionSelected = slot => { };
        public event Action<bool> OnBackwardPressed = pressed => { };
        public event Action<bool> OnForwardPressed = pressed => { };
        public event Action OnResetMovement = () => { };

        private int _direction;

        public void MoveForward()
        {
            if (_direction == 1)
            {
                return;
            }

            Stop();
            _direction = 1;
            OnForwardPressed(true);
        }

        public void MoveBackward()
        {
            if (_direction == -1)
            {
                return;
            }

            Stop();
            _direction = -1;
            OnBackwardPressed(true);
        }

        public void Stop()
        {
            if (_direction == 1)
            {
                OnForwardPressed(false);
            }
            else if (_direction == -1)
            {
                OnBackwardPressed(false);
            }

            _direction = 0;
        }

        public void PerformAction(S.BattleActionSlot slot)
        {
            ActionSelected(slot);
        }
    }
}
