namespace Fencing
{
    public enum InputEventType
    {
        OnForwardPressed,
        OnForwardReleased,
        OnBackwardPressed,
        OnBackwardReleased,
        Action
    }
}
