/*
 * Merges any number of IPlayerInput sources into one input. AddInput subscribes four handlers to a
 * source's events. Each handler first re-raises the event to this object's listeners. Forward,
 * backward and action handlers then append an InputEvent to a history, stamped with the mediator's
 * current frame and a running order number. Reset-movement is forwarded but not recorded.
 * RemoveInput detaches the same handlers, so a source added twice relays each event twice until
 * removed twice.
 */
using System;
using Fencing;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class CompositeInput : InitableMonoBehaviour, IPlayerInput
    {
        
        /// <summary>
        /// The empty initial handlers let the relay methods raise these events with no null check
        /// when nobody has subscribed.
        /// </summary>
        public event Action<BattleActionSlot> ActionSelected = action => {};
        public event Action OnResetMovement;
        public event Action<bool> OnBackwardPressed = pressed => {};
        public event Action<bool> OnForwardPressed = pressed => {};

        private InputHistory _history = new InputHistory();

        [Dependency]
        private GameBBMediator _gameBbMediator;
        
        /// <summary>
        /// Shared by every recorded event type and never reset, so it orders events that share a
        /// frame. For example, a forward press and an action in the same frame might get Order 7
        /// and 8.
        /// </summary>
        private int _inputEventCount = 0;

        private bool _battle = false;
        
        
        public void AddInput(IPlayerInput input)
        {
            // Subscribing to the source's events is the only link kept; the source itself is not
            // stored.
            input.ActionSelected += InputOnActionSelected;
            input.OnBackwardPressed += InputOnOnBackwardPressed;
            input.OnForwardPressed += InputOnOnForwardPressed;
            input.OnResetMovement += InputOnResetMovement;
        }

        private void InputOnOnForwardPressed(bool b)
        {
            OnForwardPressed(b);
            _history.Events.Add(new InputEvent()
            {
                EventType = b ? InputEventType.OnForwardPressed : InputEventType.OnForwardReleased,
                Frame = _gameBbMediator.FrameCount,
                Order = _inputEventCount++
            });
        }

        private void InputOnOnBackwardPressed(bool b)
        {
            OnBackwardPressed(b);
            _history.Events.Add(new InputEvent()
            {
                EventType = b ? InputEventType.OnBackwardPressed : InputEventType.OnBackwardReleased,
                Frame = _gameBbMediator.FrameCount,
                Order = _inputEventCount++
            });
        }

        private void InputOnActionSelected(BattleActionSlot slot)
        {
            ActionSelected(slot);
            _history.Events.Add(new InputEvent()
            {
                EventType = InputEventType.Action,
                Slot = slot,
                
                Frame = _gameBbMediator.FrameCount,
                Order = _inputEventCount++
            });
        }

        private void InputOnResetMovement()
        {
            OnResetMovement();
        }

        /// <summary>
        /// Must receive the same instance that was added, since the handlers are removed from that
        /// object's events.
        /// </summary>
        public void RemoveInput(IPlayerInput input)
        {
            input.ActionSelected -= InputOnActionSelected;
            input.OnBackwardPressed -= InputOnOnBackwardPressed;
            input.OnForwardPressed -= InputOnOnForwardPressed;
            input.OnResetMovement -= InputOnResetMovement;
        }
    }
}
