namespace Fencing
{
    public enum ArenaStartPosSportsman
    {
        Player,
        Opponent
    }
}
