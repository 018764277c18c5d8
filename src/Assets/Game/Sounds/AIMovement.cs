/*
 * Lets the AI opponent set the forward and backward movement flags directly, then recompute its
 * movement state.
 */
namespace Fencing
{
    public class AIMovement : SportsmanMovement
    {
        protected override void ProcessInputForward(bool pressed)
        {
            _forwardPressed = pressed;
            UpdateMovementState();
        }

        protected override void ProcessInputBackward(bool pressed)
        {
            _backwardPressed = pressed;
            UpdateMovementState();
        }
    }
}
