/*
 * Reports achievement progress to the Unity social platform, holding requests until the platform's
 * achievement list has loaded. ReportProgress only enqueues. LoadAchievements starts the
 * asynchronous load, and its callback fills the local cache and sets the loaded flag. From then
 * on, Update sends at most one queued update per frame, reusing a cached achievement with the same
 * id or creating and caching a new one. Until LoadAchievements has been called and has answered,
 * queued updates stay in the queue.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Linq;

namespace Fencing
{
    public class AchievementsHolder : MonoBehaviour
    {
        private readonly List<IAchievement> _achievements = new List<IAchievement>(); 
        private bool _achievementsLoaded;

        private readonly Queue<AchievementUpdate> _achievementUpdates = new Queue<AchievementUpdate>();
		
		private class AchievementUpdate
		{
			public string AchievementId;
			public float PercentCompleted;
			
			public AchievementUpdate(string achievementId, float percentCompleted)
			{
				AchievementId = achievementId;
				PercentCompleted = percentCompleted;
			}
		}
        
		
		public void LoadAchievements()
		{
            Social.LoadAchievements(OnAchievementsReady);
		}

        private void OnAchievementsReady(IAchievement[] achievements)
        {
            // A null result still sets the loaded flag below, so queued updates are sent anyway,
            // each through a newly created achievement.
            if (achievements != null)
                _achievements.AddRange(achievements);

            _achievementsLoaded = true;
        }

        void Update()
        {
            if (_achievementsLoaded && _achievementUpdates.Count > 0)
            {
                var update = _achievementUpdates.Dequeue();
                var achievement = _achievements.FirstOrDefault(x => x.id == update.AchievementId);
                if (achievement == null)
                {
                    achievement = Social.CreateAchievement();
                    achievement.id = update.AchievementId;
                    _achievements.Add(achievement);
                }

                achievement.percentCompleted = update.PercentCompleted;
                achievement.ReportProgress(result => { });
            }
        }

		public void ReportProgress(string achievementId, float percentCompleted )
		{
			_achievementUpdates.Enqueue(new AchievementUpdate(achievementId, percentCompleted));
		}
    }
}
