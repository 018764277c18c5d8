namespace Fencing
{
    public enum HitResult
    {
        HIT,
        MISS,
        BLOCKED,
        FAKE_MISS
    }
}
