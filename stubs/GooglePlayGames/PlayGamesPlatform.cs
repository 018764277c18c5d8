// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): activates as the social platform (its user is then
// Social.localUser); Authenticate signs in this machine's player (the start's game-services task needs it), SignOut signs out.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly Local _local = new Local();
        private readonly ILocalUser _localUser;
        private bool _authenticated;

        private PlayGamesPlatform()
        {
            _localUser = new PlayGamesLocalUser(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            _authenticated = true;
            if (callback != null)
            {
                callback(true, "Signed in to Google Play Games");
            }
        }

        public void SignOut()
        {
            _authenticated = false;
        }

        public string GetUserId()
        {
            return _authenticated ? "local-player" : "0";
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            _local.LoadAchievements(callback);
        }

        public IAchievement CreateAchievement()
        {
            return _local.CreateAchievement();
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            _local.ReportProgress(achievementID, progress, callback);
        }

        public void ShowAchievementsUI()
        {
        }

        // The platform's player: signed in as the platform is; no name is known here.
        private class PlayGamesLocalUser : ILocalUser
        {
            private readonly PlayGamesPlatform _platform;

            public PlayGamesLocalUser(PlayGamesPlatform platform)
            {
                _platform = platform;
            }

            public bool authenticated { get { return _platform.IsAuthenticated(); } }
            public string userName { get { return ""; } }
            public string id { get { return _platform.GetUserId(); } }

            public void Authenticate(Action<bool> callback)
            {
                _platform.Authenticate((success, message) =>
                {
                    if (callback != null)
                    {
                        callback(success);
                    }
                }, false);
            }
        }
    }
}
