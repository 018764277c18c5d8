namespace Fencing
{
    public enum ArenaBackgroundCharacterState
    {
        Idle,
        Moving,
        Attacking,
        Blocking
    }
}
