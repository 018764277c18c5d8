using System;

namespace Fencing
{
    public interface IPlayerInput
    {
        event Action<S.BattleActionSlot> ActionSelected;
        event Action<bool> OnBackwardPressed;
        event Action<bool> OnForwardPressed;
        event Action OnResetMovement;
    }
}
