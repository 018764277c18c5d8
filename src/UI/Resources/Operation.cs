// How a safe-area corrector moves a side of its rect by the safe-area inset.
namespace Fencing
{
    public enum Operation
    {
        AddToLeftSide,
        AddToRightSide,
        SubstractFromLeftSide,
        SubstractFromRightSide
    }
}
