namespace Fencing
{
    public enum PointEdge
    {
        Left,
        Right
    }
}
