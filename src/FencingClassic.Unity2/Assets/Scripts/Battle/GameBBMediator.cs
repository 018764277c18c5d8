/*
 * Runs a fencing battle from the menu into the arena and back again. It coordinates the UI
 * screens, the player and AI opponent, the round logic, replays, audio and shared-logic commands.
 * A Start* method picks the level, game mode and battle mode, sets up the opponent, and calls
 * StartBattle to load the level's scene. After that, methods named after the
 * GameBBMediatorFSMHolder states (PrepareForBattle, StartRound, Fight, RoundEnd, BattleResult,
 * CleanUpBattle) move the battle along, and events such as BattlePrepared, RoundPrepared,
 * EndOfRound and ExitBattle report that a step has finished. The RoundLogicBase built by
 * InitRoundLogic and disposed in CleanUp is the state most members read, so many of them need a
 * battle in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fencing.UI.Screens.BattleResultScreen;
using DarkTonic.MasterAudio;
using PestelLib.FencingSerialization;
using PestelLib.Localization;
using PestelLib.Log.Sources;
using PestelLib.Replay;
using PestelLib.ClientConfig;
using PestelLib.QualitySwitcher;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicBase;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UI.Sources;
using UiData;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Outline = UnityEngine.UI.Outline;

namespace Fencing
{
    /// <summary>
    /// Needs a GameBBMediatorFSMHolder on the same GameObject. Awake fetches it and keeps it
    /// disabled until the initializer reports completion.
    /// </summary>
    public class GameBBMediator : InitableMonoBehaviour
    {
        /// <summary>
        /// Raised in PrepareForBattle after the round logic and HUD are set up and the intro screen
        /// is shown, but before the intro camera starts playing.
        /// </summary>
        public event Action OnBattlePrepare = delegate { };

        /// <summary>
        /// Raised from OnRoundPrepared, before RoundPrepared and before the round logic's
        /// StartRound.
        /// </summary>
        public event Action OnRoundStarted = delegate { };

        /// <summary>
        /// Has no empty default delegate, unlike its neighbours, so it stays null until subscribed;
        /// StartRound invokes it with a null check.
        /// </summary>
        public event Action OnRoundPrepare;

        /// <summary>
        /// Raised from OnRoundFinished when the round logic reports the round is over, before
        /// player input is suspended.
        /// </summary>
        public event Action OnRoundFinish = delegate { };

        /// <summary>
        /// Raised by CleanUp after the round logic is disposed and both sportsmen have ended the
        /// battle, so RoundLogic is already null for subscribers.
        /// </summary>
        public event Action OnBattleEnd = delegate { };

        /// <summary>
        /// Raised from BattleResult after RoundLogic.BattleFinished. In tutorial rounds it comes
        /// just before the battle is exited.
        /// </summary>
        public event Action OnBattleResult = delegate { };

        /// <summary>
        /// OnReturnFromBattle and OnFinishedBattle are raised during arena cleanup after the level
        /// scene is unloaded; OnFinishedBattle carries the game mode that just ended.
        /// </summary>
        public event Action OnReturnFromBattle = delegate { };

        public event Action<GameMode> OnFinishedBattle = delegate { };

        /// <summary>
        /// Raised by the CurrentLevelId setter only when the id actually changes, after
        /// CurrentLevel has been rebuilt.
        /// </summary>
        public event Action OnChangeLevel = delegate { };

        /// <summary>
        /// Raised by SetFirstBattleTutorialDone before the main menu is shown and the tutorial flag
        /// is committed.
        /// </summary>
        public event Action OnFirstBattleTutorialDone = delegate { };

        /// <summary>
        /// Raised at the start of DoCleanUpBattle, while RoundLogic still exists and before CleanUp
        /// disposes it.
        /// </summary>
        public event Action OnPrepareToCleanUpBattle = delegate { };

        /// <summary>
        /// These are plain public delegate fields, not events, so an assignment from outside
        /// replaces every existing handler.
        /// </summary>
        public Action OnLoadingScreenClose = delegate{};

        public Action OnLoadingScreenOpen = delegate{};
        #region Events & properties

        /// <summary>
        /// Filled by UnityDI through the Dependency attribute. The string keys select the player
        /// and opponent registrations, and _introCamera is resolved again from the container in
        /// PrepareForBattle.
        /// </summary>
        [Dependency] private SharedLogicCore            _sharedLogicCore;
        [Dependency] private ReplayManager              _replayManager;
        [Dependency] private Gui                        _gui       = null;
        [Dependency("Player")] private Player           _player;
        [Dependency("Opponent")] private AISportsman    _opponent;
        [Dependency] private Money                      _money;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private IntroCamera                _introCamera;
        [Dependency] private FencingNotificationManager _notificationManager;

        [Dependency] private Initializer                        _initializer;
        [Dependency] private SportsmenRoom                      _sportsmenRoom = null;
        [Dependency] private CityGrid                           _cityGrid = null;
        [Dependency] private QuestEventsProcessor               _questEventsProcessor;
        [Dependency] private ActionTutorialNotificationController _actionTutorialNotificationController;

        [Dependency] private FadeEffect                          _fadeEffect;
        [Dependency] private GamePause                           _gamePause;
        [Dependency] private SwipeInput                          _swipeInput;
        [Dependency] private IFencingStats                       _fencingStats;
        [Dependency] private Config                              _config;
        [Dependency] private EventSystem                         _eventSystem;
        [Dependency] private LocalizationData                    _localization;
        [Dependency] private CampaignMessagesManager            _campaignMessagesManager;


        /// <summary>
        /// Outward signals of the battle flow. ToBattle fires once the level scene loads,
        /// BattlePrepared when the intro camera ends, RoundPrepared when a round is ready,
        /// EndOfRound after FinishRound, ExitBattle from CleanUpAndExitFromBattle, RestartBattle
        /// after a restart fade, and ToTraining with ToMainMenu after the training hall loads.
        /// </summary>
        public event Action ToBattle = delegate { };
        public event Action BattlePrepared = delegate { };
        public event Action RoundPrepared = delegate { };
        public event Action EndOfRound = delegate { };
        public event Action ExitBattle = delegate { };
        public event Action RestartBattle = delegate { };
        public event Action ToTraining = delegate { };
        public event Action ToMainMenu = delegate { };
        public event Action OnBattleCleanedUp = delegate { };

        /// <summary>
        /// Assigned only on the non-cutscene branch of BattleResult, which is why arena cleanup
        /// checks it for null before stopping it.
        /// </summary>
        private OutroCamera                 _outroCamera;
        /// <summary>
        /// Fetched in Awake and enabled only when the initializer completes. Every state property
        /// reads its Fsm.
        /// </summary>
        private GameBBMediatorFSMHolder     _fsm;
        /// <summary>
        /// Built per battle by InitRoundLogic, then disposed and set to null in CleanUp. RoundTime
        /// and IsMaxPoints guard against null; most other members dereference it directly.
        /// </summary>
        private RoundLogicBase              _roundLogic;
        /// <summary>
        /// Set by StartTutorialIntro and cleared in the BasicTutorial cleanup branch. Cleanup after
        /// the intro fight therefore returns to the tutorial loading screen, while cleanup after
        /// the later basics fight opens registration.
        /// </summary>
        private bool                        _tutorialIntro;
        /// <summary>
        /// Input screen opened when the level scene loads. ShowControls reuses it if it is set and
        /// opens a new one otherwise; DoCleanUpBattle clears it.
        /// </summary>
        private BattleInputContainerScreen  _playerInputScreen = null;
        /// <summary>
        /// Static so BattleEventsLog can be read without an instance. Awake replaces it every time
        /// a mediator wakes.
        /// </summary>
        private static Log                  _battleEventsLog;

        /// <summary>
        /// Rebuilt in StartBattle from the current style definition, then given the result and
        /// logged in BattleResult.
        /// </summary>
        public BattleStatisticsContainer BattleStatisticsContainer;
        public static Log BattleEventsLog { get { return _battleEventsLog; } }

        private string                  _currentLevelId;
        private CampaignLevelState      _currentLevelState;

        /// <summary>
        /// Incremented on every Update. OnIntroEnd resets it to zero, so after the intro it counts
        /// the frames since the battle became playable.
        /// </summary>
        public int                      FrameCount = 0;

        private float _displayDpi       = 0f;
        private bool _isDebugMode;

        /// <summary>
        /// True only in the Fight state. OnApplicationPause uses it to decide whether to pause
        /// automatically.
        /// </summary>
        public bool IsInFight
        {
            get
            {
                return _fsm.Fsm.state == GameBBMediatorFSM.FsmState.Fight;
            }
        }

        /// <summary>
        /// True for the states from PrepareForBattle through BattleResult, while the arena scene is
        /// in use. CleanUpBattle and the menu states count as outside the arena.
        /// </summary>
        public bool IsInArena
        {
            get
            {
                return _fsm.Fsm.state == GameBBMediatorFSM.FsmState.Fight ||
                    _fsm.Fsm.state == GameBBMediatorFSM.FsmState.PrepareForBattle ||
                    _fsm.Fsm.state == GameBBMediatorFSM.FsmState.StartRound ||
                    _fsm.Fsm.state == GameBBMediatorFSM.FsmState.Fight ||
                    _fsm.Fsm.state == GameBBMediatorFSM.FsmState.RoundEnd ||
                    _fsm.Fsm.state == GameBBMediatorFSM.FsmState.BattleResult;
            }
        }

        public bool IsInRoundEnd
        {
            get { return _fsm.Fsm.state == GameBBMediatorFSM.FsmState.RoundEnd; }
        }

        /// <summary>
        /// The null-conditional on CurrentLevel and the check on Def make this false, rather than
        /// throwing, when no level is set.
        /// </summary>
        public bool IsInPVPFight => IsInFight && CurrentLevel?.Def != null && CurrentLevel.Def.CampaignSection == S.CampaignSection.Pvp;

        public bool IsInTraining
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the other state properties, this also requires the FSM component to be enabled,
        /// so it reports false before the initializer enables it, whatever the state.
        /// </summary>
        public bool IsInMenu
        {
            get
            {
                return _fsm.enabled && (
                           _fsm.Fsm.state == GameBBMediatorFSM.FsmState.Menu
                           || _fsm.Fsm.state == GameBBMediatorFSM.FsmState.Initialize
                           || _fsm.Fsm.state == GameBBMediatorFSM.FsmState.InitMainMenu
                           || _fsm.Fsm.state == GameBBMediatorFSM.FsmState.CleanUpBattle
                       );
            }
        }

        /// <summary>
        /// Reads CurrentLevel.Def with no checks, so a level must be set. Campaign and Tournament
        /// count as PvE; PvP and MkTower do not.
        /// </summary>
        public bool IsPve => (CurrentLevel.Def.CampaignSection == S.CampaignSection.Campaign || CurrentLevel.Def.CampaignSection == S.CampaignSection.Tournament);

        /// <summary>
        /// When MaxHits &lt;= MaxPoints, the round ends by the max-points or timeout rule;
        /// otherwise it ends once the player's points reach MaxHits. Example: with MaxHits 5 and
        /// MaxPoints 15 the first rule applies, and with MaxHits 15 and MaxPoints 5 the round ends
        /// when the player reaches 15 points.
        /// </summary>
        public bool IsRoundEndedBySound => IsRoundMaxPoints ? IsMaxPoints : (RoundLogic.GetPlayerPoints() >= RoundLogic.MaxHits);

        public bool IsRoundMaxPoints => RoundLogic.MaxHits <= RoundLogic.MaxPoints;

        /// <summary>
        /// Chooses which RoundLogicBase subclass InitRoundLogic builds. Each Start* method sets it
        /// through SetBattleMode, and StartBattle overrides it to Debug when Left Shift is held.
        /// </summary>
        public S.CampaignEventType BattleMode { get; private set; }
        public bool IsEventType(S.CampaignEventType eventType) => BattleMode == eventType;
        public int CurrentOpponentUid { get; set; }
        public GameMode CurrentGameMode { get; set; }
        /// <summary>
        /// Level to launch after a won feature tutorial. StartStandartBattle consumes it and resets
        /// it to null, so it is used once.
        /// </summary>
        public string StandarLevelId { get; set; }
        /// <summary>
        /// The setter rebuilds CurrentLevel from the campaign module's state for the new id and
        /// raises OnChangeLevel. Assigning the id already held returns early, so the cached level
        /// state is not refreshed in that case.
        /// </summary>
        public string CurrentLevelId
        {
            get
            {
                return _currentLevelId;
            }
            set
            {
                if (_currentLevelId == value)
                {
                    return;
                }
                _currentLevelId = value;
                _currentLevelState = new CampaignLevelState(_sharedLogicCore.Context.CampaignModule.GetLevelState(CurrentLevelId));
                OnChangeLevel.Invoke();
            }
        }

        /// <summary>
        /// Snapshot taken when CurrentLevelId last changed; null until an id has been assigned.
        /// </summary>
        public CampaignLevelState CurrentLevel
        {
            get
            {
                return _currentLevelState;
            }
        }

        /// <summary>
        /// True when the round logic reports max points or its remaining time is zero or below (for
        /// example -0.1). False when there is no round logic.
        /// </summary>
        public bool IsMaxPoints => RoundLogic != null && (RoundLogic.IsMaxPoints || RoundLogic.RemainTime <= 0f);

        /// <summary>
        /// Stored on the FSM rather than on this class. StartRound clears it and OnRoundFinished
        /// sets it.
        /// </summary>
        public bool IsRoundEnded
        {
            get
            {
                return _fsm.Fsm.IsRoundEnded;
            }

            set
            {
                _fsm.Fsm.IsRoundEnded = value;
            }
        }

        public RoundLogicBase RoundLogic
        {
            get
            {
                return _roundLogic;
            }
        }

        #endregion

        #region Unity methods

        /// <summary>
        /// Disables the FSM so no state runs before the dependencies and the initializer are ready;
        /// SafeStart turns it back on through OnInitComplete.
        /// </summary>
        private void Awake()
        {
            _fsm = GetComponent<GameBBMediatorFSMHolder>();
            _fsm.enabled = false;
            _battleEventsLog = new Log("BattleEvents");
        }

        private void Start()
        {
            // Connects the campaign module's post-battle event to PostBattleMessage, which decides
            // whether follow-up routing runs immediately.
            _sharedLogicCore.Context.CampaignModule.EventPostBattleMessage += PostBattleMessage;
        }

        /// <summary>
        /// Assigning OnInitComplete replaces any earlier handler rather than adding to it.
        /// NeverSleep keeps the device screen on for the whole session.
        /// </summary>
        protected override void SafeStart()
        {
            _initializer.OnInitComplete = () =>
            {
                _fsm.enabled = true;
            };
            Player.Init();
			Opponent.Init();
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        #endregion

        #region Menu triggered methods

        public void Initialize()
        {
        }

        /// <summary>
        /// Has two paths. A player without OldMenuTutorialDone is registered with default items and
        /// sent into the intro tutorial fight with the city hidden. Everyone else gets the main
        /// menu, plus follow-up screens for meta-tutorial steps that were reached but whose
        /// completion flag is not yet set.
        /// </summary>
        public void ShowMainMenu()
        {
            Resources.UnloadUnusedAssets();
            if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(S.TutorialFlags.OldMenuTutorialDone))
            {
                _gui.Get<TutorialLoadingScreen>().SetLoading();
                _gui.Hide<PlayerStatsScreen>();
                BasePlayerInitialize();
                StartTutorialIntro();
                _cityGrid.SetVisible(false);
            }
            else
            {
                _gui.Close<AppLoadingScreen>();
                _gui.Show<MainMenuScreen>(GuiScreenType.SemiModalNotCloseable);
                // Each pair of checks reads as "step reached but its follow-up flow not done". The
                // facemask and sabre checks are independent, so both can open the customization
                // screen in the same call.
                if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.EquipFacemask) &&
                    !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.EquipFacemaskFlowDone))
                {
                    _gui.Show<CustomizationScreen>(GuiScreenType.SemiModalNotCloseable, false, false);
                }
                
                if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.EquipClassicSabre) &&
                    !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.EquipClassicSabreDone))
                {
                    _gui.Show<CustomizationScreen>(GuiScreenType.SemiModalNotCloseable, false, false);
                }

                // Style choice takes priority over the old-player ReplaceEquipment step; at most
                // one of these two screens opens.
                if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.ChooseStyle) &&
                    !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.ChooseStyleDone))
                {
                    BankScreen.Show(BankScreenSubType.CardsShopScreen);
                }
                else if (_sharedLogicCore.Context.TutorialModule.CurrentStepOfMetaOldPlayerTutorial ==
                         S.MetaTutorialOldPlayersFlags.ReplaceEquipment)
                {
                    _gui.Show<CustomizationScreen>(GuiScreenType.SemiModalNotCloseable, false, false);
                }
            }
        }

        /// <summary>
        /// Equips each default item card without owning it, one command per card with quantity 1,
        /// then registers the player with the localized default name. Reached only from the
        /// first-launch tutorial path.
        /// </summary>
        private void BasePlayerInitialize()
        {
            var standartItems = _sharedLogicCore.Defs.ItemCards.Where(x => x.IsDefault);
            foreach (var itemCardDef in standartItems)
            {
                _commandProcessor.ExecuteCommand(
                    new S.CommandEquipCardWithoutOwning { itemCardState = new S.ItemCardState {Id = itemCardDef.Id, Quantity = 1} }, null);
                
            }
            _commandProcessor.ExecuteCommand(new S.CommandRegistration
                {Name = _localization.Get("default_player_name"), Country = "zentano"}, null);
        }

        public void EnteredMenu()
        {
            MasterAudio.PlaySound("MainMenuAmbient");
            MasterAudio.FadeSoundGroupToVolume("MainMenuAmbient", 1f, 1f);
        }

        /// <summary>
        /// Round logic must exist before the HUD is initialized, because HUD.Init receives it. The
        /// intro camera is resolved from the container here, and OnIntroEnd removes its own handler
        /// so handlers do not pile up across battles.
        /// </summary>
        public void PrepareForBattle()
        {
            InitRoundLogic();
            RoundLogic.PrepareForBattle();
            _gui.Get<HUDScreen>().Init(RoundLogic, this);
            _gui.Show<IntroScreen>(GuiScreenType.SemiModal).SetTouchStatus(true);
            OnBattlePrepare();

            _introCamera = ContainerHolder.Container.Resolve<IntroCamera>();
            _introCamera.OnEnd += OnIntroEnd;
            _introCamera.Play();
        }

        /// <summary>
        /// Subscribes to the player's position event and the round's prepared event before
        /// preparing the round, so neither is missed. On round 0, if ShowPreRoundMessages returns
        /// true, preparation waits for OnFirstRoundMessageSkipped; later rounds, or levels without
        /// messages, prepare at once.
        /// </summary>
        public void StartRound()
        {
            OnRoundPrepare?.Invoke();
            _player.OnPositionSetted += OnPlayerPositionSetted;
            RoundLogic.OnRoundPrepared += OnRoundPrepared;
            if (RoundLogic.RoundIdx != 0 || !_campaignMessagesManager.ShowPreRoundMessages(CurrentLevelId))
            {
                RoundLogic.PrepareForNewRound();
            } 
            IsRoundEnded = false;
        }

        /// <summary>
        /// Finishes the first-round preparation that StartRound deferred while pre-round messages
        /// were shown.
        /// </summary>
        public void OnFirstRoundMessageSkipped()
        {
            RoundLogic.PrepareForNewRound();
        }

        /// <summary>
        /// One-shot handler: it unsubscribes before showing controls, so each StartRound shows the
        /// controls once, after the player is positioned.
        /// </summary>
        private void OnPlayerPositionSetted()
        {
            _player.OnPositionSetted -= OnPlayerPositionSetted;
            ShowControls();
        }

        public void Fight()
        {
            Player.RoundStarted();
            Opponent.RoundStarted();
        }

        /// <summary>
        /// Stops the round and stores IsMaxPoints on the FSM. When the round ended by points or
        /// time, a won round with an available replay and non-negative remaining time plays a
        /// replay after one second, stops the game, and leaves FinishRound to OnReplayEnd. Every
        /// other case goes through the delayed ShowRoundResultScreen, and the HUD is hidden only in
        /// the points-or-time branch.
        /// </summary>
        public void RoundEnd()
        {
            _roundLogic.StopRound();
            var result = RoundLogic.GetResultCode();

            _fsm.Fsm.IsMaxPoints = IsMaxPoints;

            if (IsMaxPoints)
            {
                if (RoundLogic.ReplayAvailable && RoundLogic.RemainTime >= 0f && result == S.EloRatingGameResult.Win)
                {
                    _replayManager.DelayedReplay(1f);
                    _replayManager.OnReplayEnd += OnReplayEnd;
                    _roundLogic.StopGame();
                }
                else
                {
                    ShowRoundResultScreen();
                }

                _gui.Hide<HUDScreen>();
            }
            else
                ShowRoundResultScreen();
        }

        /// <summary>
        /// Unsubscribes first so a later replay does not call it twice. Sportsmen positions are
        /// reset after FinishRound except in tutorial rounds.
        /// </summary>
        private void OnReplayEnd()
        {
            _replayManager.OnReplayEnd -= OnReplayEnd;
            FinishRound();
            if (RoundLogic != null && !RoundLogic.IsTutorial())
            {
                ResetSportsmenPositions();
            }
        }

        private void ResetSportsmenPositions()
        {
            _opponent.ResetPosition();
            _player.ResetPosition();
        }

        /// <summary>
        /// Starts the coroutine that waits and then calls FinishRound; this method opens no screen
        /// itself.
        /// </summary>
        private void ShowRoundResultScreen()
        {
            this.StartCoroutine(AwaitFinishRound());
        }

        /// <summary>
        /// Waits 2 seconds after a timeout and 1 second otherwise, measured in scaled game time,
        /// before finishing the round.
        /// </summary>
        private IEnumerator AwaitFinishRound()
        {
            if (_roundLogic.IsEndedByTimeout)
            {
                yield return new WaitForSeconds(2);
            }
            else
            {
                yield return new WaitForSeconds(1);
            }

            FinishRound();
        }

        /// <summary>
        /// Tutorial rounds skip the outro and rewards: they finish, raise OnBattleResult and leave
        /// the battle immediately, and only TutorialFocus logs feature-tutorial completion.
        /// </summary>
        public void BattleResult()
        {
            if (RoundLogic.IsTutorial())
            {
                RoundLogic.BattleFinished();
                OnBattleResult();
                CleanUpAndExitFromBattle();
                if (BattleMode == S.CampaignEventType.TutorialFocus)
                {
                    _fencingStats.LogFinishFeatureTutorial();
                }
                return;
            }

            var cutsceneController = ContainerHolder.Container.Resolve<CutsceneController>();
            // A win with a CutsceneController in the container plays the cutscene instead of the
            // outro camera and reward screen. Any non-win result, or a missing controller, shows
            // the reward screen for the level's section.
            if (RoundLogic.GetResultCode() != S.EloRatingGameResult.Win || cutsceneController == null)
            {
	            _outroCamera = ContainerHolder.Container.Resolve<FightingCameraSelector>().OutroCamera;
	            _outroCamera.Play();
	            
	            IInitableScreen screen;
	            // PvP and MkTower have their own reward screens; every other section uses the
	            // generic battle result screen. Whichever screen is shown is initialized
	            // immediately afterwards.
	            switch (CurrentLevel.Def.CampaignSection)
	            {
		            case S.CampaignSection.Pvp:
			            screen = _gui.Show<RewardPVPScreen>(GuiScreenType.SemiModal);
			            break;
		            case S.CampaignSection.MkTower:
			            screen = _gui.Show<MkTowerRewardScreen>(GuiScreenType.SemiModal);
			            break;
		            default:
			            screen = _gui.Show<BattleResultScreen>(GuiScreenType.SemiModal);
			            break;
	            }

	            screen.Init();
            }

            // Runs on both branches, after any reward screen is already open.
            RoundLogic.BattleFinished();
            _gui.ClearSemiBattleScreenIfExists();
            OnBattleResult();

            // On a cutscene win, levels test1 to test4 each mark one new-player meta-tutorial step
            // as passed before the cutscene plays. These are among the steps ShowMainMenu checks
            // when deciding which follow-up screens to open.
            if (RoundLogic.GetResultCode() == S.EloRatingGameResult.Win && cutsceneController != null)
            {
                if(CurrentLevel.Def.Id == "test1")
                    _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed { flag = S.MetaTutorialNewPlayersFlags.EquipFacemask}, null);
                if (CurrentLevel.Def.Id == "test2")
                    _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed {flag = S.MetaTutorialNewPlayersFlags.EquipEpee}, null);
                if (CurrentLevel.Def.Id == "test3")
                    _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed {flag = S.MetaTutorialNewPlayersFlags.EquipClassicSabre}, null);
                if (CurrentLevel.Def.Id == "test4")
                    _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed {flag = S.MetaTutorialNewPlayersFlags.ChooseStyle}, null);
                cutsceneController.Play();
            }

            // The result is written into the statistics before they are logged. The false passed
            // to LogFightTimer pairs with the true that StartBattle passes for PvpFacebook fights.
            BattleStatisticsContainer.SetBattleResult(RoundLogic.GetResultCode(), CurrentLevel);
            _fencingStats.LogFightResult(BattleStatisticsContainer);
            _fencingStats.LogFightTimer(false);
        }


        public void CleanUpBattle()
        {
            DoCleanUpBattle();
        }

        /// <summary>
        /// Also serves as a fade-complete handler, so it first removes itself from OnFadeComplete.
        /// The round-prepared handler is removed in case the battle ends before a round was
        /// prepared. CleanUp captures the result code before disposing RoundLogic, and that result
        /// drives the screen choice below.
        /// </summary>
        private void DoCleanUpBattle()
        {
            _fadeEffect.OnFadeComplete -= DoCleanUpBattle;
            RoundLogic.OnRoundPrepared -= OnRoundPrepared;

            OnPrepareToCleanUpBattle();
            var result = CleanUp();
            
            // Any active pause is toggled off so the menu does not stay paused.
            if (_gamePause.IsPaused)
            {
                _gamePause.TogglePause();
            }
			
			_gui.Hide<BattleInputContainerScreen>();
            _gui.Hide<HUDScreen>();
            _gui.Hide<FadeNonUIScreen>();
            _gui.Hide<StartBattleScreen>();
            _gui.Hide<StartRoundScreen>();
            _playerInputScreen = null;
            _player.OnPositionSetted -= OnPlayerPositionSetted;

            // Re-enables the EventSystem so the menu UI receives input again.
            _eventSystem.enabled = true;
            ProcessPostBattleArenaCleanup(result);
            // The next screen depends on the mode. A won campaign level that is multi-staged and
            // not on its last stage opens the fixture list; other campaign results open the
            // campaign screen unless the card reward screen is in an equipment transition. An
            // unlisted mode throws after the arena has already been unloaded.
            switch (CurrentGameMode)
            {
                case GameMode.PvpFacebook:
                    PvpScreen.Show();
                    break;
                case GameMode.MkTower:
                    _gui.Show<LeaderboardScreen>(GuiScreenType.SemiModalNotCloseable);
                    break;
                case GameMode.Campaign:
                    if (CurrentLevel.MultiStaged && !CurrentLevel.IsLastStage && result == S.EloRatingGameResult.Win)
                    {
                        _gui.Show<FixtureListScreen>(GuiScreenType.SemiModalNotCloseable);
                    }
                    else if (!_gui.Get<CardRewardScreen>().TransitionEquipment)
                    {
                    	_gui.Show<CampaignMMXScreen>(GuiScreenType.SemiModalNotCloseable);
                    }
                    break;
                case GameMode.PvpTournament:
                    _gui.Show<PvpTournamentScreen>(GuiScreenType.SemiModalNotCloseable);
                    break;
                case GameMode.BasicTutorial:
                    // The intro tutorial returns to the tutorial loading screen and clears its
                    // flag; the combined basics tutorial leads on to registration.
                    if (_tutorialIntro)
                    {
                        _gui.Show<TutorialLoadingScreen>(GuiScreenType.SemiModalNotCloseable).SetLoading();
                        _tutorialIntro = false;
                    }
                    else
                    {
                        _gui.Show<RegistrationScreen>(GuiScreenType.SemiModalNotCloseable);
                    }
                    break;
                case GameMode.LearnAction:
                    var styleScreen = _gui.Show<StylesGroupsScreen>(GuiScreenType.SemiModalNotCloseable);
                    styleScreen.ShowInfo();
                    break;
                // Feature tutorials open nothing here; ProcessPostBattleArenaCleanup decides
                // whether to chain into a standard battle.
                case GameMode.FeatureTutorial:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Stops the outro camera and destroys the object tagged Arena before its scene is unloaded
        /// and unused assets are released. Only then are the return events raised and both
        /// sportsmen cleaned up, followed by a fade-out and a reset of swipe input.
        /// </summary>
        private void ProcessPostBattleArenaCleanup(S.EloRatingGameResult result)
        {
            if (_outroCamera != null) _outroCamera.Stop();
            Destroy(GameObject.FindGameObjectWithTag("Arena"));
            SceneManager.UnloadScene(CurrentLevel.Def.UnityScene);
            Resources.UnloadUnusedAssets();
            OnBattleCleanedUp();
            OnReturnFromBattle();
            OnFinishedBattle(CurrentGameMode);
            Player.CleanUpAfterBattle();
            Opponent.CleanUpAfterBattle();
            _fadeEffect.FadeOut(1f, 0.25f);
            _swipeInput.Reset();

            // A won feature tutorial starts the standard battle held in StandarLevelId and a lost
            // one returns to the campaign screen. The intro tutorial battle leads straight into
            // the combined basics tutorial.
            if (CurrentGameMode == GameMode.FeatureTutorial)
            {
                if (result == S.EloRatingGameResult.Win)
                {
                    StartCoroutine(StartStandartBattle());
                }
                else
                {
                    _gui.Show<CampaignMMXScreen>(GuiScreenType.SemiModalNotCloseable);
                }
            }

            if (BattleMode == S.CampaignEventType.TutorialFirstBattle)
            {
                _gui.Get<TutorialLoadingScreen>().SetLoading();
                StartTutorialFightBasics();
            }
            
        }

        /// <summary>
        /// Handler for the campaign module's post-battle event. When ShowAfterBattelMessages
        /// returns true, the follow-up routing is not run from here; otherwise
        /// ProcessPostBattleMessages runs at once with the same result.
        /// </summary>
        public void PostBattleMessage(S.EloRatingGameResult result)
        {
            if (!_campaignMessagesManager.ShowAfterBattelMessages(CurrentLevelId, result))
            {
                ProcessPostBattleMessages(result);
            }
        }

        /// <summary>
        /// Routing after a battle's messages: a won feature tutorial launches the stored standard
        /// level, a lost one returns to the campaign screen, and the first tutorial battle leads
        /// into the fight-basics tutorial.
        /// </summary>
        public void ProcessPostBattleMessages(S.EloRatingGameResult result)
        {
            if (CurrentGameMode == GameMode.FeatureTutorial)
            {
                if (result == S.EloRatingGameResult.Win)
                {
                    StartCoroutine(StartStandartBattle());
                }
                else
                {
                    _gui.Show<CampaignMMXScreen>(GuiScreenType.SemiModalNotCloseable);
                }
            }

            if (BattleMode == S.CampaignEventType.TutorialFirstBattle)
            {
                _gui.Get<TutorialLoadingScreen>().SetLoading();
                StartTutorialFightBasics();
            }
        }

        /// <summary>
        /// Falls back to the campaign screen when no standard level is stored. Otherwise it waits
        /// 0.1 seconds and builds a one-off event model for that level with no other levels and an
        /// empty tier. It clears StandarLevelId so the level is used only once, then starts the
        /// fight through the model.
        /// </summary>
        private IEnumerator StartStandartBattle()
        {
            if (StandarLevelId == null)
            {
                _gui.Show<CampaignMMXScreen>(GuiScreenType.SemiModalNotCloseable);
                yield break;
            }

            yield return new WaitForSeconds(0.1f);
            
            var evtModel = new CampaignMMXEventModel(new CampaignLevelState(_sharedLogicCore.Context.CampaignModule.GetLevelState(StandarLevelId)),
                new List<CampaignLevelState>(), new CampaignMMXTier());
            StandarLevelId = null;
            evtModel.StartFight();
        }

        /// <summary>
        /// Zero between battles, when no round logic exists.
        /// </summary>
        public float RoundTime { get { return _roundLogic != null ? _roundLogic.RemainTime : 0f; } }

        public Player Player
        {
            get { return _player; }
        }

        public AISportsman Opponent
        {
            get { return _opponent; }
        }

        public void FinishBattle()
        {
            CleanUpAndExitFromBattle();
        }

        /// <summary>
        /// Raises ExitBattle, then removes any semi-modal battle screen.
        /// </summary>
        public void CleanUpAndExitFromBattle()
        {
            ExitBattle();
           _gui.ClearSemiBattleScreenIfExists();
        }

        /// <summary>
        /// Reads the result code before disposing, because RoundLogic is set to null here.
        /// Afterwards, members that dereference RoundLogic fail until InitRoundLogic runs again.
        /// Shared by battle cleanup and DoRestartLevel.
        /// </summary>
        private S.EloRatingGameResult CleanUp()
        {
            _gui.Hide<PlayerStatsScreen>();
            var result = RoundLogic.GetResultCode();
            RoundLogic.OnRoundFinished -= OnRoundFinished;
            RoundLogic.Dispose();
            _roundLogic = null;

            Player.BattleEnd();
			Opponent.BattleEnd();
            OnBattleEnd();

            return result;
        }

        #endregion

        #region Battle sequence

        public void SetBattleMode(S.CampaignEventType mode)
        {
            BattleMode = mode;
        }

        /// <summary>
        /// Opens the input screen only when none is held; otherwise it resumes the one that was
        /// suspended after scene load or at round end.
        /// </summary>
        private void ShowControls()
        {
            if (_playerInputScreen == null)
            {
                _playerInputScreen = _gui.Show<BattleInputContainerScreen>(GuiScreenType.ClosePrevious);
            }
            else
            {
                _playerInputScreen.SetSuspend(false);
            }
        }

        /// <summary>
        /// One-shot handler for the intro camera. It closes the intro screen, shows the HUD with
        /// ClosePrevious, initializes it again with the current round logic, raises BattlePrepared
        /// and restarts the frame counter.
        /// </summary>
        private void OnIntroEnd()
        {
            _introCamera.OnEnd -= OnIntroEnd;
            _gui.Close<IntroScreen>();
            var hudScreen = _gui.Show<HUDScreen>(GuiScreenType.ClosePrevious);
            hudScreen.Init(RoundLogic, this);
            BattlePrepared();
            FrameCount = 0;
        }

        /// <summary>
        /// One-shot per round, since StartRound subscribes it again each time. Listeners get
        /// OnRoundStarted and RoundPrepared before the round logic actually starts the round.
        /// </summary>
        private void OnRoundPrepared()
        {
            BattleEventsLog.Message("Round started");
            RoundLogic.OnRoundPrepared -= OnRoundPrepared;
            OnRoundStarted();
            RoundPrepared();
            _roundLogic.StartRound();
        }

        /// <summary>
        /// Suspends player input and marks the round ended on the FSM. It dereferences
        /// _playerInputScreen, which the scene-load callback in StartBattle sets.
        /// </summary>
        private void OnRoundFinished()
        {
            OnRoundFinish();
            _playerInputScreen.SetSuspend(true);
            IsRoundEnded = true;
        }

        /// <summary>
        /// Dumps the battle events log, ends the round in the round logic, then raises EndOfRound.
        /// Reached either after the result delay or after a replay.
        /// </summary>
        private void FinishRound()
        {
            BattleEventsLog.Dump();
            RoundLogic.EndRound();
            EndOfRound();
        }
        #endregion

        #region Go to X

        private void LoadScene(string sceneName, Action OnLoadDone, bool useVsScreen)
        {
            SceneLoader.LoadScene(sceneName, OnLoadDone, useVsScreen);
        }

        /// <summary>
        /// CurrentLevelId must be set first because the opponent setup below reads
        /// CurrentLevel.Def. TutorialFirstBattle makes InitRoundLogic build the intro round, and
        /// _tutorialIntro routes cleanup back to the tutorial loading screen.
        /// </summary>
        public void StartTutorialIntro()
        {
            CurrentLevelId = "tutorial_fight_intro";
            _tutorialIntro = true;
            CurrentGameMode = GameMode.BasicTutorial;

            SetBattleMode(S.CampaignEventType.TutorialFirstBattle);
            _opponent.SetGender(S.PlayerChar.Male);
            _opponent.ViewModel.Name = AINames.Localize(CurrentLevel.Def.SportsmanName, _sharedLogicCore.Context.PlayerIdentity.HomeCountry);
            _opponent.SetBehaviourById(CurrentLevel.Def.AiBehaviourPreset);
            _opponent.GetComponent<SportsmanCustomizationAI>().UpdateView(true);
			_opponent.UpdateOpenedActions();

            Player.GetComponent<SportsmanCustomization>().UpdateView(true);
            _fencingStats.LogStartTutorialIntro();
            StartBattle();
        }

        /// <summary>
        /// Same opponent setup as the intro, but for the combined basics level. _tutorialIntro is
        /// left unchanged here, so after the intro's cleanup has cleared it, cleanup of this fight
        /// opens registration.
        /// </summary>
        public void StartTutorialFightBasics()
        {
            CurrentLevelId = "tutorial_fight_combined";
            CurrentGameMode = GameMode.BasicTutorial;
            SetBattleMode(S.CampaignEventType.TutorialFightBasics);
            _opponent.SetGender(S.PlayerChar.Male);
            _opponent.ViewModel.Name = AINames.Localize(CurrentLevel.Def.SportsmanName, _sharedLogicCore.Context.PlayerIdentity.HomeCountry);
            _opponent.SetBehaviourById(CurrentLevel.Def.AiBehaviourPreset);
            _opponent.GetComponent<SportsmanCustomizationAI>().UpdateView(true);
			_opponent.UpdateOpenedActions();
            Player.GetComponent<SportsmanCustomization>().UpdateView(true);
            StartBattle();
        }

        /// <summary>
        /// An empty scene id shows a coach message and starts nothing. The battle mode comes from
        /// the first level def whose Id equals the scene, and First throws if there is none.
        /// </summary>
        public void StartFeatureTutorial(string scene)
        {
            if (string.IsNullOrEmpty(scene))
            {
                MessageBoxScreen.ShowCoachHit("wip_label", "no_tutorial_for_move_available", () => { });
                return;
            }

            CurrentLevelId = scene;
            CurrentGameMode = GameMode.FeatureTutorial;
            SetBattleMode(_sharedLogicCore.Defs.LevelDefs.First(x => x.Id == scene).EventType);
            _opponent.SetGender(S.PlayerChar.Male);
            _opponent.ViewModel.Name = AINames.Localize(CurrentLevel.Def.SportsmanName, _sharedLogicCore.Context.PlayerIdentity.HomeCountry);
            _opponent.SetBehaviourById(CurrentLevel.Def.AiBehaviourPreset);
            _opponent.GetComponent<SportsmanCustomizationAI>().UpdateView(true);
			_opponent.UpdateOpenedActions();
            Player.GetComponent<SportsmanCustomization>().UpdateView(true);
            _fencingStats.LogStartFeatureTutorial();
            StartBattle();
        }

        /// <summary>
        /// Follows the same steps as StartFeatureTutorial, but uses LearnAction mode (whose cleanup
        /// opens the styles screen), hides the city and logs no tutorial start.
        /// </summary>
        public void StartMoveTutorial(string scene)
        {
            if (string.IsNullOrEmpty(scene))
            {
                MessageBoxScreen.ShowCoachHit("wip_label", "no_tutorial_for_move_available", () => { });
                return;
            }

            CurrentLevelId = scene;
            CurrentGameMode = GameMode.LearnAction;
            SetBattleMode(_sharedLogicCore.Defs.LevelDefs.First(x => x.Id == scene).EventType);
            _opponent.SetGender(S.PlayerChar.Male);
            _opponent.ViewModel.Name = AINames.Localize(CurrentLevel.Def.SportsmanName, _sharedLogicCore.Context.PlayerIdentity.HomeCountry);
            _opponent.SetBehaviourById(CurrentLevel.Def.AiBehaviourPreset);
            _opponent.GetComponent<SportsmanCustomizationAI>().UpdateView(true);
			_opponent.UpdateOpenedActions();
            _cityGrid.SetVisible(false);
            Player.GetComponent<SportsmanCustomization>().UpdateView(true);
            StartBattle();
        }

        /// <summary>
        /// Sets neither CurrentLevelId nor CurrentGameMode, so it uses whatever level and mode were
        /// set before. The opponent name is taken unlocalized, and the Standard mode yields a
        /// StandardRound.
        /// </summary>
        public void StartFakePvP()
        {
            SetBattleMode(S.CampaignEventType.Standard);
            _opponent.SetGender(S.PlayerChar.Male);
            _opponent.ViewModel.Name = CurrentLevel.Def.SportsmanName;
            _opponent.SetBehaviourById(CurrentLevel.Def.AiBehaviourPreset);
            _opponent.GetComponent<SportsmanCustomizationAI>().UpdateView(true);
            _opponent.UpdateOpenedActions();
            Player.GetComponent<SportsmanCustomization>().UpdateView(true);
            StartBattle();

        }

        /// <summary>
        /// Takes the level id from the MkTower module. The opponent copies the player's gender, and
        /// its name is not set here.
        /// </summary>
        public void StartMkBattle()
        {
            CurrentLevelId = _sharedLogicCore.Context.MkTowerModule.CurrentLevelId;
            var def = _sharedLogicCore.Defs.LevelDefs.First(x => x.Id == CurrentLevelId);

            CurrentGameMode = GameMode.MkTower;
            SetBattleMode(def.EventType);
            _opponent.SetGender(_player.GetGender());
            _opponent.SetBehaviourById(def.AiBehaviourPreset);
            
            _opponent.GetComponent<SportsmanCustomizationAI>().UpdateView(true);
            _opponent.UpdateOpenedActions();
            Player.GetComponent<SportsmanCustomization>().UpdateView(true);
            
            _cityGrid.SetVisible(false);
            
            Debug.Log($"StartMkBattle |  Mode: {_sharedLogicCore.Context.MkTowerModule.MkModeActive}, Id: {CurrentLevelId}, EventType: {def.EventType}");
            StartBattle();
        }

        /// <summary>
        /// Holding Left Shift switches to the Debug mode, whose round has no opponent. The menu
        /// ambient fades to silence over 0.3 seconds and is stopped when the fade ends. The fight
        /// sound and loading screen are used only when HasLoadingScreen allows them for this mode;
        /// otherwise the load callback closes the app loading screen.
        /// </summary>
        public void StartBattle()
        {
            if (Input.GetKey(KeyCode.LeftShift)) BattleMode = S.CampaignEventType.Debug;

            MasterAudio.FadeSoundGroupToVolume("MainMenuAmbient", 0f, 0.3f, () =>
            {
                MasterAudio.StopAllOfSound("MainMenuAmbient");
            });

            if (CommonUtils.HasLoadingScreen(BattleMode))
            {
                MasterAudio.PlaySound("FightButton");
            }
            LoadScene(CurrentLevel.Def.UnityScene, () =>
            {
                if (!CommonUtils.HasLoadingScreen(BattleMode))
                {
                    _gui.Close<AppLoadingScreen>();
                }
                _cityGrid.SetVisible(false);
                _gui.Hide<PlayerStatsScreen>();
                ToBattle();
                _playerInputScreen = _gui.Show<BattleInputContainerScreen>(GuiScreenType.ClosePrevious);
                _playerInputScreen.SetSuspend(true);
                _gui.Hide<TutorialLoadingScreen>();
            }, CommonUtils.HasLoadingScreen(BattleMode));

            // A CurrentLevel value of 2 triggers the second-fight analytics event.
            if (CurrentLevel.CurrentLevel == 2)
            {
                _fencingStats.LogStartSecondFight();
            }
            BattleStatisticsContainer = new BattleStatisticsContainer(_sharedLogicCore.Context.StyleModule.CurrentStyleDef);

            if (CurrentGameMode == GameMode.PvpFacebook)
            {
                _fencingStats.LogFightTimer(true);
            }
        }

        /// <summary>
        /// Maps each battle mode to its round class. Standard, Pvp and CampaignTutorial share
        /// StandardRound, and any unlisted mode throws. The finish handler attached here is removed
        /// in CleanUp.
        /// </summary>
        private void InitRoundLogic()
        {
            switch (BattleMode)
            {
                case S.CampaignEventType.Standard:
                case S.CampaignEventType.Pvp:
                    _roundLogic = new StandardRound(BattleMode);
                    break;
                case S.CampaignEventType.Sabre:
                    _roundLogic = new SabreRound(BattleMode);
                    break;
                case S.CampaignEventType.OneTouch:
                    _roundLogic = new OneTouchRound(BattleMode);
                    break;
                case S.CampaignEventType.NonStop:
                    _roundLogic = new NonStopRound(BattleMode);
                    break;
                case S.CampaignEventType.Infinite:
                    _roundLogic = new InfiniteHitsRound(BattleMode);
                    break;
                case S.CampaignEventType.SlidingTap:
                    _roundLogic = new SlideTapRound(BattleMode);
                    break;
                case S.CampaignEventType.Debug:
                    _roundLogic = new DebugNoOpponentRound(BattleMode);
                    break;
                case S.CampaignEventType.TutorialDeublet:
                    _roundLogic = new TutorialRoundDoublet(BattleMode);
                    break;
                case S.CampaignEventType.TutorialFeint:
                    _roundLogic = new TutorialRoundFeint(BattleMode);
                    break;
                case S.CampaignEventType.TutorialVolt:
                    _roundLogic = new TutorialRoundVolt(BattleMode);
                    break;
                case S.CampaignEventType.TutorialCounterTemp:
                    _roundLogic = new TutorialRoundCounterTemp(BattleMode);
                    break;
                case S.CampaignEventType.TutorialRiposte:
                    _roundLogic = new TutorialRoundRiposte(BattleMode);
                    break;
                case S.CampaignEventType.TutorialBeat:
                    _roundLogic = new TutorialRoundBeat(BattleMode);
                    break;
                case S.CampaignEventType.TutorialFightBasics:
                    _roundLogic = new TutorialRoundFightBasics(BattleMode);
                    break;
                case S.CampaignEventType.TutorialFirstBattle:
                    _roundLogic = new TutorialRoundIntro(BattleMode);
                    break;

                case S.CampaignEventType.FirstTutorialBattle:
                    _roundLogic = new FirstBattleRound(BattleMode);
                    break;
                case S.CampaignEventType.CampaignTutorial:
                    _roundLogic = new StandardRound(BattleMode);
                    break;
                case S.CampaignEventType.TutorialJab:
                    _roundLogic = new TutorialRoundJab(BattleMode);
                    break;
                case S.CampaignEventType.TutorialLunge:
                    _roundLogic = new TutorialRoundLunge(BattleMode);
                    break;
                case S.CampaignEventType.TutorialParry:
                    _roundLogic = new TutorialRoundParry(BattleMode);
                    break;
                case S.CampaignEventType.TutorialFocus:
                    _roundLogic = new TutorialRoundFocus (BattleMode);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            RoundLogic.OnRoundFinished += OnRoundFinished;
        }

        #endregion

        #region Training

        /// <summary>
        /// Loads the training hall scene with the loading screen enabled, then raises ToTraining
        /// followed by ToMainMenu once loading is done.
        /// </summary>
        public void StartTraining()
        {
            LoadScene("TrainingHall_01", () =>
            {
                ToTraining();
                ToMainMenu();
            }, true);
        }

        #endregion

        /// <summary>
        /// Dumps the static battle events log when the mediator is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            BattleEventsLog.Dump();
        }

        private void Update()
        {
            FrameCount++;
        }

        /// <summary>
        /// The restart is split across a fade: this starts a 0.5-second fade-in, and DoRestartLevel
        /// does the work when the fade completes. PvE fights whose level is in the Fight event
        /// state are logged as a new start. Always returns true.
        /// </summary>
        public bool RestartLevel()
        {
            _fadeEffect.OnFadeComplete += DoRestartLevel;
            _fadeEffect.FadeIn(0.5f, 0f);
            if (CurrentLevel.EventState == S.EventState.Fight && IsPve)
            {
                _fencingStats.LogStartFight(CurrentLevel);
            }
            return true;
        }

        /// <summary>
        /// Removes itself from the fade event so the next fade does not restart again. It then
        /// disposes the round through CleanUp, raises RestartBattle and refreshes the input
        /// screen's input.
        /// </summary>
        private void DoRestartLevel()
        {
            _fadeEffect.OnFadeComplete -= DoRestartLevel;
            _fadeEffect.FadeOut(0.5f, 0f);

            CleanUp();
            RestartBattle();
            _playerInputScreen.InputScreen.UpdateInput();
        }

        /// <summary>
        /// Shows the main menu and records OldMenuTutorialDone, which sends later ShowMainMenu
        /// calls down the normal menu path.
        /// </summary>
        public void SetFirstBattleTutorialDone()
        {

            OnFirstBattleTutorialDone();
            _gui.Show<MainMenuScreen>(GuiScreenType.SemiModalNotCloseable);

            _commandProcessor.ExecuteCommand(new S.CommandTutorInfoPassed {Flag = S.TutorialFlags.OldMenuTutorialDone}, null);
        }

        /// <summary>
        /// Acts only when the application resumes (pauseStatus false). A non-PvP fight that is in
        /// progress and not already paused is paused behind a non-closeable pause screen.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus) return;
            if (IsInFight && !_gamePause.IsPaused && !IsInPVPFight)
            {
                _gamePause.TogglePause();
                _gui.Show<GamePauseScreen>(GuiScreenType.ModalNotCloseable);
            }
        }
    }
}
