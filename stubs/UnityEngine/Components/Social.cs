// Stand-in for the Unity engine (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform signs in; the local user is never authenticated and reports fail.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    // The platform used when none is set: nothing to sign in to.
    public class Local : ISocialPlatform
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
            public string id { get { return "0"; } }

            public void Authenticate(Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }

        private class Achievement : IAchievement
        {
            private readonly Local _platform;

            public Achievement(Local platform)
            {
                _platform = platform;
            }

            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100.0; } }

            public void ReportProgress(Action<bool> callback)
            {
                _platform.ReportProgress(id, percentCompleted, callback);
            }
        }

        private readonly ILocalUser _localUser = new LocalUser();

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null)
            {
                callback(new IAchievement[0]);
            }
        }

        public IAchievement CreateAchievement()
        {
            return new Achievement(this);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public void ShowAchievementsUI()
        {
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get
            {
                if (_active == null)
                {
                    _active = new Local();
                }
                return _active;
            }
            set { _active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static IAchievement CreateAchievement()
        {
            return Active.CreateAchievement();
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}
