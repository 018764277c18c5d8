namespace Fencing
{
    public enum AIMode
    {
        Off,
        Normal,
        Hard
    }
}
