/*
 * Turns quest module events into feedback for the player. A completed event-reach quest adds a
 * notification only when the campaign module confirms it, and other non-achievement quests always
 * go to the notification manager. Achievements go to the achievements service on Android with an
 * authenticated local user. Otherwise they are queued and shown one popup at a time. Incremental
 * progress is reported only on that same Android path.
 */
using System;
using System.Collections.Generic;
using PestelLib.NotificationSystem;
using PestelLib.SharedLogic;
using PestelLib.UI;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Fencing
{
    public class QuestNotificationFactory : IDisposable
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private Gui _gui;
        [Dependency] private AchievementsHolder _achievementsHolder;
        [Dependency] private UpdateProvider _updateProvider;

        private NotificationManager _notificationManager;
        /// <summary>
        /// The head of the queue is the popup currently on screen. It is dequeued only when that
        /// popup closes.
        /// </summary>
        private Queue<PestelLib.SharedLogic.Defs.QuestDef> _achievementNotificationQueue = new Queue<PestelLib.SharedLogic.Defs.QuestDef>();

        public QuestNotificationFactory(NotificationManager notificationManager)
        {
            ContainerHolder.Container.BuildUp(this);
            _notificationManager = notificationManager;
            _sharedLogicCore.Context.QuestModule.OnQuestCompleted += OnQuestCompleted;
            _sharedLogicCore.Context.QuestModule.OnQuestCompletedIncrement += OnQuestCompletedIncrement;
        }

        private void OnQuestCompletedIncrement(string s, int i)
        {
            // Uses the same Android and authenticated-user check as the achievement branch. Quests
            // that are not achievements are ignored.
            if (Application.platform == RuntimePlatform.Android && Social.localUser.authenticated)
            {
                var quest = _sharedLogicCore.Defs.QuestsById[s];
                if (quest.QuestClass != S.QuestClass.Achievement) return;

                // The float casts avoid integer division, so 3 of 10 gives 30, where integer math
                // would give 0.
                var progress = (float)i / (float)quest.Amount * 100.0f;
                _achievementsHolder.ReportProgress(quest.GooglePlayId, progress);
            }
        }

        public void Dispose()
        {
            _sharedLogicCore.Context.QuestModule.OnQuestCompleted -= OnQuestCompleted;
            _sharedLogicCore.Context.QuestModule.OnQuestCompletedIncrement -= OnQuestCompletedIncrement;
        }

        public void OnQuestCompleted(PestelLib.SharedLogic.Defs.QuestDef questDef)
        {
            if (questDef.QuestType == S.QuestType.EventReach)
            {
                if (_sharedLogicCore.Context.CampaignModule.IsEventReachedQuestCompleted(questDef))
                {
                    _notificationManager.AddNotification(new QuestCompletedNotification(questDef.Id));
                }

                // Event-reach quests stop here and never reach the achievement branch.
                return;
            }

            if (questDef.QuestClass != S.QuestClass.Achievement)
                _notificationManager.AddNotification(new QuestCompletedNotification(questDef.Id));

            // Display separate notification for achievements
            if (questDef.QuestClass == S.QuestClass.Achievement)
            {
                if (Application.platform == RuntimePlatform.Android && Social.localUser.authenticated)
                {
                    _achievementsHolder.ReportProgress(questDef.GooglePlayId, 100.0f);
                }
                else
                {
                    QueueAchievementNotification(questDef);
                }
            }
        }

        private void QueueAchievementNotification(PestelLib.SharedLogic.Defs.QuestDef questDef)
        {
            _achievementNotificationQueue.Enqueue(questDef);
            // A count of one means no other popup was showing, so this one is shown at once.
            // Otherwise it waits for the close handler.
            if (_achievementNotificationQueue.Count == 1)
            {
                // If it is the only message in queue - show ot immediately
                ShowAchievementNotification(questDef);
            }
        }

        private void OnAchievementNotificationClosed(AchievementsPopUp popup)
        {
            // Unsubscribes so that later closes of this popup do not dequeue again.
            popup.OnClose -= OnAchievementNotificationClosed;

            // Removes the entry for the popup just closed, then shows the new head without
            // removing it.
            _achievementNotificationQueue.Dequeue();
            if (_achievementNotificationQueue.Count > 0)
            {
                // Show next message when one closed
                ShowAchievementNotification(_achievementNotificationQueue.Peek());
            }
        }

        private void ShowAchievementNotification(PestelLib.SharedLogic.Defs.QuestDef questDef)
        {
            var wnd = _gui.Show<AchievementsPopUp>(GuiScreenType.Window);
            wnd.Init(questDef);
            wnd.OnClose += OnAchievementNotificationClosed;
        }
    }
}
