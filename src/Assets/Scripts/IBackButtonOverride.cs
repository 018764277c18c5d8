// A screen that handles the back button itself instead of the GUI going back.
namespace Fencing
{
    public interface IBackButtonOverride
    {
        void OnBackButtonPressed();
    }
}
