/*
 * FencingNotificationManager is a NotificationManager component. In Awake it injects its
 * dependencies and creates six notification factories, which subscribe to shared-logic events and
 * add notifications to it. It disposes them in OnDestroy, and it runs a show pass only when a top
 * screen exists, nothing is being shown and initialization is complete. Its
 * FencingNotificationQueue keeps no list of objects. Adding executes the notification's serialized
 * container as a command. Fetching reads the containers from the NotificationModule, rebuilds each
 * one into a notification object and returns the first one allowed on the current top screen,
 * after removing it by index. NotificationSettings supply the allowed screens, and per-type custom
 * presets override the default list.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using PestelLib.NotificationSystem;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using PestelLib.Utils;
using S;
using UnityEngine;
using UnityDI;
using PestelLib.Localization;

namespace Fencing
{
    public class FencingNotificationManager : NotificationManager
    {
        [Dependency] private GameBBMediator _gameMediator;
        [Dependency] private Initializer _initializer;
        [Dependency] private Gui _gui;

        [Dependency] NotificationSettings _notificationSettings;
        
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private CommandProcessor _commandProcessor;
        
        /// <summary>
        /// The factories belong to this manager. Each one subscribes to shared-logic events in its
        /// constructor and is disposed in OnDestroy.
        /// </summary>
        private UnlockNotificationFactory _unlockNotificationFactory;
        private QuestNotificationFactory _questNotificationFactory;
        private PvpNotificationFactory _pvpNotificationFactory;
        private ClubNotificationFactory _clubNotificationFactory;
        private TowerNotificationFactory _towerNotificationFactory;
        private CardsRewardNotificationFactory _cardsRewardNotificationFactory;

        // Raised when a run of notifications ends: nothing is left to show.
        public event System.Action ShowingNotificationsCompleted = () => { };

        /// <summary>
        /// Counts calls that are currently inside base.ShowNotifications. The completion event
        /// fires only when this drops back to 0, so a re-entrant call made during the base call
        /// cannot raise it early.
        /// </summary>
        private int _showDepth;

        public bool ReadyToShowNotifications
        {
            get
            {
                // A show pass needs a top screen, because the queue filters notifications by the
                // top screen's type name. It also must not start while a notification is already
                // on display.
                if (_gui.TopScreen == null || IsShowingNotifications)
                    return false;
                return true;
            }
        }

        [UsedImplicitly]
        protected override void Awake()
        {
            // Injection must come before the factories: UnlockNotificationFactory receives
            // _gameMediator, and InitQueue passes _sharedLogicCore, _commandProcessor and
            // _notificationSettings on to the queue.
            ContainerHolder.Container.BuildUp(this);

            _unlockNotificationFactory = new UnlockNotificationFactory(this, _gameMediator);
            _questNotificationFactory = new QuestNotificationFactory(this);
            _pvpNotificationFactory = new PvpNotificationFactory(this);
            _clubNotificationFactory = new ClubNotificationFactory(this);
            _towerNotificationFactory = new TowerNotificationFactory(this);
            _cardsRewardNotificationFactory = new CardsRewardNotificationFactory(this);

            base.Awake();
        }

        [UsedImplicitly]
        void OnDestroy()
        {
            // Disposing each factory detaches its handlers from the shared-logic modules.
            // Otherwise events raised after this component is destroyed would still reach them.
            _unlockNotificationFactory.Dispose();
            _unlockNotificationFactory = null;
            _questNotificationFactory.Dispose();
            _questNotificationFactory = null;
           _pvpNotificationFactory.Dispose();
           _pvpNotificationFactory = null;
            _clubNotificationFactory.Dispose();
            _clubNotificationFactory = null;
            _towerNotificationFactory.Dispose();
            _towerNotificationFactory = null;
            _cardsRewardNotificationFactory.Dispose();
            _cardsRewardNotificationFactory = null;
        }

        /// <summary>
        /// The level state is not used; a debug win only triggers a show pass.
        /// </summary>
        public void OnDebugWin(CampaignLevelState state)
        {
            ShowNotifications();
        }

        /// <summary>
        /// When the manager is not ready or initialization is not complete, the call returns
        /// without showing anything and without raising ShowingNotificationsCompleted.
        /// </summary>
        public override void ShowNotifications()
        {
            if (!ReadyToShowNotifications)
                return;
            if (_initializer.InitCompleted)
            {
                _showDepth++;
                base.ShowNotifications();
                _showDepth--;
                // Completion is reported only by the outermost call, and only if nothing is on
                // display once the base call returns. If a notification window stays open, the
                // event is not raised here.
                if (_showDepth == 0 && !IsShowingNotifications)
                {
                    ShowingNotificationsCompleted();
                }
            }
        }

        protected override void InitQueue()
        {
            Queue = new FencingNotificationQueue(_sharedLogicCore, _commandProcessor, _notificationSettings);
        }
    }

    /// <summary>
    /// Notification queue backed by the shared-logic NotificationModule instead of an in-memory
    /// list. The command processor writes to it and removes from it.
    /// </summary>
    public class FencingNotificationQueue : NotificationsQueue
    {
        private SharedLogicCore _sharedLogicCore;
        private CommandProcessor _commandProcessor;

        private NotificationSettings _notificationSettings;

        public FencingNotificationQueue(SharedLogicCore sharedLogicCore, CommandProcessor commandProcessor, NotificationSettings notificationSettings)
        {
            _sharedLogicCore = sharedLogicCore;
            _commandProcessor = commandProcessor;
            _notificationSettings = notificationSettings;
        }

        /// <summary>
        /// The object itself is not stored. Its Serialize result is executed as a command, and
        /// GetNotification later builds a fresh object from that container.
        /// </summary>
        public override void AddNotification(INotificationBase notification)
        {
            _commandProcessor.ExecuteCommand(notification.Serialize());
        }

        public override INotificationBase GetNotification()
        {
            // Gui is resolved from the container on each call. Without a top screen, nothing is
            // returned and no container is removed.
            Component screen = ContainerHolder.Container.Resolve<Gui>().TopScreen;
            if (screen == null)
                return null;

            List<S.NotificationContainer> container = _sharedLogicCore.Context.NotificationModule.GetNotifications();

            // Matching uses the simple class name of the top screen component, for example
            // "ClubScreen" for a ClubScreen.
            INotificationBase result = GetFirstValidNotification(container, screen.GetType().Name);
            if (result != null)
                return result;

            return null;
        }

        /// <summary>
        /// Walks the containers in stored order and rebuilds each one into a notification. It
        /// returns the first one allowed on screenName, removing that container by index first so
        /// the next fetch does not return it again. Returns null when none qualifies.
        /// </summary>
        private INotificationBase GetFirstValidNotification(List<NotificationContainer> noficationContainer, string screenName)
        {
            for (int i = 0; i < noficationContainer.Count; ++i)
            {
                INotificationBase notification = GetNotification(noficationContainer[i]);
                // A container that rebuilds to null is skipped but not removed, so it stays in the
                // module's list. Examples are a kind GetNotification does not handle, a quest or
                // menu unlock while a boss fight is available, or an unmatched coach question.
                if (notification == null)
                    continue;

                // Style-unlock handling runs only when no boss fight is available, and only for
                // containers that also rebuilt to a non-null notification. If the style to open is
                // already the current style, the container is removed and whatever is now at index
                // i is checked again. Otherwise an UnlockStyleNotification is returned at once,
                // with no removal command and no screen filtering.
                if (!_sharedLogicCore.Context.CampaignModule.IsBossFightAvailable)
                {
                    while (noficationContainer[i].CommanOpenNewStyle != null)
                    {
                        var b = false;
                        if (_sharedLogicCore.Context.StyleModule.CurrentStyleId == noficationContainer[i].CommanOpenNewStyle.StyleId)
                        {
                            _commandProcessor.ExecuteCommand(new CommandRemoveNotificationToIndex() {index = i});
                            // Count is read again after the removal command. If index i is past
                            // the end, the search ends with null.
                            if (i >= noficationContainer.Count)
                                return null;
                            b = true;
                            notification = GetNotification(noficationContainer[i]);
                        }
                        if (!b)
                        {
                            var command = noficationContainer[i].CommanOpenNewStyle;
                            return new UnlockStyleNotification(command.StyleId);
                        }
                    }
                }

                // The first preset whose NotificationName equals the notification's runtime class
                // name decides alone. If screenName is in its Screens, the container is removed
                // and returned; if not, the container is skipped even when the default list allows
                // that screen. For example, a preset for "QuestCompletedNotification" listing only
                // "LeaderboardScreen" holds quest notifications while ClubScreen is on top.
                bool customPreset = false;
                foreach (NotificationPreset preset in _notificationSettings.CustomPresets)
                {
                    if (preset.NotificationName == notification.GetType().Name)
                    {
                        foreach (string scrname in preset.Screens)
                        {
                            if (scrname == screenName)
                            {
                                _commandProcessor.ExecuteCommand(new CommandRemoveNotificationToIndex() { index = i });
                                return notification;
                            }
                        }

                        customPreset = true;
                        break;
                    }
                }

                if (customPreset)
                    continue;

                // Notification types with no preset fall back to the default Screens list from the
                // settings.
                foreach (string scrname in _notificationSettings.Screens)
                {
                    if (screenName == scrname)
                    {
                        _commandProcessor.ExecuteCommand(new CommandRemoveNotificationToIndex() { index = i });
                        return notification;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a stored container to a notification object, or to null. The checks up to
        /// CommandClubMissionCompletedNotification are independent ifs, so if several of those
        /// commands are set, the last one matched wins. For example, a pvp prize together with a
        /// style level-up yields a StyleLevelUpNotification. From CommandClubGiveRevenue onward the
        /// checks form an else-if chain, so only the first match applies, and it can again replace
        /// an earlier result.
        /// </summary>
        private INotificationBase GetNotification(NotificationContainer noficationContainer)
        {
            INotificationBase notification = null;

            if (noficationContainer.CommandGetRewardCardsNotification != null)
            {
                CommandGetRewardCardsNotification command = noficationContainer.CommandGetRewardCardsNotification;
                // Only a non-empty PackageType produces a BoosterNotification. Null or empty
                // produces a plain RewardCardsNotification, which matches how
                // CardsRewardNotificationFactory builds the two kinds.
                if (!string.IsNullOrEmpty(command.PackageType))
                {
                    notification = new BoosterNotification();
                    ((BoosterNotification)notification).AddRewardCardsNotification(command);
                }
                else
                {
                    notification = new RewardCardsNotification();
                    ((RewardCardsNotification)notification).AddRewardCardsNotification(command);
                }
            }

            if (noficationContainer.CommandMoveUnlockNotification != null)
            {
                CommandMoveUnlockNotification command = noficationContainer.CommandMoveUnlockNotification;
                notification = new UnlockActionNotification(command.actionName, command.slotName);
            }

            if (noficationContainer.CommandPvpPrizeNotification != null)
            {
                CommandPvpPrizeNotification command = noficationContainer.CommandPvpPrizeNotification;
                notification = new PvpPrizeNotification(command.PvpTournamentStepId);
            }

            if (noficationContainer.CommandPvpNewTournamentNotification != null)
            {
                CommandPvpNewTournamentNotification command = noficationContainer.CommandPvpNewTournamentNotification;
                notification = new PvpChangeTournamentNotification(command.TournamentId);
            }

            if (noficationContainer.CommandStyleLevelUpNotification != null)
            {
                CommandStyleLevelUpNotification command = noficationContainer.CommandStyleLevelUpNotification;
                notification = new StyleLevelUpNotification(command.StyleId);
            }

            if (noficationContainer.CommandClubMissionCompletedNotification != null)
            {
                CommandClubMissionCompletedNotification command = noficationContainer.CommandClubMissionCompletedNotification;
                notification = new ClubMissionCompletedNotification(command.MissionId);
            }

            if (noficationContainer.CommandClubGiveRevenue != null)
            {
                CommandClubGiveRevenue command = noficationContainer.CommandClubGiveRevenue;
                notification = new ClubGiveRevenueNotification(command.MissionId, command.RevenueId);
            }
            else if (noficationContainer.CommandMkTowerNotification != null)
            {
                CommandMkTowerNotification command = noficationContainer.CommandMkTowerNotification;
                // Each known tower message maps to its own notification class. An unknown value
                // throws, and the exception leaves GetNotification and the whole fetch.
                switch (command.TowerMessage)
                {
                    case TowerMessage.TowerFirstTimeFinishedId:
                        notification = new MkTowerNotificationFirstTimeFinished(
                            command.TowerMessage, command.MkTowerMode);
                        break;
                    case TowerMessage.TowerFailedId:
                        notification = new MkTowerNotificationFailed(command.TowerMessage);
                        break;
                    case TowerMessage.TowerClosedId:
                        notification = new MkTowerNotificationClose(command.TowerMessage);
                        break;
                    case TowerMessage.TowerFirstTimeEnteredId:
                        notification = new MkTowerNotificationFirstTimeEntered(command.TowerMessage);
                        break;
                    default:
                        throw new System.Exception("TowerMessage type not found!");
                }
            }
            else if (noficationContainer.CommandCoachQuestionNotification != null)
            {
                CommandCoachQuestionNotification command = noficationContainer.CommandCoachQuestionNotification;
                // A question type with no case adds nothing here, so notification keeps whatever
                // an earlier independent check set, which is null if none matched.
                switch (command.questionType)
                {
                    case CoachQestionType.ClubQuestionOne:
                        notification = new CoachClubQuestion(command.questionType);
                        break;
                    case CoachQestionType.PvpQuestionOne:
                        notification = new CoachPvpQuestion(command.questionType);
                        break;
                    case CoachQestionType.TowerQuestionOne:
                        notification = new CoachTowerQuestion(command.questionType);
                        break;
                    case CoachQestionType.OldPlayersOfferPackage:
                        notification = new CoachTutorialPackageQuestion(command.questionType);
                        break;
                }
            }
            else if (noficationContainer.CommandMessageBoxNotification != null)
            {
                CommandMessageBoxNotification command = noficationContainer.CommandMessageBoxNotification;
                notification = new MessageBoxNotification(command.Caption, command.Description,
                    command.AAction, command.BAction, command.MessageEventSenderType);
            }
            else if (noficationContainer.CommandMessageBoxEventNotification != null)
            {
                CommandMessageBoxEventNotification command = noficationContainer.CommandMessageBoxEventNotification;
                notification = new MessageEventNotification(
                    command.MessageId, command.NotificationMessageType, command.GameResult, command.ModelId);
            }
            else if (noficationContainer.CommandMoneyReceiveNotification != null)
            {
                CommandMoneyReceiveNotification command = noficationContainer.CommandMoneyReceiveNotification;
                notification = new MoneyReceivedNotification(command.revenueId);
            }
            else if (!_sharedLogicCore.Context.CampaignModule.IsBossFightAvailable)
            {
                if (noficationContainer.CommandQuestNotification != null)
                {
                    CommandQuestNotification command = noficationContainer.CommandQuestNotification;
                    notification = new QuestCompletedNotification(command.QuestId);
                }
                else if (noficationContainer.CommandMenuUnlockNotification != null)
                {
                    CommandMenuUnlockNotification command = noficationContainer.CommandMenuUnlockNotification;
                    notification = new UnlockMenuNotification(command.menuId);
                }
            }

            return notification;
        }
    }
}
