// A scene component told when the start-up is done (by TaskCallInit, lowest priority first).
namespace Fencing
{
    public interface IInitable
    {
        int Priority { get; }

        void OnInitDone();
    }
}
