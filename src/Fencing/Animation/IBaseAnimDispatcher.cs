using System;

namespace Fencing
{
    public interface IBaseAnimDispatcher
    {
        event Action<float> OnHitStart;
        event Action OnAttackComplete;
        event Action OnBlockComplete;
    }
}
