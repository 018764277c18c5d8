namespace Fencing
{
    public enum QTESequenceDirection
    {
        Left,
        Right
    }
}
