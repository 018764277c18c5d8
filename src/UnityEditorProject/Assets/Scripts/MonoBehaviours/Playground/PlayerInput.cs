/*
 * Reads legacy Unity input buttons and a horizontal axis, with their names built from a per-player
 * prefix. It raises an action choice and press/release events for forward and backward movement.
 * The names are built in Start, so KeyPrefix must be set before Start runs. Setting it after that
 * has no effect. Movement uses two thresholds per direction, so small axis changes near one
 * threshold do not flood events.
 */
using System;
using UnityEngine;

namespace Fencing
{
    public class PlayerInput : MonoBehaviour, IPlayerInput
    {
        /// <summary>
        /// With the default prefix the names are "P2Fire1" and so on, and they must exist as Input
        /// Manager entries.
        /// </summary>
        [SerializeField]
        private string _keyPrefix = "P2";

        private bool _backwardPressed;

        private bool _forwardPressed;

        private string _fire1Button;
        private string _fire2Button;
        private string _fire3Button;
        private string _horizontalAxis;

        public string KeyPrefix
        {
            get => _keyPrefix;
            set => _keyPrefix = value;
        }

        private void Start()
        {
            // Example: with prefix "P1" the buttons are "P1Fire1", "P1Fire2" and "P1Fire3", and
            // the axis is "P1Horizontal".
            _fire1Button = KeyPrefix + "Fire1";
            _fire2Button = KeyPrefix + "Fire2";
            _fire3Button = KeyPrefix + "Fire3";
            _horizontalAxis = KeyPrefix + "Horizontal";
        }

        public event Action<S.BattleActionSlot> ActionSelected;

        public event Action<bool> OnBackwardPressed;

        public event Action<bool> OnForwardPressed;

        public event Action OnResetMovement;

        private void Update()
        {
            // The else-if chain raises at most one action per frame, with priority Fire1, then
            // Fire2, then Fire3.
            if (UnityEngine.Input.GetButtonDown(_fire1Button))
            {
                // These events are raised without a null check, so a subscriber must be attached
                // before input arrives.
                ActionSelected(S.BattleActionSlot.Attack);
            }
            else if (UnityEngine.Input.GetButtonDown(_fire2Button))
            {
                ActionSelected(S.BattleActionSlot.Defence);
            }
            else if (UnityEngine.Input.GetButtonDown(_fire3Button))
            {
                ActionSelected(S.BattleActionSlot.Fient);
            }

            // Backward is pressed below -0.2 and released only above -0.1. An axis value of -0.15
            // after a press therefore keeps it pressed.
            if (UnityEngine.Input.GetAxisRaw(_horizontalAxis) < -0.2f && !_backwardPressed)
            {
                _backwardPressed = true;
                OnBackwardPressed(true);
            }
            if (UnityEngine.Input.GetAxisRaw(_horizontalAxis) > -0.1f && _backwardPressed)
            {
                _backwardPressed = false;
                OnBackwardPressed(false);
            }

            // Forward mirrors this: it is pressed above 0.2 and released only below 0.1.
            if (UnityEngine.Input.GetAxisRaw(_horizontalAxis) > 0.2f && !_forwardPressed)
            {
                _forwardPressed = true;
                OnForwardPressed(true);
            }
            if (UnityEngine.Input.GetAxisRaw(_horizontalAxis) < 0.1f && _forwardPressed)
            {
                _forwardPressed = false;
                OnForwardPressed(false);
            }
        }
    }
}
