// The player's Facebook session: sign in and out (telling listeners), invite friends and share results.
using System;
using Facebook.Unity;
using UnityEngine;

namespace FacebookIntegration
{
    public class FacebookLogin : MonoBehaviour
    {
        private static readonly string[] ReadPermissions = { "public_profile", "user_friends" };

        [SerializeField] private string _shareLink = "https://play.google.com/store/apps";
        [SerializeField] private string _inviteMessage = "Let's fence!";

        public event Action OnLogin = () => { };
        public event Action OnLogout = () => { };

        public void FBLogin(Action onSuccess, Action onFail)
        {
            if (!FB.IsInitialized)
            {
                FB.Init(() => LogIn(onSuccess, onFail));
                return;
            }
            LogIn(onSuccess, onFail);
        }

        public void FBLogout()
        {
            if (FB.IsInitialized)
            {
                FB.LogOut();
            }
            OnLogout();
        }

        public void Invite(Action<IAppRequestResult> onResult)
        {
            FB.AppRequest(_inviteMessage, callback: result =>
            {
                if (onResult != null)
                {
                    onResult(result);
                }
            });
        }

        public void Share(string caption, string description, string image)
        {
            Uri link;
            Uri.TryCreate(_shareLink, UriKind.Absolute, out link);
            Uri photo;
            Uri.TryCreate(image, UriKind.Absolute, out photo);
            FB.ShareLink(link, caption, description, photo, result =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    Debug.LogWarning("Facebook share failed: " + result.Error);
                }
            });
        }

        private void LogIn(Action onSuccess, Action onFail)
        {
            FB.LogInWithReadPermissions(ReadPermissions, result =>
            {
                if (FB.IsLoggedIn && result != null && !result.Cancelled && string.IsNullOrEmpty(result.Error))
                {
                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                    OnLogin();
                }
                else if (onFail != null)
                {
                    onFail();
                }
            });
        }
    }
}
