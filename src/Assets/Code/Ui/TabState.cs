// The tab shown by the profile tabs screen.
namespace Fencing
{
    public enum TabState
    {
        NotInitialized,
        Profile,
        Achievements,
        Settings
    }
}
