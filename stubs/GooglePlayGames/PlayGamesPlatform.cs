// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): activates as the social platform, but nobody is ever signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly Local _local = new Local();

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
            get { return _local.localUser; }
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            if (callback != null)
            {
                callback(false, "Not signed in to Google Play Games");
            }
        }

        public void SignOut()
        {
        }

        public string GetUserId()
        {
            return "0";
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
    }
}
