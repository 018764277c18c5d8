/*
 * Runs the main menu screen: it injects its services, binds itself as the model of its
 * MainMenuContext, and turns shared-logic state into flags and texts that the bound UI reads. Each
 * Show event schedules the meta-tutorial for a later frame, refreshes lockers, the current tier
 * and every badge flag, starts a coroutine that polls club missions every five seconds, may open
 * the daily rewards popup, and then shows queued notifications. Bindable methods switch to other
 * screens, and a debug group sends commands that change the player state. The screen never edits
 * state itself: it sends S.Command objects through CommandProcessor and then re-reads the
 * shared-logic context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FacebookIntegration;
using Fencing.ActionService;
using PestelLib.ClientConfig;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using PestelLib.Utils;
using PestelLib.ServerClientUtils;
using ValbeVo;
using JetBrains.Annotations;
using UnityDI;
using UnityEngine;
using PestelLib.Localization;

using PlayerChar = S.PlayerChar;

namespace Fencing
{
    /// <summary>
    /// RequireComponent makes Unity add a MainMenuContext with this screen, so the GetComponent
    /// call in Awake always finds one.
    /// </summary>
    [RequireComponent(typeof(MainMenuContext))]
    public class MainMenuScreen : AnimatedGuiScreen, IScreen
    {
        #region DI services
        /// <summary>
        /// Injected by ContainerHolder.Container.BuildUp in Awake and unset before that; the string
        /// keys on Player and Opponent pick named registrations, so the two fields resolve
        /// separately.
        /// </summary>
        [Dependency] private Money _money;
        [Dependency("Player")] private Player _player;
        [Dependency("Opponent")] private AISportsman _opponent;
        [Dependency] private Rating _rating;
        [Dependency] private GameBBMediator _gameBbMediator;
        [Dependency] private TrainingBBMediator _trainingBbMediator;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private PestelLib.ClientConfig.Config _config;
        [Dependency] private RequestQueue _requestQueue;
        [Dependency] private SportsmenRoom _sportsmenRoom;
        [Dependency] private CityGrid _cityGrid;
        [Dependency] private Definitions _defs;
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private FencingNotificationManager _fencingNotificationManager;
        [Dependency] private FacebookLogin _facebookLogin;
        [Dependency] private Gui _gui;
        [Dependency] private TutorialInfoDispatcher _tutorialInfoDispatcher;
        [Dependency] private NetworkState _networkState;
        [Dependency] private IFencingStats _fencingStats;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private MkTowerManager _mkManager;
        [Dependency] private LocalizationData _localization;
        [Dependency] private UpdateProvider _updateProvider;
        [Dependency] private ActionQueueService _actionQueueService;
        #endregion

        /// <summary>
        /// Cached from the shared-logic context in Awake and read by the tutorial code and by
        /// Start.
        /// </summary>
        private TutorialModule _tutorialModule;
        /// <summary>
        /// Found under the sportsmen preview room in Awake; OnEnable disables the component, which
        /// stops its Unity update callbacks while the menu is enabled.
        /// </summary>
        private ObjectPreview _playerObjectPreview;
        private MainMenuContext _viewModel;
        /// <summary>
        /// Counter used only by AchievementTest; it grows on every call, and the modulo there keeps
        /// the list index in range.
        /// </summary>
        private int _achievementIndex;

        /// <summary>
        /// Localization keys shared by ShowTowerInfo and ShowLockInfo, which therefore show the
        /// same caption and hint.
        /// </summary>
        private const string ScreenLockCaption = "locked_menu_caption";
        private const string ScreenLockMessage = "screen_lock_hint";

        private bool prevIsfillEnergy;

        /// <summary>
        /// Awake order matters: BuildUp must run first because every later line reads an injected
        /// field. LazyUpdate is registered with this gameObject as its owner, and OnDestroy removes
        /// it again.
        /// </summary>
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _viewModel = GetComponent<MainMenuContext>();
            _viewModel.Model = this;
            _mkManager.EventDataRecived += UpdateMkTowerVisibility;
            _sharedLogicCore.Context.MkTowerModule.TowerCompleted += UpdateMkTowerVisibility;
            _playerObjectPreview = _sportsmenRoom.PreviewRoom.GetComponentInChildren<ObjectPreview>();
            _tutorialModule = _sharedLogicCore.Context.TutorialModule;
            _updateProvider.LazyUpdate.Add(LazyUpdate, gameObject);
        }

        /// <summary>
        /// Registration takes precedence: an empty player name opens RegistrationScreen and skips
        /// the gender check, so the gender dialog appears only for a named player whose gender is
        /// still None.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            if (String.IsNullOrEmpty(_sharedLogicCore.Context.PlayerIdentity.PlayerName))
            {
                Gui.Show<RegistrationScreen>();
            }
            else if (_sharedLogicCore.Context.Queries.Gender == PlayerChar.None)
            {
                GenderSelectionDialog();
            }

            // Moves the opponent's customization object and all its children to the "Hidden"
            // layer.
            _opponent.GetComponent<SportsmanCustomizationAI>().gameObject.ChangeLayersRecursively("Hidden");
            _viewModel.AIState = _opponent.BrainMode.ToString();
            // Seeds the leaderboard badge from the tutorial flag; LeaderboardScreen sets it to
            // true on the first press.
            _viewModel.IsLeaderboardVisited = _tutorialModule.IsStepPassed(S.TutorialFlags.SeenLeaderoard);
            _viewModel.IsEditor = Application.isEditor;
            // Card effects are recalculated once per Start from the current card state.
            _sharedLogicCore.Context.ItemCardModule.CalculateCardsEffects();
        }

        /// <summary>
        /// Undoes the lazy-update registration and the TowerCompleted subscription made in Awake.
        /// </summary>
        private void OnDestroy()
        {
            _updateProvider.LazyUpdate.Remove(LazyUpdate);
            _sharedLogicCore.Context.MkTowerModule.TowerCompleted -= UpdateMkTowerVisibility;
        }

        /// <summary>
        /// Builds the tower timer text: "-- --" until tower data has arrived, then either the
        /// localized label joined with the remaining time by ": ", or the completed text once the
        /// tower has ended.
        /// </summary>
        private void UpdateMkTowerTimer()
        {
            string mkEndTimer = "-- --";
            if(_mkManager.DataRecived)
            {
                mkEndTimer = !_mkManager.IsMkTowerEnd? _localization.Get("close_tower_time_reference") + ": " + _mkManager.TimeToMkEndText : _localization.Get("event_completed");
            }
            _viewModel.MkEndTimer = mkEndTimer;
        }

        /// <summary>
        /// Loops until Unity stops the coroutine, for example when the GameObject is deactivated or
        /// destroyed. Each pass, only while server time is synced, wraps every club mission in a
        /// ClubMissionModel and refreshes the mission badge if any reports Finished; the Id
        /// ordering does not change the result of Any.
        /// </summary>
        private IEnumerator IsMissionState()
        {
            while (true)
            {
                if(_sharedTime.ServerTimeSynced)
                {
                    List<S.ClubMissionState> missions=_sharedLogicCore.Context.ClubModule.GetMissionsClone().OrderBy(x => x.Id).ToList();
                    if (missions.Select(t => new ClubMissionModel(t)).Any(model => model.ViewModel.Finished))
                        CheckCompletedMissions();
                }
                // Checks every 5 seconds instead of every frame.
                yield return new WaitForSeconds(5f);
            }
        }

        /// <summary>
        /// The 0.1-second wait moves TryToStartMetaTutorial to a later frame, so it runs after the
        /// synchronous updates that follow it in the Show handler.
        /// </summary>
        private IEnumerator StartMetaTutorial()
        {
            yield return new WaitForSeconds(0.1f);
            TryToStartMetaTutorial();
        }

        /// <summary>
        /// Resets the screen each time it is enabled: input is allowed again and the Animator jumps
        /// straight to the "Show" state on layer 0 with no blend time and no offset.
        /// </summary>
        private void OnEnable()
        {
            CanvasGroup.interactable = true;
            Animator.CrossFade("Show", 0, 0, 0);
            _playerObjectPreview.enabled = false;
            _viewModel.OnlyPlayAvailable = false;
            _viewModel.LoggedIn = FacebookWrapper.IsLoggedIn;
            // Count of unused revenue entries, exposed for a badge or counter in the bound UI.
            _viewModel.RevenueUnused = _sharedLogicCore.Context.PlayerIdentity.GetUnusedRevenueCount();
        }

        #region Utils
        private void SetGender(PlayerChar gender)
        {
            _player.SetGender(gender);
        }

        /// <summary>
        /// Static so it can serve both as the offline path and as the server callback in
        /// ClearState: it deletes every PlayerPrefs key, removes the local save file at
        /// TaskInitPlayerState.SavePath, and quits.
        /// </summary>
        private static void OnResetStateComplete()
        {
            PlayerPrefs.DeleteAll();
            System.IO.File.Delete(TaskInitPlayerState.SavePath);
            Application.Quit();
        }

        /// <summary>
        /// Builds a fixed won PvP result on "ladder1_group" with one hit and one point per side and
        /// no blocks, and passes it inside CommandUnlockAll together with both currency amounts and
        /// unlockAll set to true.
        /// </summary>
        private void Unlock()
        {
            S.CommandPvpProcessResults commandPvpProcessResults = new S.CommandPvpProcessResults()
            {
                Result = S.EloRatingGameResult.Win,
                CurrentLevel = "ladder1_group",
                PlayerHits = 1,
                OpponentPoints = 1,
                OpponentHits = 1,
                Blocks = 0
            };

            _commandProcessor.ExecuteCommand(new S.CommandUnlockAll
            {
                CommandPvpProcessResults = commandPvpProcessResults,
                ingameAmount = 100000,
                realAmount = 99,
                unlockAll = true
            });
            // Clears the play-only restriction on the view model after the unlock.
            _viewModel.OnlyPlayAvailable = false;
        }
        #endregion

        /// <summary>
        /// Only Show does any work; the other events fall through without action.
        /// </summary>
        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.Show:
                    // Started first but delayed by the coroutine, so the tutorial sees the lockers
                    // and badges updated below.
                    base.StartCoroutine(StartMetaTutorial());
                    _player.Customization.UpdateView(false);
                    UpdateLockers();
                    UpdateCurrnetLevel();
                    UpdateNotify();
                    UpdateMkTowerVisibility();
                    // A new polling coroutine is started on every Show.
                    StartCoroutine(IsMissionState());
                    // The daily rewards popup opens only when the module allows a claim at the
                    // current shared time.
                    if (_sharedLogicCore.Context.DailyRewardsModule.CanClaim(_sharedTime.GetNowDateTime()))
                    {
                        _gui.Show<DailyRewardsScreen>(GuiScreenType.Popup);
                    }
                    // Notifications are shown last, after the tutorial may have queued more of
                    // them.
                    _fencingNotificationManager.ShowNotifications();
                    break;

                case ScreenEvent.Hide:
                    break;

                case ScreenEvent.Destroy:
                    break;
                case ScreenEvent.ShowEnd:
                    break;
                case ScreenEvent.HideEnd:
                    break;
            }
        }

        private void UpdateMkTowerVisibility()
        {
        }

        /// <summary>
        /// Copies the campaign module's current tier into the view model.
        /// </summary>
        private void UpdateCurrnetLevel()
        {
            _viewModel.CurrentLevel = _sharedLogicCore.Context.CampaignModule.GetCurrentTier();
        }

        /// <summary>
        /// Recomputes every badge flag at once; the shop-card badge alone is also refreshed by
        /// LazyUpdate between Show events.
        /// </summary>
        private void UpdateNotify()
        {
            CheckCompletedMissions();
            UpdateIndicators();
            CheckAchievements();
            CheckTowerTokens();
            CheckStyleGroupItems();
            CheckHasNewCustomization();
            CheckNewCardsInShop();
        }

        /// <summary>
        /// Registered with UpdateProvider.LazyUpdate in Awake; the shop-card state is time-based,
        /// so it is rechecked on each lazy tick rather than only on Show.
        /// </summary>
        private void LazyUpdate()
        {
            CheckNewCardsInShop();
        }

        private void CheckNewCardsInShop()
        {
            _viewModel.IsNewCards = _sharedLogicCore.Context.ShopCardsModule.IsNewCards(_sharedTime.GetNowDateTime());
        }

        private void CheckAchievements()
        {
            _viewModel.IsNewAchievements = _sharedLogicCore.Context.QuestModule.HasUnusedAchievements;
        }

        private void CheckTowerTokens()
        {
            // The refill badge needs both conditions: energy full at the current time (read with
            // GetNowDateTime(true)) and some energy spent before, so a player who has never spent
            // energy sees no badge.
            _viewModel.IsTockensRefilled = _sharedLogicCore.Context.EnergyModule.IsFullEnergy(_sharedTime.GetNowDateTime(true)) && _sharedLogicCore.Context.EnergyModule.HasSpentEnergy;
        }

        private void CheckCompletedMissions()
        {
            // The mission badge also stays on until the "ClubScreen" item has been spotted, even
            // when no mission is completed.
            _viewModel.IsMissionEnded = _sharedLogicCore.Context.ClubModule.HaveAnyCompletedMissions
                                        || !_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted("ClubScreen");
        }

        private void UpdateIndicators()
        {
            // Set to true while "PvpScreen" has not yet been spotted.
            _viewModel.IsPvpVisited = !_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted("PvpScreen");
        }

        /// <summary>
        /// Scans the style definitions, skipping those already spotted, and stops at the first
        /// whose state is PaidAndNotUsed. First throws InvalidOperationException if a definition
        /// has no matching state entry, so each style definition needs one.
        /// </summary>
        private void CheckStyleGroupItems()
        {
            bool hasItemsForPlayer = false;
            List<S.ItemStyle> stateStyles = _sharedLogicCore.Context.StyleModule.GetStateStyles;
            foreach (var style in _defs.Styles)
            {
                if (_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted(style.Id))
                    continue;
                if (stateStyles.First(x => x.Id == style.Id).StateStyle == S.ItemStyleState.PaidAndNotUsed)
                {
                    hasItemsForPlayer = true;
                    break;
                }
            }
            _viewModel.IsNewStyles = hasItemsForPlayer;
        }

        private void CheckHasNewCustomization()
        {
            // The badge is on when at least one item-card slot is flagged IsNew; an empty slot
            // list gives false.
            List<S.SlotState> slots = _sharedLogicCore.Context.ItemCardModule.SlotStates;
            _viewModel.IsNewBetterCard = slots.Any(x => x.IsNew);
        }

        #region Tutorial

        /// <summary>
        /// Picks the old- or new-player flow from the concentration tutorial state; any other state
        /// runs neither. The lockers and the action queue are handled in every case, and the
        /// NotificationAction added here runs after any actions the chosen flow queued.
        /// </summary>
        public void TryToStartMetaTutorial()
        {
            switch (_tutorialModule.ConcentrationTutorialState)
            {
                case S.ConcentrationTutorialPassedState.TutorialPassed:
                    OldPlayerMetaTutorialStart();
                    break;

                case S.ConcentrationTutorialPassedState.FullTutorialRequired:
                    NewPlayerMetaTutorialStart();
                    break;
            }
            UpdateLockers();
            _actionQueueService.AddAction(new NotificationAction());
            _actionQueueService.StartActions();
        }

        /// <summary>
        /// The campaign button pulses only between the FirstMainMenu and SendToCampaign steps. The
        /// "stage_1_city1_1" event is recorded before its message is shown, so later calls take the
        /// else branch and animate the button directly; the first time, the animation starts in the
        /// callback the message box receives.
        /// </summary>
        public void NewPlayerMetaTutorialStart()
        {
            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.FirstMainMenu) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.SendToCampaign))
            {
                if (!_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("stage_1_city1_1"))
                {
                    _commandProcessor.ExecuteCommand(new S.CommandMessageEventReceived() { MessageEventId = "stage_1_city1_1" });
                    MessageBoxScreen.ShowMessageEvent(_sharedLogicCore.Defs.MessageEventsById["stage_1_city1_1"],
                                                      ()=> { _viewModel.IsCampaignButtonAnimated = true; });
                    _fencingStats.LogGoToMenuByTutorial();
                }
                else
                {
                    _viewModel.IsCampaignButtonAnimated = true;
                }
            }
            else
            {
                _viewModel.IsCampaignButtonAnimated = false;
            }

            // Offers the package question once, between the third and fifth devil-style fight
            // steps; recording "tutorial_old_players_2_1" keeps it from repeating.
            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.FirstDevilStyleThirdFight) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.FirstDevilFifthFight) &&
                !_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_old_players_2_1"))
            {
                _commandProcessor.ExecuteCommand(new S.CommandMessageEventReceived() { MessageEventId = "tutorial_old_players_2_1" });
                _fencingNotificationManager.AddNotification(new CoachTutorialPackageQuestion(S.CoachQestionType.OldPlayersOfferPackage));
            }
            CommonTutorialActions();
        }

        /// <summary>
        /// Each block fires once, guarded by its message-event id. The club and tournament
        /// questions wait until lockers TierA_lock3 and TierA_lock4 are open; the tower block waits
        /// for "ladder1_group" to be completed and also unlocks "tower_lock" before queuing its two
        /// notifications.
        /// </summary>
        private void CommonTutorialActions()
        {
            if (!_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_club") && !_sharedLogicCore.Context.LockerModule.IsLocked("TierA_lock3"))
            {
                _commandProcessor.ExecuteCommand(new S.CommandMessageEventReceived() { MessageEventId = "tutorial_club" });
                _fencingNotificationManager.AddNotification(new CoachClubQuestion(S.CoachQestionType.ClubQuestionOne));
            }

            if (!_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_tournament") && !_sharedLogicCore.Context.LockerModule.IsLocked("TierA_lock4"))
            {
                _commandProcessor.ExecuteCommand(new S.CommandMessageEventReceived() { MessageEventId = "tutorial_tournament" });
                _fencingNotificationManager.AddNotification(new CoachPvpQuestion(S.CoachQestionType.PvpQuestionOne));
            }

            if (_sharedLogicCore.Context.CampaignModule.GetLevelState("ladder1_group").EventState == S.EventState.Completed &&
                !_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_tower"))
            {
                _commandProcessor.ExecuteCommand(new S.CommandMessageEventReceived() { MessageEventId = "tutorial_tower" });
                _commandProcessor.ExecuteCommand(new S.CommandUnlockLocker { LockerId = "tower_lock" });
                _fencingNotificationManager.AddNotification(new CoachTowerQuestion(S.CoachQestionType.TowerQuestionOne));
                _fencingNotificationManager.AddNotification(new MkTowerNotificationFirstTimeEntered(S.TowerMessage.TowerFirstTimeEnteredId));
            }
        }

        /// <summary>
        /// Runs only between the old-player FirstMainMenu and SendToCampaign steps. It empties the
        /// action queue and then queues the notification display, followed by a custom action that
        /// grants compensation, marks SendToCampaign so this branch does not run again, and runs
        /// the common tutorial actions, whose notifications the NotificationAction added later by
        /// TryToStartMetaTutorial can show.
        /// </summary>
        public void OldPlayerMetaTutorialStart()
        {
            if (_tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialOldPlayersFlags.FirstMainMenu) &&
                !_tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialOldPlayersFlags.SendToCampaign))
            {
                MessageEventDef def = _sharedLogicCore.Defs.MessageEventsById["tutorial_old_players_1"];
                _fencingNotificationManager.AddNotification(new MessageBoxNotification(def.CaptionId, def.DescriptionId,
                                                                                       eventSenderType: S.MessageEventSenderType.StrangeMessage));
                _actionQueueService.ClearActions();
                _actionQueueService.AddAction(new NotificationAction());
                _actionQueueService.AddAction(new CustomAction(() =>
                        {
                            _commandProcessor.ExecuteCommand(new S.CommandGiveCompensation());
                            _commandProcessor.ExecuteCommand(new S.CommandSetOldPlayerMetaTutorialStepPassed { flag = S.MetaTutorialOldPlayersFlags.SendToCampaign });
                            CommonTutorialActions();
                        }));
                _fencingStats.LogGoToMenuByTutorial();
            }
        }

        #endregion
        #region Lockall

        /// <summary>
        /// Rebuilds a LockerModel for each locker id and copies out its view model; the ids for
        /// club, PvP and tower match the ones CommonTutorialActions checks and unlocks.
        /// </summary>
        private void UpdateLockers()
        {
            //pvp
            LockerModel pvpLocker = new LockerModel("TierA_lock4");
            _viewModel.PvpLocker = pvpLocker.ViewModel;
            //tower
            LockerModel towerLocker = new LockerModel("tower_lock");
            _viewModel.TowerLocker = towerLocker.ViewModel;
            //customization
            LockerModel customizationLocker = new LockerModel("customizationlocker");
            _viewModel.CustomizationLocker = customizationLocker.ViewModel;
            //styles
            LockerModel styleLocker = new LockerModel("styleslocker");
            _viewModel.StyleGroupsLocker = styleLocker.ViewModel;
            //club
            LockerModel clubLocker = new LockerModel("TierA_lock3");
            _viewModel.ClubLocker = clubLocker.ViewModel;
            //shop buttons
            LockerModel shopButtonsLocker = new LockerModel("shop_buttons_lock");
            _viewModel.ShopButtonsLocker = shopButtonsLocker.ViewModel;
        }
        #endregion

        /// <summary>
        /// Passed to FBLogin as both the success and the failure callback, so it reads the real
        /// login state and clears the progress flag in either case.
        /// </summary>
        private void FacebookLoginResult()
        {
            _viewModel.LoggedIn = FacebookWrapper.IsLoggedIn;
            _viewModel.IsLoggingInFB = false;
        }

        private void ResetScale(GameObject go)
        {
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        #region Bindables

        /// <summary>
        /// The empty description gives the dialog only a caption and two buttons, which map to Male
        /// and Female.
        /// </summary>
        [BindableMethod]
        public void GenderSelectionDialog()
        {
            MessageBoxScreen.Show("choose_gender_caption", string.Empty,
                                   "reg_male", "reg_female",
                                   () => SetGender(PlayerChar.Male),
                                   () => SetGender(PlayerChar.Female),
                                   prefab: "CharacterMessageBox");
        }

        /// <summary>
        /// Marks SendToCampaign only inside the tutorial window, which also ends the button
        /// animation condition in NewPlayerMetaTutorialStart; the screen switch happens in every
        /// case.
        /// </summary>
        [BindableMethod]
        public void ToCampaign()
        {
            if (_tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.FirstMainMenu) &&
                !_tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.SendToCampaign))
            {
                _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed { flag = S.MetaTutorialNewPlayersFlags.SendToCampaign });
                _fencingStats.LogGoToCampaignByTutorial();
            }
            SwitchToScreen<CampaignMMXScreen>(true, 0.3f);
        }

        /// <summary>
        /// Uses the normal screen switch when server time is synced, and otherwise the static
        /// PvpScreen.Show.
        /// </summary>
        [BindableMethod]
        public void PvpTournament()
        {
            if (_sharedTime.ServerTimeSynced)
                SwitchToScreen<PvpScreen>();
            else
                PvpScreen.Show();
        }

        [BindableMethod]
        public void Customization()
        {
            SwitchToScreen<CustomizationScreen>();
            _fencingStats.LogTransitionInEquipment(Transition.OfMainMenu);
        }

        [BindableMethod]
        public void SetupRepertuar()
        {
            SwitchToScreen<StylesGroupsScreen>(true, 0.3f);
            _fencingStats.LogTransitionInStyle(Transition.OfMainMenu);
        }

        [BindableMethod]
        public void ShowFriendsScreen()
        {
            // Sends the visited command only the first time the Club menu is opened.
            if (!_sharedLogicCore.Context.PlayerIdentity.IsMenuVisited("Club"))
            {
                _commandProcessor.ExecuteCommand(new S.CommandSetMenuVisited { MenuId = "Club" });
            }
            ClubScreen.Show();
        }

        /// <summary>
        /// Skips the switch only when a LeaderboardScreen exists, is active and the tower has
        /// ended; in every other combination it switches.
        /// </summary>
        [BindableMethod]
        public void LeaderboardScreen()
        {
            _viewModel.IsLeaderboardVisited = true;
            LeaderboardScreen screen = _gui.Get<LeaderboardScreen>();
            if (screen == null || !screen.gameObject.activeSelf || !_mkManager.IsMkTowerEnd)
            {
                SwitchToScreen<LeaderboardScreen>(true, 0.3f);
            }
        }

        #region Debug

        [BindableMethod]
        public void ToggleDebugMode()
        {
            _viewModel.IsDebugMode = !_viewModel.IsDebugMode;
        }

        [BindableMethod]
        public void ToDebugTraining()
        {
            _trainingBbMediator.SetTrainDebug();
            _gameBbMediator.StartTraining();
        }

        [BindableMethod]
        public void ChangeCharacter()
        {
            _gui.Show<ChangeCharacterScreen>();
        }

        [BindableMethod]
        public void ClearState()
        {
            _facebookLogin.FBLogout();
            if (_networkState.OfflineMode)
            {
                OnResetStateComplete();
                return;
            }

            _requestQueue.SendRequest(new S.Request { ResetRequest = new S.ResetRequest() }, (response, container) => OnResetStateComplete());
        }

        
        [BindableMethod]
        public void ShowTowerInfo()
        {
            MessageBoxScreen.ShowCoachHit(ScreenLockCaption, ScreenLockMessage, () => {}, "MessageBoxEventScreen");
        }

        [BindableMethod]
        public void ShowLockInfo()
        {
            MessageBoxScreen.ShowCoachHit(ScreenLockCaption, ScreenLockMessage, () => {}, "MessageBoxEventScreen");
        }

        [BindableMethod]
        public void RateThisApp()
        {
            _gui.Show<RatingScreen>(GuiScreenType.Popup, false, true, false);
        }

        /// <summary>
        /// Cycles through the achievement quests on each call: with 3 of them, calls 0, 1, 2, 3
        /// report quests 0, 1, 2, 0 at 100 percent. An empty list makes the modulo throw
        /// DivideByZeroException.
        /// </summary>
        [BindableMethod]
        public void AchievementTest()
        {
            AchievementsHolder ah = ContainerHolder.Container.Resolve<AchievementsHolder>();
            List<QuestDef> quests = _defs.Quests.Where(x => x.QuestClass == S.QuestClass.Achievement).ToList();
            QuestDef quest = quests[_achievementIndex++ % quests.Count];
            ah.ReportProgress(quest.GooglePlayId, 100f);
        }

        [BindableMethod]
        public void AchievementScreen()
        {
            Social.ShowAchievementsUI();
        }

        /// <summary>
        /// Sends two CommandBuyMoney commands with fixed packet ids.
        /// </summary>
        [BindableMethod]
        public void GetSomePocketMoney()
        {
            _commandProcessor.ExecuteCommand(new S.CommandBuyMoney { PacketId = "ru.mail.ios.fencing.test_ingame_3" });
            _commandProcessor.ExecuteCommand(new S.CommandBuyMoney { PacketId = "ru.mail.ios.fencing.test_real_3" });
        }

        [BindableMethod]
        public void StartTutorialFightBasics()
        {
            _gameBbMediator.StartMoveTutorial("tutorial_riposte");
        }

        /// <summary>
        /// Steps to the next AIMode and wraps to 0: with 3 names, value 2 becomes 3, which is at
        /// least the length, so it resets to 0. This treats the enum values as 0 to N-1 in
        /// sequence.
        /// </summary>
        [BindableMethod]
        public void ToggleAI()
        {
            int current = (int)_opponent.BrainMode;
            current += 1;
            string[] names = Enum.GetNames(typeof(AIMode));
            if (current >= names.Length)
            {
                current = 0;
            }
            _opponent.BrainMode = (AIMode)current;
            _viewModel.AIState = _opponent.BrainMode.ToString();
        }

        [BindableMethod]
        public void SetStyleClassic()
        {
            _commandProcessor.ExecuteCommand(new S.CommandSetStyle { StyleId = "classic" });
        }

        [BindableMethod]
        public void SetStyleDevil()
        {
            _commandProcessor.ExecuteCommand(new S.CommandSetStyle { StyleId = "attack" });
        }

        [BindableMethod]
        public void Settings()
        {
            _gui.Show<SettingsScreen>();
        }

        /// <summary>
        /// Opens the profile tabs on achievements, keeps achievements as the next tab, then clears
        /// repeated shortcuts for this screen's type name from the GUI stack.
        /// </summary>
        [BindableMethod]
        public void Achievements()
        {
            ProfileTabsScreen profileTabsScreen = _gui.Show<ProfileTabsScreen>();
            profileTabsScreen.ShowAchievements();
            profileTabsScreen.NextScreen = TabState.Achievements;
            _gui.ClearRepeatingShortcutsInStack(GetType().Name);
        }

        [BindableMethod]
        public void DebugDailyReward()
        {
            _commandProcessor.ExecuteCommand(new S.CommandDebugDailyReward());
        }

        [BindableMethod]
        public void ChangeWeapon()
        {
            _gui.Show<ChangeWeaponScreen>();
        }

        /// <summary>
        /// Throws on purpose so crash reporting can be exercised from the menu.
        /// </summary>
        [BindableMethod]
        public void TestCrashFeedback()
        {
            throw new Exception("Test exception from Renlavex");
        }

        [BindableMethod]
        public void ToDebugCampaign()
        {           
            SwitchToScreen<CampaignMMXScreen>(true, 0.3f);
        }

        /// <summary>
        /// After the unlock, a local-state config quits the app; otherwise an error box asks the
        /// user to restart.
        /// </summary>
        [BindableMethod]
        public void UnlockAll()
        {
            Unlock();
            if (_config.UseLocalState)
            {
                Application.Quit();
            }
            else
            {
                MessageBoxScreen.ShowError("Restart App", "Restart app");
            }
            
        }

        [BindableMethod]
        public void ToggleDebugUI()
        {
            _config.IsDebugUI = !_config.IsDebugUI;
        }

        /// <summary>
        /// Same command as Unlock but with no PvP result, unlockAll false and zero experience, so
        /// it grants only the two currency amounts.
        /// </summary>
        [BindableMethod]
        public void AddLevel()
        {
            _commandProcessor.ExecuteCommand(new S.CommandUnlockAll
                {
                    CommandPvpProcessResults = null,
                    unlockAll = false,
                    ingameAmount = 100000,
                    realAmount = 99,
                    expAmount = 0
                });
        }

        /// <summary>
        /// Sets the city grid's DebugNoMap flag.
        /// </summary>
        [BindableMethod]
        public void UnlockCities()
        {
            _cityGrid.DebugNoMap = true;
        }
        #endregion

        [UsedImplicitly]
        [BindableMethod]
        public void ToClub()
        {
            Gui.Show<ClubScreen>();
        }

        [UsedImplicitly]
        [BindableMethod]
        public void ToCards()
        {
            // The flag must be set on the existing BankScreen before Show so the screen opens on
            // the cards tab; Get must return a screen for this to work.
            Gui.Get<BankScreen>().AfterShowingSwithToCards = true;
            Gui.Show<BankScreen>();
        }
        [UsedImplicitly]
        [BindableMethod]
        public void GoToStyleGroupScreen()
        {
            // Opens the style groups as a full screen, then removes repeated shortcuts to this
            // screen and to CampaignMMXScreen from the GUI stack.
            _gui.Show<StylesGroupsScreen>(GuiScreenType.Screen, false, true, true);
            _gui.ClearRepeatingShortcutsInStack(GetType().Name, typeof(CampaignMMXScreen).Name);
            _fencingStats.LogTransitionInStyle(Transition.OfToolBar);
        }

        [UsedImplicitly]
        [BindableMethod]
        public void ToPackages()
        {
            Gui.Show<BankScreen>();
        }

        [UsedImplicitly]
        [BindableMethod]
        public void ToMoney()
        {
            // Same pattern as ToCards, but opens the money tab.
            Gui.Get<BankScreen>().AfterShowingSwithToMoney = true;
            Gui.Show<BankScreen>();
        }

        /// <summary>
        /// Toggles: when logged in, logs out and clears the flag at once; otherwise starts the
        /// login and shows progress until FacebookLoginResult resets it.
        /// </summary>
        [BindableMethod]
        public void FBLogin()
        {
            if (FacebookWrapper.IsLoggedIn)
            {
                _facebookLogin.FBLogout();
                _viewModel.LoggedIn = false;
            }
            else
            {
                _facebookLogin.FBLogin(FacebookLoginResult, FacebookLoginResult);
                _viewModel.IsLoggingInFB = true;
            }
        }
        #endregion
    }
}
