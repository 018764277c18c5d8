namespace Fencing
{
    public enum CustomizationFlagType
    {
        Left,
        Right,
        PlayerFlagOverride,
        OpponentFlagOverride
    }
}
