/*
 * Drives the campaign map screen. Tier view models are built from the level tier definitions, and
 * event view models from a snapshot of every level state in the campaign module. The player moves
 * between tiers with the piano slider and the Next/Prev arrows, picks events that scroll into
 * focus, and a side panel slides in and out through one shared DOTween sequence. Awake runs
 * UpdateData for a full rebuild. Each show then reselects a tier and queues PostMessageinit, which
 * refreshes states in place through WarmUpdate and queues the unlock, notification and tutorial
 * actions. Most methods share _selectedMMXTier and its _scrollRectPercents, so the percents must
 * be recomputed whenever the selected tier changes and before any index-based scroll.
 */
namespace Fencing
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using DG.Tweening;
    using Fencing.ActionService;
    using PestelLib.Localization;
    using PestelLib.ServerClientUtils;
    using PestelLib.SharedLogic;
    using PestelLib.SharedLogic.Defs;
    using PestelLib.SharedLogicBase;
    using PestelLib.SharedLogicClient;
    using PestelLib.UI;
    using S;
    using UnityDI;
    using UnityEngine;
    #pragma warning disable 0067
    #pragma warning disable 0414

    public class CampaignMMXScreen : MonoBehaviour, IScreen, global::UI.Sources.IReturnable
    {
        /// <summary>
        /// Anchored x of the side panel when it is out of view. HideSidePanel moves it here, and
        /// the first leg of the show animation does too.
        /// </summary>
        private const int RightPosition = 550;

        /// <summary>
        /// Cleared on each show. While it is true, GoBack does not call _gui.GoBack.
        /// </summary>
        public bool IsLoading { get; set; }

        /// <summary>
        /// AI opponent whose BrainMode the SetAI* bindings change. The mode is mirrored into the
        /// view model as an int.
        /// </summary>
        [Dependency("Opponent")]
        private AISportsman _opponent;

        [Dependency]
        private SharedTime _sharedTime;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private CityGrid _cityGrid;

        [Dependency]
        private SharedLogicCore _sharedLogic;

        [Dependency]
        private DefinitionsComponent _defs;

        [Dependency]
        private SportsmenRoom _sportsmenRoom;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        private LocalizationData _localization;

        [Dependency]
        private GameBBMediator _gameBbMediator;

        [Dependency]
        private LocalizationData _localizationData;

        [Dependency]
        private FencingNotificationManager _fencingNotificationManager;

        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency]
        private IFencingStats _fencingStats;

        [Dependency]
        private CampaignMessagesManager _campaignMessagesManager;

        [Dependency]
        private ActionQueueService _actionQueueService;

        [Dependency]
        private SafeAreaManager _safeAreaManager;

        [Dependency]
        private GameSessionData _sessionData;

        /// <summary>
        /// Scroll tween length in seconds when an event is tapped through OnItemSelected.
        /// </summary>
        [SerializeField] private float _scrollAnimationDuration = 0.5f;
        /// <summary>
        /// Seconds per event for the cup scroll. OnCupClick multiplies it by the event count and by
        /// the scroll distance still left.
        /// </summary>
        [SerializeField] private float _scrollAnimationOnCupPreEventDuration = 0.15f;
        [SerializeField] private RectTransform _sidePanel;
        [SerializeField] private CanvasGroup _canvasGroup;
        /// <summary>
        /// Tier slider. It reports the chosen tier index through OnBecameInactive and is disabled
        /// while an event loads.
        /// </summary>
        [SerializeField] private PianoControl _pianoControl;

        /// <summary>
        /// Bound to the UI root in Awake. It holds the tier collection, the selected tier index and
        /// the side panel's selected event.
        /// </summary>
        private CampaignMMXContext _viewModel;

        /// <summary>
        /// Snapshot of every campaign level state, replaced by UpdateLevelStates. Boss, blocker and
        /// Next lookups and the event models all read it.
        /// </summary>
        private List<CampaignLevelState> _levelStates = new List<CampaignLevelState>();
        /// <summary>
        /// Maps each non-hidden tier to its view model. LoadTiers fills it, so looking up a hidden
        /// or unloaded tier throws.
        /// </summary>
        private Dictionary<CampaignTier, CampaignMMXTier> _tiers = new Dictionary<CampaignTier, CampaignMMXTier>();
        /// <summary>
        /// Every event model created by LoadEvents or UpdateEvents. ResetAnimations and
        /// PostMessageinit walk it.
        /// </summary>
        private List<CampaignMMXEventModel> _events = new List<CampaignMMXEventModel>();
        /// <summary>
        /// Index of the previously selected tier. UpdateTiersVisibility overwrites it with the
        /// current index, so after each SelectTier it equals SelectedTierIndex.
        /// </summary>
        private int _lastSelectedTierIndex = 0;
        private CampaignMMXTier _selectedMMXTier;
        /// <summary>
        /// Normalized horizontal scroll position for each on-screen event of the selected tier,
        /// indexed like EventsOnScreen.
        /// </summary>
        private List<float> _scrollRectPercents = new List<float>();
        /// <summary>
        /// Running scroll tween, if any. It is killed before a new scroll or a tier change so two
        /// tweens never drive HorizontalScrollFocus at once.
        /// </summary>
        private Tween _eventScrollTween;
        /// <summary>
        /// Index in EventsOnScreen of the last event picked through SelectEventItem. NextEvent
        /// steps from it.
        /// </summary>
        private int _selectedEventIndex;

        public event Action<ScreenEvent> EventScreenStateChanged;

        private void Awake()
        {
            // Injects the [Dependency] fields. It must come first because everything below uses
            // them.
            ContainerHolder.Container.BuildUp(this);

            _viewModel = new CampaignMMXContext(this);
            // The key is set the first time it is missing, so the first-enter animation flag
            // starts true only once per install. SaveFirstEnterEventsAnimState later stores 0 and
            // clears the flag.
            if (!PlayerPrefs.HasKey("FirstEnterEventsAnim"))
            {
                PlayerPrefs.SetInt("FirstEnterEventsAnim", 1);
                _viewModel.FirstEnterEventsAnim = true;
            }
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
            _pianoControl.Init(_viewModel);
            _localization.OnChangeLocale += OnChangeLocale;

            // Builds the tiers and events before Start selects a tier.
            UpdateData();
        }

        /// <summary>
        /// Tier names come through localization, so every tier name is recomputed when the locale
        /// changes.
        /// </summary>
        private void OnChangeLocale()
        {
            foreach (var tier in _tiers.Values)
            {
                tier.Name = GetTierName(tier.Def);
            }
        }

        public List<CampaignMMXEventModel> GetEvents => _events;

        /// <summary>
        /// Called when an event starts loading. It turns the first-enter animation off in the view
        /// model and persists that.
        /// </summary>
        private void SaveFirstEnterEventsAnimState()
        {
            _viewModel.FirstEnterEventsAnim = false;
            PlayerPrefs.SetInt("FirstEnterEventsAnim", 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Waits for the end of the first frame after Awake's rebuild. Then it listens for slider
        /// changes and selects the highest unlocked tier.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            _pianoControl.OnBecameInactive += OnChangedSliderPosition;

            UpdateTiersVisibility();
            SelectLastUnlockedTier();
        }

        /// <summary>
        /// Spreads the selected tier's on-screen events evenly over 0 to 1. For example, 5 events
        /// give 0, 0.25, 0.5, 0.75 and 1. SelectTier and OnScreenShownInternal rerun it because
        /// ScrollToEventItem and NewLevelUnlockedAction index into the result.
        /// </summary>
        private void CalculateScrollRectPercents()
        {
            _scrollRectPercents.Clear();
            var eventsCount = _selectedMMXTier.EventsOnScreen.Count;

            for (var i = 0; i < eventsCount; i++)
            {
                _scrollRectPercents.Add(i / (eventsCount - 1f));
            }
        }

        /// <summary>
        /// Slider callback. Releasing on the already selected tier does nothing. Otherwise it marks
        /// the view model as animating, remembers the old index and switches tiers.
        /// </summary>
        private void OnChangedSliderPosition(int lastSelectedElement)
        {
            if (_viewModel.SelectedTierIndex == lastSelectedElement)
            {
                return;
            }
            _viewModel.IsInAnim = true;
            _lastSelectedTierIndex = _viewModel.SelectedTierIndex;
            SelectTier(lastSelectedElement);
        }

        /// <summary>
        /// Index of the first on-screen event that is neither locked nor passed, or the last index
        /// when every event is done. For example, [passed, passed, open, locked] gives 2, and
        /// [passed, passed] gives 1.
        /// </summary>
        public int LastUnlockItemIndex
        {
            get
            {
                var item = _selectedMMXTier.EventsOnScreen.Items.FirstOrDefault(
                    item => !item.Locked && !item.Passed);

                return item != null ? _selectedMMXTier.EventsOnScreen.IndexOf(item) : _selectedMMXTier.EventsOnScreen.Count - 1;
            }
        }


        /// <summary>
        /// Same as LastUnlockItemIndex, except that it steps back one, clamped at 0, while the
        /// campaign reports a newly unlocked event. With 3 it returns 2. PostMessageinit hands both
        /// indices to NewLevelUnlockedAction.
        /// </summary>
        public int DefaultSelectItemIndex
        {
            get
            {
                var selectedIndet = LastUnlockItemIndex;
                if (_sharedLogicCore.Context.CampaignModule.IsNewEventUnlocked)
                {
                    selectedIndet = Math.Max(0, selectedIndet - 1);
                }

                return selectedIndet;
            }
        }

        /// <summary>
        /// Switches the displayed tier. First it tears down the old tier's selection and stores its
        /// scroll position. Then it marks the new tier, updates visibility, hides the panel and
        /// stops any scroll tween. It recomputes the scroll percents and finally scrolls.
        /// </summary>
        private void SelectTier(int idx)
        {
            if (_selectedMMXTier != null)
            {
                _selectedMMXTier.Events.SelectedItem = null;
                _viewModel.SelectedEvent = null;
                _viewModel.HasSelectedEvent = false;
                _cityGrid.RotateCityCW();

                _selectedMMXTier.IsBeenSelected = true;
                // IsBeenSelected and LastScrollPosition are written only when a tier is left. This
                // lets a passed tier reopen where it was left.
                _selectedMMXTier.LastScrollPosition = _selectedMMXTier.HorizontalScrollFocus;

                _selectedMMXTier.IsSelected = false;
            }

            _viewModel.SelectedTierIndex = idx;
            _viewModel.Tiers.SelectItem(idx);
            _selectedMMXTier = _viewModel.Tiers.GetItem(idx);
            _selectedMMXTier.IsSelected = true;

            UpdateTiersVisibility();

            HideSidePanel(true);

            // The tween's setter writes to whatever _selectedMMXTier is at that moment. Without
            // the kill, the old scroll would keep driving the newly selected tier.
            _eventScrollTween?.Kill();
            _pianoControl.UpdateSelection();

            CalculateScrollRectPercents();

            // A passed tier reopens at its saved position, or at 0 on its first visit. An
            // unfinished tier scrolls instantly to its first open event.
            if (_selectedMMXTier.Passed)
            {
                ScrollTo(_selectedMMXTier.IsBeenSelected ? _selectedMMXTier.LastScrollPosition : 0);
            }
            else
            {
                ScrollToEventItem(LastUnlockItemIndex);
            }
        }

        /// <summary>
        /// _lastSelectedTierIndex is first set to SelectedTierIndex, so both tests match the same
        /// index and only the selected tier stays visible. The Selected flag of every event in
        /// every tier is cleared as well.
        /// </summary>
        private void UpdateTiersVisibility()
        {
            var index = 0;
            _lastSelectedTierIndex = _viewModel.SelectedTierIndex;
            foreach (var tier in _viewModel.Tiers.Items)
            {
                tier.IsVisible = index == _lastSelectedTierIndex || index == _viewModel.SelectedTierIndex;
                index++;
                foreach (var eventContext in tier.Events.Items)
                {
                    eventContext.Selected = false;
                }
            }
        }

        /// <summary>
        /// Refreshes the first tier's name and background from the City1 definition, which can
        /// change with the player's country. First throws if no City1 definition exists.
        /// </summary>
        private void UpdateFirstTier()
        {
            if (_viewModel.Tiers.Count == 0)
            {
                return;
            }

            var def = _defs.Defs.LevelTiers.First(x => x.Tier == CampaignTier.City1);
            _viewModel.Tiers.GetItem(0).Name = GetTierName(def);
            _viewModel.Tiers.GetItem(0).Background = GetCampaignBackgroundId(def);
        }

        /// <summary>
        /// Shows another definition's name on the selected tier. ResetCityName restores the name
        /// from the tier's own Def. Both do nothing before any tier is selected.
        /// </summary>
        public void OverrideCityName(CampaignTierDef overridenDef)
        {
            if (_selectedMMXTier == null)
            {
                return;
            }

            _selectedMMXTier.Name = GetTierName(overridenDef);
        }

        public void ResetCityName()
        {
            if (_selectedMMXTier == null)
            {
                return;
            }

            _selectedMMXTier.Name = GetTierName(_selectedMMXTier.Def);
        }

        /// <summary>
        /// Sends the clear-old-level command and drops the IsNew mark from every event in every
        /// tier.
        /// </summary>
        private void CleanPassedLevelState()
        {
            _commandProcessor.ExecuteCommand(new CommandClearOldLevelId());

            for (var index = 0; index < _viewModel.Tiers.Count; index++)
            {
                var tier = _viewModel.Tiers.GetItem(index);

                for (var i = 0; i < tier.Events.Count; i++)
                {
                    var viewModel = tier.Events.GetItem(i);
                    viewModel.IsNew = false;
                }
            }
        }

        private void OnDestroy()
        {
            _eventScrollTween?.Kill();
            _localization.OnChangeLocale -= OnChangeLocale;
            // The serialized piano control can already be destroyed at teardown. The null check
            // guards the unsubscribe.
            if (_pianoControl != null)
            {
                _pianoControl.OnBecameInactive -= OnChangedSliderPosition;
            }
        }

        /// <summary>
        /// Makes the first ladder item the tier's active step and selected ladder item, then
        /// refreshes that step model's lock state. It expects the ladder to hold at least one item.
        /// </summary>
        private void SelectLadderLevels(CampaignMMXTier tier)
        {
            if (tier.ActiveLadderStep == null || tier.ActiveLadderStep != tier.Ladder.GetItem(0))
            {
                tier.ActiveLadderStep = tier.Ladder.GetItem(0);
            }

            tier.Ladder.SelectItem(0);
            ((CampaignMMXEventModel) tier.ActiveLadderStep.Model).UpdateLockState();
        }

        /// <summary>
        /// Works out each tier's boss and pass flags from the level snapshot. First throws if a
        /// tier has no Ladder-section level. For example, 10 of 10 events passed while the boss
        /// state is Current gives IsOpenedBoss true, Passed false and LadderOpened equal to the
        /// active step's Opened.
        /// </summary>
        public void UpdateTiersState()
        {
            foreach (var tier in _viewModel.Tiers.Items)
            {
                var bossLevel = _levelStates.First(
                    x => x.Def.Tier == tier.Def.Tier && x.Def.CampaignSection == CampaignSection.Ladder);
                tier.IsOpenedBoss = bossLevel.EventState == EventState.Current;
                tier.Passed = tier.PassedEvents == tier.AllEventsNumber && !tier.IsOpenedBoss;
                tier.LadderOpened = !tier.Passed && tier.ActiveLadderStep.Opened;
            }
        }

        /// <summary>
        /// Full rebuild. The level snapshot is refreshed before the models read it. The selection
        /// is dropped because the old tier objects leave the collection. Every tier's ladder is
        /// then pointed at its first step.
        /// </summary>
        public void UpdateData()
        {
            UpdateLevelStates();

            _viewModel.Tiers.Clear();
            _selectedMMXTier = null;
            LoadTiers();

            LoadEvents();

            for (var i = 0; i < _viewModel.Tiers.Count; i++)
            {
                SelectLadderLevels(_viewModel.Tiers.GetItem(i));
            }
        }

        private void UpdateLevelStates()
        {
            _levelStates = new List<CampaignLevelState>();
            // The predicate accepts every state, so the snapshot covers all levels.
            _sharedLogic.Context.CampaignModule.ExecuteForEachLevelState(state => true, state =>
            {
                _levelStates.Add(new CampaignLevelState(state));
            }, true);
        }

        /// <summary>
        /// In-place refresh after returning from play, skipped for the tower mode. The order
        /// matters. The states are refreshed before the events are re-bound. The tier's passed
        /// count is recounted before UpdateTiersState derives Passed, and Passed is set before the
        /// arrows read it.
        /// </summary>
        public void WarmUpdate(GameMode gameMode)
        {
            if (gameMode == GameMode.MkTower)
            {
                return;
            }
            UpdateLevelStates();
            var updatedTier = GetCurrentTierViewModel();
            UpdateEventsState(updatedTier);
            UpdateCurrentTier();
            UpdateTiersState();
            UpdateArrowsTiersVisibility(_lastSelectedTierIndex);
        }

        /// <summary>
        /// One usedEvents list is shared by both calls, so each call re-binds its tier's view
        /// models once. The second call runs only when the given tier is not the current one.
        /// </summary>
        private void UpdateEventsState(CampaignMMXTier tier)
        {
            var usedEvents = new List<CampaignMMXEventContext>();

            UpdateEvents(tier.Id, usedEvents);

            var currentTierViewModel = GetCurrentTierViewModel();
            if (tier.Id != currentTierViewModel.Id)
            {
                UpdateEvents(currentTierViewModel.Id, usedEvents);
            }
        }

        /// <summary>
        /// Marks one on-screen event as the only selected one and records its index. It can also
        /// slide the side panel in for it and scroll it into focus. The index must be valid for
        /// both EventsOnScreen and _scrollRectPercents. An animatedTime of 0 scrolls instantly.
        /// </summary>
        public void SelectEventItem(int eventItemInd, bool showSidePanel = true, bool centerEvent = true, float animatedTime = 0)
        {
            if (_selectedMMXTier == null)
            {
                return;
            }
            _selectedMMXTier.EventsOnScreen.SelectedItem = _selectedMMXTier.EventsOnScreen.GetItem(eventItemInd);
            for (var i = 0; i < _selectedMMXTier.EventsOnScreen.Count; i++)
            {
                var eventContext = _selectedMMXTier.EventsOnScreen.GetItem(i);
                if (eventContext.Selected)
                {
                    eventContext.Selected = false;
                }
            }
            _selectedMMXTier.EventsOnScreen.GetItem(eventItemInd).Selected = true;
            _selectedMMXTier.EventsOnScreen.SelectItem(eventItemInd);
            _selectedEventIndex = eventItemInd;
            if (showSidePanel)
            {
                ShowSidePlaneForEventItem(eventItemInd);

                _viewModel.HasSelectedEvent = true;
            }

            if (centerEvent)
            {
                ScrollToEventItem(eventItemInd, animatedTime);
            }
        }

        /// <summary>
        /// Recounts PassedEvents for the current tier from its on-screen items. Completed ladder
        /// items are not counted. LadderOpened here uses Passed as it stood before UpdateTiersState
        /// recomputes it.
        /// </summary>
        private void UpdateCurrentTier()
        {
            var selectedMmxTier = GetCurrentTierViewModel();
            selectedMmxTier.LadderOpened = !selectedMmxTier.Passed && selectedMmxTier.ActiveLadderStep.Opened;

            var events = selectedMmxTier.EventsOnScreen;
            selectedMmxTier.PassedEvents = 0;
            for (var i = 0; i < events.Count; i++)
            {
                var eventContext = events.GetItem(i);
                if (eventContext.EventState == EventState.Completed && !eventContext.IsLadder)
                {
                    selectedMmxTier.PassedEvents++;
                }
            }
        }

        /// <summary>
        /// Returns the tier the campaign module reports as current, which can differ from the tier
        /// on screen. It throws if that tier is hidden.
        /// </summary>
        public CampaignMMXTier GetCurrentTierViewModel()
        {
            var campaignModule = _sharedLogic.Context.CampaignModule;
            var currentTierDef = campaignModule.GetCurrentTierDef();
            return _tiers[currentTierDef.Tier];
        }

        /// <summary>
        /// Creates one view model per non-hidden tier definition. A tier is locked only when it
        /// names a blocker, that level state exists and the state is not Completed.
        /// </summary>
        private void LoadTiers()
        {
            var campaignModule = _sharedLogic.Context.CampaignModule;

            for (var i = 0; i < _defs.Defs.LevelTiers.Count; i++)
            {
                var def = _defs.Defs.LevelTiers[i];
                if (def.Hidden)
                {
                    continue;
                }

                var blockerLevelState = campaignModule.GetLevelState(def.BlockerId);

                var blocked = !string.IsNullOrEmpty(def.BlockerId) && blockerLevelState != null && blockerLevelState.EventState != EventState.Completed;

                var tier = new CampaignMMXTier
                           {
                               Def = def, Name = GetTierName(def), Icon = def.Icon, Locked = blocked,
                               Background = GetCampaignBackgroundId(def),AllEventsNumber = 0, PassedEvents = 0,
                               RomainNumber = RomanNumberConvertor.ToRoman(i + 1)
                           };
                _tiers[def.Tier] = tier;

                _viewModel.Tiers.Add(tier);
            }
        }

        /// <summary>
        /// Builds models for one tier's level states. Event and Tutorial sections go to Events,
        /// every other section goes to Ladder. Event or Ladder states with a non-zero Level also go
        /// to EventsOnScreen, in snapshot order, and only Event states are counted in
        /// AllEventsNumber and PassedEvents.
        /// </summary>
        private void LoadEvents(CampaignTier tier)
        {
            var currentTier = 0;
            foreach (var state in _levelStates)
            {
                if (state.Def.Tier != tier)
                {
                    continue;
                }

                var model = new CampaignMMXEventModel(state, _levelStates, _tiers.ContainsKey(state.Def.Tier) ? _tiers[state.Def.Tier] : null);
                _events.Add(model);
                model.OnItemSelected += OnItemSelected;
                model.OnEventLoading += OnEventLoading;

                var isEvent = state.Def.CampaignSection == CampaignSection.Event;
                var isTutorial = state.Def.CampaignSection == CampaignSection.Tutorial;
                var isLadder = state.Def.CampaignSection == CampaignSection.Ladder;
                if (isEvent || isTutorial)
                {
                    _tiers[state.Def.Tier].Events.Add(model.ViewModel);

                    if (isTutorial)
                    {
                        // A tutorial whose data carries an OldId raises a tutorial notification.
                        // Running that notification selects the tutorial's item.
                        if (!string.IsNullOrEmpty(state.Data.OldId))
                        {
                            var notification = new TutorialAvailableNotification(_defs, state.Def);
                            notification.Execute(() => OnItemSelected(model.ViewModel));
                        }
                    }
                }
                else if (_tiers.ContainsKey(state.Def.Tier))
                {
                    _tiers[state.Def.Tier].Ladder.Add(model.ViewModel);
                }

                if (isEvent || isLadder)
                {
                    if (state.Def.Level != 0)
                    {
                        currentTier++;
                        _tiers[state.Def.Tier].EventsOnScreen.Add(model.ViewModel);

                        if (isEvent)
                        {
                            _tiers[state.Def.Tier].AllEventsNumber++;
                            if (state.EventState == EventState.Completed)
                            {
                                _tiers[state.Def.Tier].PassedEvents++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-binds a tier's existing view models to the refreshed level states instead of
        /// rebuilding them. It also recomputes the lock, where First throws if the blocker id is
        /// missing from the snapshot. Classification differs from LoadEvents: IsEvent or IsTutorial
        /// goes to Events, Stage 0 goes to Ladder, and anything else is logged and skipped.
        /// EventsOnScreen and the event counts are left as they are.
        /// </summary>
        private void UpdateEvents(CampaignTier tier, List<CampaignMMXEventContext> usedEvents)
        {
            if (_tiers[tier] == null)
            {
                return;
            }

            var mmxTier = _tiers[tier];

            mmxTier.Locked = !string.IsNullOrEmpty(mmxTier.Def.BlockerId) &&
                             _levelStates.First(x => x.Id == mmxTier.Def.BlockerId).EventState != EventState.Completed;

            var currentEventsOnScreenCount = 0;
            foreach (var state in _levelStates)
            {
                if (state.Def.Tier != tier)
                {
                    continue;
                }

                UiData.Collection<CampaignMMXEventContext> events = null;
                if (state.Def.IsEvent || state.Def.IsTutorial)
                {
                    events = mmxTier.Events;
                }
                else if (state.Def.Stage == 0)
                {
                    events = mmxTier.Ladder;
                }
                else
                {
                    Debug.LogError("Unknown event in MMX Screen: " + state.Def.Id);
                    continue;
                }

                // Takes the first item of the target collection not yet claimed in this pass.
                // States are therefore matched to existing items by order, and new items are
                // created only when the collection runs short.
                var eventItem = events.Items.FirstOrDefault(item => !usedEvents.Contains(item));

                CampaignMMXEventModel model;
                if (eventItem != null)
                {
                    model = (CampaignMMXEventModel) eventItem.Model;
                    model.Initialize(state, _levelStates, mmxTier);
                }
                else
                {
                    model = new CampaignMMXEventModel(state, _levelStates, mmxTier);
                    events.Add(model.ViewModel);
                    _events.Add(model);
                    model.OnItemSelected += OnItemSelected;
                    model.OnEventLoading += OnEventLoading;
                }

                usedEvents.Add(model.ViewModel);

                if (state.Def.IsTutorial)
                {
                    if (!string.IsNullOrEmpty(state.Data.OldId))
                    {
                        var notification = new TutorialAvailableNotification(_defs, state.Def);
                        notification.Execute(() => OnItemSelected(model.ViewModel));
                    }
                }

                if (state.Def.IsEvent)
                {
                    currentEventsOnScreenCount++;
                }
            }

            // Items left unclaimed no longer match a state and are removed from the back, so the
            // indices still to be visited stay valid. For example, 4 items against 3 states drops
            // the fourth.
            for (var i = mmxTier.Events.Count - 1; i >= 0; i--)
            {
                if (!usedEvents.Contains(mmxTier.Events.GetItem(i)))
                {
                    mmxTier.Events.Remove(i);
                }
            }

            for (var i = mmxTier.Ladder.Count - 1; i >= 0; i--)
            {
                if (!usedEvents.Contains(mmxTier.Ladder.GetItem(i)))
                {
                    mmxTier.Ladder.Remove(i);
                }
            }

            SelectLadderLevels(mmxTier);
        }

        private void LoadEvents()
        {
            foreach (var tier in _tiers.Keys)
            {
                LoadEvents(tier);
            }
        }

        /// <summary>
        /// Without a player country, returns the localized tier name. Otherwise it localizes the
        /// name of the first city whose country is the one the campaign module picks for this tier,
        /// and First throws if there is none.
        /// </summary>
        private string GetTierName(CampaignTierDef tierDef)
        {
            if (string.IsNullOrEmpty(_sharedLogic.Context.Queries.Country))
            {
                return _localizationData.Get(tierDef.Name);
            }
            var playerCountryDef = _sharedLogic.Context.CampaignModule.GetCurrentCountry(tierDef);

            var cityDef = _defs.Defs.Cities.First(x => x.CountryId == playerCountryDef.Id);

            var result = _localizationData.Get(cityDef.Name);
            return result;
        }

        /// <summary>
        /// Uses the same country rule as GetTierName. The result is the tier's own country id, or
        /// the one chosen for the player.
        /// </summary>
        private string GetCampaignBackgroundId(CampaignTierDef tierDef)
        {
            if (string.IsNullOrEmpty(_sharedLogic.Context.Queries.Country))
            {
                return tierDef.CountryId;
            }
            var playerCountryDef = _sharedLogic.Context.CampaignModule.GetCurrentCountry(tierDef);

            return playerCountryDef.Id;
        }

        /// <summary>
        /// Click handler for event models. Models without a tier are ignored. Otherwise the city
        /// grid rotates and the event is selected with the side panel, scrolling over
        /// _scrollAnimationDuration.
        /// </summary>
        private void OnItemSelected(CampaignMMXEventContext obj)
        {
            var model = (CampaignMMXEventModel) obj.Model;
            if (model.Tier == null)
            {
                return;
            }

            _viewModel.DefaultCityName = string.Empty;

            _cityGrid.RotateCityCW();


            // The index is looked up in the selected tier's EventsOnScreen, so it matches the
            // scroll percents.
            var eventItemInd = _selectedMMXTier.EventsOnScreen.IndexOf(obj);
            SelectEventItem(eventItemInd, showSidePanel: true, centerEvent: true, animatedTime: _scrollAnimationDuration);
        }

        /// <summary>
        /// Blocks all screen input and the slider while an event loads. OnScreenShownInternal turns
        /// both back on.
        /// </summary>
        private void OnEventLoading()
        {
            _canvasGroup.interactable = false;
            _pianoControl.SetEnabled(false);

            SaveFirstEnterEventsAnimState();
        }

        /// <summary>
        /// Clears IsSelected on every tier, then selects the highest-index unlocked tier. It falls
        /// back to tier 0 when all are locked.
        /// </summary>
        private void SelectLastUnlockedTier()
        {
            var lastOpenedTier = -1;
            for (var i = _viewModel.Tiers.Count - 1; i >= 0; i--)
            {
                var tier = _viewModel.Tiers.GetItem(i);
                tier.IsSelected = false;
            }

            for (var i = _viewModel.Tiers.Count - 1; i >= 0; i--)
            {
                var tier = _viewModel.Tiers.GetItem(i);
                if (!tier.Locked)
                {
                    SelectTier(i);
                    return;
                }
            }

            SelectTier(0);
        }

        private void SelectLastOpenedTier()
        {
            // Reselects the tier held in _lastSelectedTierIndex, which is the tier selected before
            // the screen was left.
            SelectTier(_lastSelectedTierIndex);
        }

        /// <summary>
        /// Runs the new-player steps only for the NewPlayer state. The common triggers below run
        /// for every state.
        /// </summary>
        public void TryToStartMetaTutorial(CampaignMMXEventContext context)
        {
            switch (_sharedLogicCore.Context.TutorialModule.ConcentrationTutorialState)
            {
                case ConcentrationTutorialPassedState.NewPlayer:
                    NewPlayerMetaTutorialStart();
                    break;
                case ConcentrationTutorialPassedState.DefaultPlayer:
                    //do nothing
                    break;
            }

            CommonTutorialActions();
        }

        /// <summary>
        /// here we try to start some meta tutorials for new players
        /// </summary>
        public void NewPlayerMetaTutorialStart()
        {
            // Each block below fires while one meta tutorial step is passed and a later one is
            // not. Recording the message event as received stops the block from firing again,
            // except in this first block, whose outer condition does not test the message.
            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.BoughtGriffin) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.NewPlayersTutorialPassed))
            {
                // Queued so it runs in order with the other screen actions. The message is shown
                // once, but the shop tutorial starts each time the action runs.
                _actionQueueService.AddAction(new CustomAction(() =>
                {
                    var playerStatsScreen = _gui.Get<PlayerStatsScreen>();
                    if (!_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("stage_1_city1_15"))
                    {
                        _commandProcessor.ExecuteCommand(new CommandMessageEventReceived()
                        {
                            MessageEventId = "stage_1_city1_15"
                        });

                        MessageBoxScreen.ShowMessageEvent(_sharedLogicCore.Defs.MessageEventsById["stage_1_city1_15"]);
                    }
                    playerStatsScreen.StartMetaTutorialShop();
                }));
            }

            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.StartedGame) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.AppearedOnMap) &&
                !_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("stage_1_city1_8"))
            {
                _commandProcessor.ExecuteCommand(new CommandUnlockLocker()
                {
                    LockerId = "styleslocker",
                });
                _commandProcessor.ExecuteCommand(new CommandMessageEventReceived()
                {
                    MessageEventId = "stage_1_city1_8"
                });

                _fencingNotificationManager.AddNotification(new MessageEventNotification("stage_1_city1_8", NotificationMessageType.Positive, EloRatingGameResult.Win, string.Empty));
            }

            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.ClosedPreOpenSelectLevelEquipmentTutorial) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.FinishPackageSelectTutorial) &&
                !_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_old_players_2_1"))
            {
                _commandProcessor.ExecuteCommand(new CommandMessageEventReceived()
                {
                    MessageEventId = "tutorial_old_players_2_1"
                });
                _fencingNotificationManager.AddNotification(new CoachTutorialPackageQuestion(CoachQestionType.OldPlayersOfferPackage));
            }
        }

        /// <summary>
        /// some common triggers for new and all players
        /// </summary>
        private void CommonTutorialActions()
        {
            // Each trigger records its message event before notifying, so it fires at most once.
            // The club and tournament hints wait until their lockers are open. The tower hint
            // waits until the first ladder group is completed.
            if (!_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_club") && !_sharedLogicCore.Context.LockerModule.IsLocked("TierA_lock3"))
            {
                _commandProcessor.ExecuteCommand(new CommandMessageEventReceived
                {
                    MessageEventId = "tutorial_club"
                });
                _fencingNotificationManager.AddNotification(new CoachClubQuestion(CoachQestionType.ClubQuestionOne));
            }
            if (!_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_tournament") && !_sharedLogicCore.Context.LockerModule.IsLocked("TierA_lock4"))
            {
                _commandProcessor.ExecuteCommand(new CommandMessageEventReceived
                {
                    MessageEventId = "tutorial_tournament"
                });
                _fencingNotificationManager.AddNotification(new CoachPvpQuestion(CoachQestionType.PvpQuestionOne));
            }

            if (_sharedLogicCore.Context.CampaignModule.GetLevelState("ladder1_group").EventState == EventState.Completed &&
                !_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_tower"))
            {
                _commandProcessor.ExecuteCommand(new CommandMessageEventReceived
                {
                    MessageEventId = "tutorial_tower"
                });
                _commandProcessor.ExecuteCommand(new CommandUnlockLocker
                {
                    LockerId = "tower_lock"
                });
                _fencingNotificationManager.AddNotification(new CoachTowerQuestion(CoachQestionType.TowerQuestionOne));
                _fencingNotificationManager.AddNotification(new MkTowerNotificationFirstTimeEntered(TowerMessage.TowerFirstTimeEnteredId));
            }
        }


        /// <summary>
        /// Plays the room's exit trigger and clears the selection. With no screen to return to, it
        /// replaces the stack with the main menu. Otherwise it pops back unless an event is
        /// loading.
        /// </summary>
        [BindableMethod]
        public void GoBack()
        {
            _sportsmenRoom.Animator.SetTrigger("Left");
            ClearSelection();
            if (!_gui.CanGoBack)
            {
                _gui.Show<MainMenuScreen>(GuiScreenType.Eliminate, false, true);
            }
            else
            {
                if (!IsLoading)
                {
                    _gui.GoBack();
                }
            }
        }

        [BindableMethod]
        public void SetAIOff()
        {
            _opponent.BrainMode = AIMode.Off;
            _viewModel.AIState = (int)_opponent.BrainMode;
        }

        [BindableMethod]
        public void SetAINormal()
        {
            _opponent.BrainMode = AIMode.Normal;
            _viewModel.AIState = (int)_opponent.BrainMode;
        }

        [BindableMethod]
        public void SetAIHard()
        {
            _opponent.BrainMode = AIMode.Hard;
            _viewModel.AIState = (int)_opponent.BrainMode;
        }

        [BindableMethod]
        public void ShowWorld()
        {
            _gui.Show<MapScreen>(GuiScreenType.Eliminate, false, true);
        }

        [BindableMethod]
        public void Next()
        {
            // Clamped to the last tier, so on the last tier the same tier is reselected.
            var idTier = Mathf.Min(_viewModel.SelectedTierIndex + 1, _viewModel.Tiers.Count - 1);
            var nextTier = _viewModel.Tiers.GetItem(idTier);

            // All is true when every state of the next tier is still Available, or when that tier
            // has no states. In that case the tier counts as not started and the move is refused.
            var blocked = _levelStates.All(state => state.Def.Tier != nextTier.Def.Tier || state.EventState == EventState.Available);

            if (blocked)
            {
                return;
            }

            ClearSelection();

            _lastSelectedTierIndex = _viewModel.SelectedTierIndex;
            SelectTier(idTier);
            // A fresh usedEvents list re-binds the newly selected tier's items to the current
            // snapshot before the city grid focuses on it.
            UpdateEvents(_selectedMMXTier.Id, new List<CampaignMMXEventContext>());
            UpdateTiersVisibility();

            _cityGrid.FocusOn(_selectedMMXTier.Def);

            UpdateArrows(idTier);

            HideSidePanel(true);
        }

        [BindableMethod]
        public void Prev()
        {

            // _lastSelectedTierIndex tracks the selected index after every SelectTier, so this
            // refuses to move left from the first tier.
            if (_lastSelectedTierIndex == 0)
            {
                return;
            }

            ClearSelection();

            _lastSelectedTierIndex = _viewModel.SelectedTierIndex;
            SelectTier(Mathf.Max(_lastSelectedTierIndex - 1, 0));
            UpdateEvents(_selectedMMXTier.Id, new List<CampaignMMXEventContext>());
            UpdateTiersVisibility();

            _cityGrid.FocusOn(_selectedMMXTier.Def);

            UpdateArrows(_lastSelectedTierIndex);

            HideSidePanel(true);
        }

        [BindableMethod]
        public void OnCupClick()
        {
            // Scrolls to the on-screen index equal to AllEventsNumber. With ladder states
            // following event states in the snapshot, that is the first item after the counted
            // events. The panel opens only if the first ladder item is opened or passed.
            var viewModel = _selectedMMXTier.Ladder.Items.First();
            // The duration scales with the distance left. For example, 10 events at focus 0.4
            // gives 10 × 0.6 × 0.15 = 0.9 s. At focus 1 it is 0, which makes the scroll instant.
            var anim = (_selectedMMXTier.AllEventsNumber) * (1 - _selectedMMXTier.HorizontalScrollFocus) * _scrollAnimationOnCupPreEventDuration;
            SelectEventItem(_selectedMMXTier.AllEventsNumber, showSidePanel: viewModel.Opened || viewModel.Passed,
                            centerEvent: true, animatedTime: anim);
        }

        /// <summary>
        /// Steps to the next on-screen event only when it exists and is opened or passed. Default
        /// arguments show the panel and scroll instantly.
        /// </summary>
        public void NextEvent()
        {
            if (_selectedEventIndex + 1 <= _selectedMMXTier.EventsOnScreen.Count - 1)
            {
                var nextEventViewModel = _selectedMMXTier.EventsOnScreen.GetItem(_selectedEventIndex + 1);
                if (nextEventViewModel.Opened || nextEventViewModel.Passed)
                {
                    ClearSelection();
                    _selectedEventIndex++;

                    SelectEventItem(_selectedEventIndex);
                }
            }
        }

        /// <summary>
        /// The left arrow shows on every tier but the first. The right arrow shows only when this
        /// tier is passed and another tier follows.
        /// </summary>
        private void UpdateArrowsTiersVisibility(int idTier)
        {
            _viewModel.ShowLeftTierArrow = idTier != 0;
            var tier = _viewModel.Tiers.GetItem(idTier);

            _viewModel.ShowRightTierArrow = tier.Passed && idTier < _viewModel.Tiers.Count - 1;
        }

        [BindableMethod]
        public void ClearSelection()
        {
            // Does nothing until a tier with an active ladder step has been selected.
            if (_viewModel == null || _viewModel.Tiers == null || _selectedMMXTier == null || _selectedMMXTier.ActiveLadderStep == null)
            {
                return;
            }

            HideSidePanel(true);
            _viewModel.SelectedEvent = null;
            _viewModel.HasSelectedEvent = false;

            _cityGrid.RotateCityCW();

            // Selection is reset on the Events and Ladder collections of every tier, not only the
            // selected one.
            for (var i = 0; i < _viewModel.Tiers.Count; i++)
            {
                var tier = _viewModel.Tiers.GetItem(i);
                tier.Events.SelectItem(-1);
                for (var j = 0; j < tier.Events.Count; j++)
                {
                    tier.Events.GetItem(j).Selected = false;
                }

                tier.Ladder.SelectItem(-1);
                for (var j = 0; j < tier.Ladder.Count; j++)
                {
                    tier.Ladder.GetItem(j).Selected = false;
                }
            }
        }

        /// <summary>
        /// Kills the running panel sequence before starting a new one, so show and hide never tween
        /// anchoredPosition together.
        /// </summary>
        private void ResetSidePanelSequence()
        {
            sequence?.Kill();
            sequence = DOTween.Sequence();
        }

        private void ShowSidePlaneForEventItem(int eventItemInd)
        {
            PlaySidePanelAnimation(eventItemInd);
        }

        /// <summary>
        /// Slides the panel out to RightPosition, swaps the displayed event while it is out of
        /// view, then slides it back in. Each leg takes 0.5 s.
        /// </summary>
        private void PlaySidePanelAnimation(int eventItemInd)
        {
            ResetSidePanelSequence();
            sequence.Append(
                DOTween.To(() => _sidePanel.anchoredPosition.x, x => _sidePanel.anchoredPosition = new Vector2(x, _sidePanel.anchoredPosition.y),
                           RightPosition, 0.5f)
            );

            sequence.AppendCallback(() =>
            {
                _viewModel.SelectedEvent = _selectedMMXTier.EventsOnScreen.GetItem(eventItemInd);
            });

            // Resting x of the panel. When the safe area starts right of 0 it is -40 minus the
            // recalculated safe-area min x, so 30 gives -70. Otherwise it is -15.
            var leftMargin = _safeAreaManager.SafeArea.xMin > 0 ? -40 - _safeAreaManager.MinMaxRecalculatedSafeAreaValues.Item1.x : -15;
            sequence.Append(
                            DOTween.To(() => _sidePanel.anchoredPosition.x, x => _sidePanel.anchoredPosition = new Vector2(x, _sidePanel.anchoredPosition.y),
                                       leftMargin, 0.5f));
            sequence.Play();
        }

        /// <summary>
        /// With fastHide true, the panel tweens to RightPosition over 0.5 s. With false, it jumps
        /// there immediately. Every caller here passes true.
        /// </summary>
        private void HideSidePanel(bool fastHide = false)
        {
            ResetSidePanelSequence();
            if (fastHide)
            {
                sequence.Append(
                    DOTween.To(() => _sidePanel.anchoredPosition.x, x => _sidePanel.anchoredPosition = new Vector2(x, _sidePanel.anchoredPosition.y),
                               RightPosition, 0.5f)
                );
                sequence.Play();
            }
            else
            {
                _sidePanel.anchoredPosition = new Vector2(RightPosition, _sidePanel.anchoredPosition.y);
            }
        }

        /// <summary>
        /// Hides the city grid and drops queued actions so none run while the screen is hidden.
        /// </summary>
        private void OnScreenHideInternal()
        {
            _cityGrid.SetVisible(false);
            _actionQueueService.ClearActions();
        }

        private Transform[] _slots;

        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.Show:
                    OnScreenShownInternal();
                    break;
                case ScreenEvent.Hide:
                    OnScreenHideInternal();
                    break;
            }

            // Subscribers are notified after the screen's own show or hide handling.
            EventScreenStateChanged?.Invoke(evt);
        }

        /// <summary>
        /// Clears the one-shot unlock and complete marks on the selected tier's on-screen events
        /// before the fresh statuses are applied.
        /// </summary>
        private void ResetCuretTireEventsViewStata()
        {
            for (var i = 0; i < _selectedMMXTier.EventsOnScreen.Count; i++)
            {
                var eventContext = _selectedMMXTier.EventsOnScreen.GetItem(i);
                eventContext.JustUnlocked = false;
                eventContext.JustCompleted = false;
            }
        }

        /// <summary>
        /// Single side panel sequence shared by the show and hide animations.
        /// ResetSidePanelSequence replaces it.
        /// </summary>
        private DG.Tweening.Sequence sequence;

        /// <summary>
        /// Runs from the action queue after the screen is shown. It refreshes the map and states,
        /// recomputes statuses and tier flags, and queues opened-event messages. It then queues the
        /// unlock presentation, notifications and tutorials in a fixed order and starts them.
        /// </summary>
        private void PostMessageinit()
        {
            _cityGrid.TryUpdateMap();
            WarmUpdate(GameMode.Campaign);

            ResetCuretTireEventsViewStata();
            var currentTier = GetCurrentTierViewModel();
            foreach (var @event in _events)
            {
                if (@event.Tier == currentTier)
                {
                    @event.UpdateStatus();
                }
            }

            _actionQueueService.ClearActions();
            // Open-event messages go to the campaign message queue, not the action queue, so
            // clearing the action queue around this step leaves them intact.
            CheckForOpenedEvents();

            UpdateFirstTier();
            UpdateTiersState();

            _actionQueueService.ClearActions();

            if (_sharedLogicCore.Context.CampaignModule.IsNewEventUnlocked)
            {
                var tierOfUnlockEvent = GetCurrentTierViewModel();
                // If the unlock happened in another tier, the unlock animation is marked as passed
                // and the screen moves forward one tier. The move starts scrolled to 0.
                if (tierOfUnlockEvent.Id != _selectedMMXTier.Id)
                {
                    _commandProcessor.ExecuteCommand(new CommandNewLevelAnimationPassed());

                    Next();

                    _actionQueueService.AddAction(
                        new CustomAction(() => { ScrollTo(0); }));
                }
                else
                {
                    // For the same tier, the queued action gets the start and end indices and
                    // their scroll percents. Those were computed for this tier by SelectTier.
                    _actionQueueService.AddAction(
                        new NewLevelUnlockedAction(this, DefaultSelectItemIndex, LastUnlockItemIndex, _canvasGroup, _selectedMMXTier,
                                                   _scrollRectPercents[DefaultSelectItemIndex],
                                                   _scrollRectPercents[LastUnlockItemIndex],
                                                   _selectedMMXTier.EventsOnScreen)
                        );
                }
            }

            _actionQueueService.AddAction(new NotificationAction());
            // Notifications run before and after the tutorial check, which gets the first open
            // on-screen event.
            _actionQueueService.AddAction(
                new CustomAction<CampaignMMXEventContext>(TryToStartMetaTutorial, _selectedMMXTier.EventsOnScreen.GetItem(LastUnlockItemIndex)));
            _actionQueueService.AddAction(new NotificationAction());
            _actionQueueService.StartActions();

            UpdateArrows(_lastSelectedTierIndex);

            if (_selectedMMXTier.LadderOpened)
            {
                // Queued after StartActions has been called, behind the actions already started.
                _actionQueueService.AddAction(new CustomAction(() => { _selectedMMXTier.ShowUnlockLadder = true; }));
            }
        }

        /// <summary>
        /// Re-enables input, resets event animations and reselects a tier. Returning to the last
        /// unlocked tier reselects the newest one; otherwise the previously viewed tier comes back.
        /// It may then show a defeat warning before queuing PostMessageinit.
        /// </summary>
        private void OnScreenShownInternal()
        {
            IsLoading = false;
            _canvasGroup.interactable = true;
            _viewModel.AIState = (int) _opponent.BrainMode;
            _pianoControl.SetEnabled(true);

            ResetAnimations();

            // True also when no tier is unlocked. In that case the fallback to tier 0 is used.
            if (IsLastUnlockedTier())
            {
                SelectLastUnlockedTier();
            }
            else
            {
                SelectLastOpenedTier();
            }

            CalculateScrollRectPercents();
            _cityGrid.SetVisible(true, true);
            _actionQueueService.ClearActions();

            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.BlockSportmenRoomButtons))
            {
                var eventId = _selectedMMXTier.EventsOnScreen.GetItem(DefaultSelectItemIndex).Id;
                //also we check for message for defeat, showing it if need. If not other notifications show
                if (_sessionData.DefeatCounter >= 2 && !_sharedLogicCore.Defs.LevelDefsById[eventId].IgnoreDifficultyWarning && !_sessionData.DefeatMessageAlreadyShowed)
                {
                    _sessionData.DefeatMessageAlreadyShowed = true;
                    _campaignMessagesManager.ShowEquipmentUpgradeWarning(OnScreenShownInternal, "make_offer_defeat");
                    return;
                }
                _actionQueueService.AddAction(new NotificationAction());
            }

            _actionQueueService.AddAction(new CustomAction(PostMessageinit));
            _actionQueueService.StartActions();
        }

        /// <summary>
        /// Re-evaluates availability for every event model and sets its animation state to 0.
        /// </summary>
        private void ResetAnimations()
        {
            foreach (var model in _events)
            {
                model.UpdateAvailabiltyStatus();
                model.ViewModel.AnimationState = 0;
            }
        }

        /// <summary>
        /// True when the selected tier is the highest-index unlocked tier, or when no tier is
        /// unlocked.
        /// </summary>
        private bool IsLastUnlockedTier()
        {
            CampaignMMXTier lastUnlockedTier = null;
            for (var i = _viewModel.Tiers.Count - 1; i >= 0; i--)
            {
                if (!_viewModel.Tiers.GetItem(i).Locked)
                {
                    lastUnlockedTier = _viewModel.Tiers.GetItem(i);
                    break;
                }
            }

            if (lastUnlockedTier == null)
            {
                return true;
            }

            return lastUnlockedTier.Id == _selectedMMXTier.Id;
        }


        /// <summary>
        /// With animatedTime 0 the focus jumps to the event's percent. Otherwise an OutQuad tween
        /// moves it there from the current focus.
        /// </summary>
        private void ScrollToEventItem(int eventItemInd, float animatedTime = 0)
        {
            var percent = _scrollRectPercents[eventItemInd];
            if (animatedTime != 0)
            {
                _eventScrollTween?.Kill();

                _eventScrollTween = DOTween.To(value => { _selectedMMXTier.HorizontalScrollFocus = value; }, _selectedMMXTier.HorizontalScrollFocus,
                                    percent, animatedTime).SetAutoKill().SetEase(Ease.OutQuad);
            }
            else
            {
                ScrollTo(percent);
            }
        }

        /// <summary>
        /// Sets the selected tier's focus directly. The percents are 0 for the first on-screen
        /// event and 1 for the last.
        /// </summary>
        private void ScrollTo(float precent)
        {
            _selectedMMXTier.HorizontalScrollFocus = precent;
        }

        /// <summary>
        /// Queues an open-event message for each unlocked, unpassed item in the selected tier's
        /// Events, which include tutorials.
        /// </summary>
        private void CheckForOpenedEvents()
        {
            for (var i = 0; i < _selectedMMXTier.Events.Count; i++)
            {
                var eventViewModel = _selectedMMXTier.Events.GetItem(i);
                if (!eventViewModel.Locked && !eventViewModel.Passed)
                {
                    _campaignMessagesManager.AddEventMessageOpenEventToNotificationQueue(eventViewModel.Id);
                }
            }
        }

        [BindableMethod]
        public void OpenPvpScreen()
        {
            // On the first visit the view model is flagged and the visit is recorded by command,
            // so later calls go straight to the PvP screen.
            if (!_sharedLogic.Context.PlayerIdentity.IsMenuVisited("Pvp"))
            {
                _viewModel.IsPvpVisited = true;
                
                if (!_sharedLogicCore.Context.PlayerIdentity.IsMenuVisited("Pvp"))
                {
                    _commandProcessor.ExecuteCommand(new CommandSetMenuVisited
                    {
                        MenuId = "Pvp"
                    });
                }
            }

            PvpScreen.Show();
        }

        /// <summary>
        /// Forwards to UpdateArrowsTiersVisibility. The index must be a valid tier index.
        /// </summary>
        private void UpdateArrows(int lastSelectedTierIndex)
        {
            UpdateArrowsTiersVisibility(lastSelectedTierIndex);
        }
    }
}
