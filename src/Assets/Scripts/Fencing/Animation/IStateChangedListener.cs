// A component told when its animator enters or leaves a tagged state (by StateChangedBehavior).
namespace Assets.Scripts.Fencing.Animation
{
    public interface IStateChangedListener
    {
        void OnAnimationEnter(string animationTag);

        void OnAnimationExit(string animationTag);
    }
}
