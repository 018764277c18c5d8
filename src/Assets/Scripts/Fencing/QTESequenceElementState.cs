namespace Fencing
{
    public enum QTESequenceElementState
    {
        Await,
        Active,
        Success,
        Failed
    }
}
