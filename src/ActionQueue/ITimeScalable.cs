namespace Fencing.ActionQueue
{
    public interface ITimeScalable
    {
        float TimeScale { get; set; }
    }
}
