/*
 * Drives the PvP tournament screen. It binds a PvpContext view model to the UI and fills it with
 * the current tournament's reward steps and the player's PvP quests, taken from shared-logic
 * state. It also keeps the rating, remaining time and quest timers current. Work that needs server
 * time waits until SharedTime reports sync, which sets _initialized and triggers the first
 * tournament update and both rebuilds. Quest-list, tournament and rating events from shared logic
 * feed the rebuild methods, and a quest rebuild is deferred while the object is inactive. Showing
 * the screen starts two once-per-second coroutines, and hiding it stops them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PestelLib.ClientConfig;
using PestelLib.Localization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UiData;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fencing
{
    public class PvpScreen : MonoBehaviour, IScreen, global::UI.Sources.IReturnable
    {
        /// <summary>
        /// Created in Awake and handed to UIRootContext, so bindings see this instance; every
        /// method here writes display state through it.
        /// </summary>
        public PvpContext ViewModel { get; private set; }
        [Dependency]
        private FencingNotificationManager _fencingNotificationManager;

        [Dependency] private Gui _gui;

        [Dependency]
        private Definitions _definitions;

        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;

        [Dependency]
        private RequestQueue _requestQueue;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        private SharedTime _sharedTime;

        [Dependency]
        private Initializer _initializer;

        [Dependency]
        private FacebookIntegration.FacebookLogin _facebookLogin;

        [Dependency]
        private Config _config;

        [Dependency]
        private NetworkState _networkState;
        
		[Dependency]
        private TutorialInfoDispatcher _tutorialInfoDispatcher;

        [Dependency]
        private LocalizationData _localizationData;

        private PestelLib.SharedLogic.Entities.TimerContainer TimerContainer;

        /// <summary>
        /// Domain-side quest models, rebuilt alongside ViewModel.Quests in RebuildQuests so both
        /// lists hold matching entries in the same order; QuestTimerPerSecond ticks these.
        /// </summary>
        List<QuestModel> _quest = new List<QuestModel>();

        /// <summary>
        /// Handles kept so the Hide event can stop the coroutines started on Show; they stay null
        /// until the screen is first shown.
        /// </summary>
        private Coroutine _tournamentTimerCoroutine;
        private Coroutine _questTimerCoroutine;

        private void Awake()
        {
            // Dependencies must be injected before the subscriptions below touch _sharedLogicCore.
            ContainerHolder.Container.BuildUp(this);

            ViewModel = new PvpContext(this);
            GetComponent<UiData.UIRootContext>().SetContext(ViewModel);
            // These three subscriptions are undone in OnDestroy; without that, the module events
            // would keep calling into a destroyed screen.
            _sharedLogicCore.Context.QuestModule.OnListChanged += OnQuestModuleListChanged;
            _sharedLogicCore.Context.PvpModule.OnChangeTournament += RebuildTournament;
            _sharedLogicCore.Context.PvpModule.OnChangeRating += UpdateRating;
        }

        private void UpdateRating()
        {
            // Copies the module rating as is; unlike TryUpdateTournament, no value is remapped
            // here.
            ViewModel.Rating = _sharedLogicCore.Context.PvpModule.CurrentTournamentPRating;
        }

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            // If time is already synced, initialisation runs right away; otherwise it waits for
            // the event.
            if (_sharedTime.ServerTimeSynced)
            {
                ServerTimeRecieved();
            }
            else
            {
                _sharedTime.EventServerTimeRecieved += ServerTimeRecieved;
            }
        }
        
        /// <summary>
        /// Stays false until server time is known; OnEnable and TournamentTimer do nothing before
        /// then.
        /// </summary>
        bool _initialized = false;

        private void ServerTimeRecieved()
        {
            // Unsubscribing first makes this a one-shot even when it came from the event; removing
            // a handler that was never added is a no-op, so the direct call from Start is fine.
            _sharedTime.EventServerTimeRecieved -= ServerTimeRecieved;
            _initialized = true;
            // The update command runs before the rebuilds, which read CurrentTournamentId from the
            // module.
            _commandProcessor.ExecuteCommand(new S.CommanPvpUpdateTournament());
            RebuildQuests();
            RebuildTournament();
        }
        
		/// <summary>
		/// Set when the quest list changes while the object is inactive, so the rebuild happens on
		/// the next OnEnable instead.
		/// </summary>
		bool _questInfoOutdated = false;
        void OnEnable()
        {
            if (!_initialized)
            {
                return;
            }

            if (_questInfoOutdated)
            {
                RebuildQuests();
            }
        }
        
        void TryUpdateTournament()
        {
            // The update command is sent only when the module says the tournament is due; the
            // rating and step flags below are refreshed either way.
            if (_sharedLogicCore.Context.PvpModule.IsTimeToUpdateTournament(_sharedTime.GetNowDateTime()))
            {
                _commandProcessor.ExecuteCommand(new S.CommanPvpUpdateTournament());
            }

            ViewModel.Rating = _sharedLogicCore.Context.PvpModule.CurrentTournamentPRating;
            // A module rating of exactly 1999 is displayed as 2000; only this path remaps it, and
            // UpdateStepRatings compares Passed against the displayed value.
            if (ViewModel.Rating == 1999)
            {
                ViewModel.Rating = 2000;
            }
            UpdateStepRatings();
            
            _fencingNotificationManager.ShowNotifications();
            ViewModel.IsDebugUI = _config.IsDebugUI;
        }

        void RebuildTournament()
        {
            // First throws InvalidOperationException if no tournament definition matches the
            // current id; the same lookup is repeated below.
            var def = _definitions.Tournaments.First(x => x.Id == _sharedLogicCore.Context.PvpModule.CurrentTournamentId);
            ViewModel.TournamentName = def.Name;

            // Steps are rebuilt from scratch, so a tournament change replaces every step rather
            // than merging.
            ViewModel.Steps.Clear();

            var tournamentId = _sharedLogicCore.Context.PvpModule.CurrentTournamentId;
            var currentTournamentDef = _definitions.Tournaments.First(x => x.Id == tournamentId);
            var steps = _definitions.TournamentSteps.Where(x => x.TournamentId == currentTournamentDef.Id).ToList();
            for (int i = 0; i < steps.Count; i++)
            {
                var def1 = steps[i];
                // Only the first tag of each step drives its reward display; First throws if a
                // step has no tags.
                var tagDef = def1.GetTags(_sharedLogicCore).First();
                int value = 0;
                switch (tagDef.Type)
                {
                    case CardTagType.Card:
                        // Integer average of the three drop factors, e.g. 3, 5 and 10 give 18 / 3
                        // = 6.
                        value = (tagDef.CommonDropFactor + tagDef.RareDropFactor + tagDef.LegendaryDropFactor) / 3;
                        break;
                    case CardTagType.RealMoney:
                    case CardTagType.GameMoney:
                        // Integer midpoint of the money range, e.g. 10 to 25 gives 35 / 2 = 17.
                        value = (tagDef.MaxMoneyDrop + tagDef.MinMoneyDrop) / 2;
                        break;
                    // Any leaves Value at 0 and all three type flags false.
                    case CardTagType.Any:
                        break;
                    default:
                        // A tag type not listed stops the whole rebuild with an exception, leaving
                        // Steps partly filled.
                        throw new System.ArgumentOutOfRangeException();
                }

                // MaxRating is stored one above the definition's value so it acts as an exclusive
                // bound: a step defined as 1000..1999 covers ratings r with 1000 <= r < 2000.
                // Progress names follow list position, so the first step gets "Progress_bar_pt1",
                // and only steps after the first show a left divider.
                var step = new PvpStepContext(ViewModel)
                {
                    MinRating = def1.MinRating,
                    MaxRating = def1.MaxRating + 1,
                    Icon = def1.Icon,
                    Value = value,
                    Ingame = tagDef.Type == CardTagType.GameMoney,
                    Real = tagDef.Type == CardTagType.RealMoney,
                    Item = tagDef.Type == CardTagType.Card,
                    Name = def1.Name,
                    Index = def1.Step,
                    Progress = $"Progress_bar_pt{(i+1)}",
                    ShowLeftDivider = i > 0,
                };
                ViewModel.Steps.Add(step);
            }

            UpdateStepRatings();
        }

        void UpdateStepRatings()
        {
            // Selection uses the raw module rating while Passed uses ViewModel.Rating, so the two
            // can differ when the displayed rating has been remapped.
            var currentTournamentRating = _sharedLogicCore.Context.PvpModule.CurrentTournamentPRating;
			
			for (var i = 0; i < ViewModel.Steps.Count; i++)
            {
                var stepContext = ViewModel.Steps.GetItem(i);
                // A step counts as passed once the rating reaches its exclusive upper bound; with
                // MaxRating 2000, a rating of 2000 passes and 1999 does not.
                stepContext.Passed = ViewModel.Rating >= stepContext.MaxRating;
                if (stepContext.MinRating <= currentTournamentRating && currentTournamentRating < stepContext.MaxRating)
                {
                    // SetSelected clears every other step first, so if ranges overlap, the last
                    // matching step ends up selected.
                    stepContext.SetSelected();
                }
			}
        }

        /// <summary>
        /// Requests the opponent's profile by PlayerId through the request queue, which is given
        /// the caller's callback for the result.
        /// </summary>
        void Load(S.PvpOpponent opponent, Action<S.Response, S.DataCollection> callback)
        {
            var request = new S.Request
            {
                GetProfileByFacebookIdRequest = new S.GetProfileByFacebookIdRequest {PlayerId = opponent.PlayerId},
            };
            _requestQueue.SendRequest(request, callback);
        }

        [BindableMethod]
        public void Fight()
        {
            // In offline mode a message box is shown and the opponents screen is not opened.
            if (_networkState.OfflineMode)
            {
                MessageBoxScreen.Show("pvp_connection_error_caption", "pvp_connection_error_description", "unlock_yes");
                return;
            }
            _gui.Show<PvpOpponentsScreen>();
        }

        [BindableMethod]
        public void RerollContracts()
        {
            _commandProcessor.ExecuteCommand(new S.CommandRerollQuests());
            RebuildQuests();
        }

        private void OnDestroy()
        {
            _sharedLogicCore.Context.QuestModule.OnListChanged -= OnQuestModuleListChanged;
            _sharedLogicCore.Context.PvpModule.OnChangeTournament -= RebuildTournament;
            _sharedLogicCore.Context.PvpModule.OnChangeRating -= UpdateRating;
        }

        void OnQuestModuleListChanged()
        {
            // An inactive screen only marks the quest list stale; OnEnable rebuilds it later.
            if (gameObject.activeInHierarchy)
            {
                RebuildQuests();
            }
            else
            {
                _questInfoOutdated = true;
            }
        }

        void RebuildQuests()
        {
            _questInfoOutdated = false;

            ViewModel.Quests.Clear();
            _quest.Clear();
            var states = _sharedLogicCore.Context.Queries.PvpQuestStates;
            foreach (var state in states)
            {
                // A state whose id is missing from QuestsById gives a null definition, which is
                // still passed to QuestModel.
                _definitions.QuestsById.TryGetValue(state.Id, out var def);
                var model = new QuestModel(state, def);
                _quest.Add(model);
                ViewModel.Quests.Add(model.ViewModel);
            }
        }

        /// <summary>
        /// Calls Update on each quest model once a second for as long as the coroutine started on
        /// Show is running.
        /// </summary>
        public IEnumerator QuestTimerPerSecond()
        {
            while (true)
            {
                foreach (QuestModel a in _quest)
                {
                    a.Update();
                }

                yield return new WaitForSeconds(1);
            }
        }

        public IEnumerator TournamentTimer()
        {
            // If the screen is shown before server time is synced, the timer ends at once and
            // stays stopped until the next Show.
            if (!_initialized)
            {
                yield break;
            }

            while (true)
            {
                var ts = _sharedLogicCore.Context.PvpModule.TimeToNextTournament(_sharedTime.GetNowDateTime());
                // Once the countdown reaches zero, TryUpdateTournament runs every second until the
                // module reports a positive time again.
                if (ts.TotalSeconds <= 0)
                {
                    TryUpdateTournament();
                }

                // The text uses ts from before any update in this tick, so a new tournament's
                // countdown appears one second later.
                ViewModel.RemainTime = ts.ToDaysPrettyString(_localizationData.GetTimerContainer());
                yield return new WaitForSeconds(1);
            }
        }

        [BindableMethod]
        public void GoBack()
        {
            _gui.GoBack();
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.Show:
                    // When returning here, the round flag on the opponents screen is cleared, if
                    // that screen exists.
                    var opponentsScreen = _gui.Get<PvpOpponentsScreen>();
                    if (opponentsScreen != null)
                    {
                        opponentsScreen.ViewModel.IsRoundStarted = false;
                    }
                    
                    if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(S.TutorialFlags.GoldTutorial))
                    {
                        _tutorialInfoDispatcher.DetectScreenAndShowInfo(true);
                    }
                    
                    // Marks the screen as seen once; the command is sent only while it is not yet
                    // spotted.
                    if (!_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted("PvpScreen"))
                    {
                        _commandProcessor.ExecuteCommand(new S.CommandSetItemSpotted{ItemId = "PvpScreen"});
                    }
                    
                    // Records the current tournament id as last visited on every show.
                    _commandProcessor.ExecuteCommand(new S.CommandSetLastVisitedTournamentId{TournamentId = _sharedLogicCore.Context.PvpModule.CurrentTournamentId});
                    UpdateRating();
                    // Each Show starts fresh coroutines and stores their handles for Hide.
                    _tournamentTimerCoroutine = StartCoroutine(TournamentTimer());
                    _questTimerCoroutine = StartCoroutine(QuestTimerPerSecond());
                    _fencingNotificationManager.ShowNotifications();
                    break;
                case ScreenEvent.Hide:
                    // The null checks cover a Hide that arrives before any Show.
                    if (_tournamentTimerCoroutine != null)
                    {
                        StopCoroutine(_tournamentTimerCoroutine);
                    }
                    if (_questTimerCoroutine != null)
                    {
                        StopCoroutine(_questTimerCoroutine);
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the screen only once server time is synced; otherwise a message box is shown and
        /// the screen stays closed, so TournamentTimer cannot end early on this path.
        /// </summary>
        public static void Show()
        {
            var sharedTime = ContainerHolder.Container.Resolve<SharedTime>();
            if (sharedTime.ServerTimeSynced)
            {
                ContainerHolder.Container.Resolve<Gui>().Show<PvpScreen>();    
            }
            else
            {
                MessageBoxScreen.Show("sync_time_with_server_caption", "sync_time_with_server_description",
                    "unlock_yes");
            }
            
        }

    }
}
