namespace Fencing
{
    public enum QTESequenceElementType
    {
        Attack,
        Defence
    }
}
