// A battle result screen: shown by the GUI, then told to read the finished battle.
using PestelLib.UI;

namespace Fencing
{
    public interface IInitableScreen : IScreen
    {
        void Init();
    }
}
