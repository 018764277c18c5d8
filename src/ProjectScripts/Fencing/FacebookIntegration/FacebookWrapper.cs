// The game's view of the Facebook SDK state: whether it is set up and whether the player is signed in.
using Facebook.Unity;

namespace FacebookIntegration
{
    public static class FacebookWrapper
    {
        public static bool IsInitialized
        {
            get { return FB.IsInitialized; }
        }

        public static bool IsLoggedIn
        {
            get { return FB.IsInitialized && FB.IsLoggedIn; }
        }
    }
}
