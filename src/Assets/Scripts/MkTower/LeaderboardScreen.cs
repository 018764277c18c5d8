/*
 * Runs the tower leaderboard screen: it fills a LeaderboardContext view model from the
 * shared-logic tower, energy, tutorial and campaign modules, and exposes bindable methods the UI
 * calls back into. Awake injects dependencies and wires the energy model and the points event.
 * Start builds the mode list and the elevator and floor controllers. OnEnable and OnDisable move
 * the city camera and toggle the elevator. OnScreenEvent starts and stops token polling and the
 * notification and tower-completion subscriptions as the screen is shown, hidden or closed. Fights
 * start through ProceedMkTowerContest, a short delayed coroutine and the battle mediator, and
 * BattleEnd refreshes the floors and modes afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicBase;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using PestelLib.Utils;
using UiData;
using UnityDI;
using UnityEngine;
using PestelLib.ServerClientUtils;
using UnityEngine.UI;

namespace Fencing
{
    public class LeaderboardScreen : MonoBehaviour, IScreen
    {
        /// <summary>
        /// Seconds StartFightCor waits, in scaled time, before hiding the screens and starting the
        /// battle.
        /// </summary>
        private const float StartFightDelay = 0.2f;
        /// <summary>
        /// Identifier passed to SendNotification when the refill push is scheduled in Awake.
        /// </summary>
        private const int TowerPushNotificationsId = 6390;

        [SerializeField] ElevatorController _elevatorController = null;

        [SerializeField] RectTransform _elevatorRect = null;

        [Dependency] Gui _gui = null;
        
        [Dependency] SharedLogicCore _sharedLogicCore;

        [Dependency] SharedTime _sharedTime;

        [Dependency] GameBBMediator _gameBbMediator;

        [Dependency] CommandProcessor _commandProcessor;

        [Dependency] Money _money;

        [Dependency] GameBBMediator _gameMediator;

        [Dependency] AdsManager _adsManager;

        [Dependency] CityGrid _cityGrid;

        [Dependency] FencingNotificationManager _fencingNotificationManager;

        [Dependency] LocalizationData _localizationData;

        [Dependency] PushNotificationsTracker _pushNotifications;

        [Dependency] UpdateProvider _updateProvider;
        
        [Dependency] private GameSessionData _gameSessionData;

        public LeaderboardContext ViewModel { get; private set; }

        Tween _tween;

        TimeSpan _timeLeft;

        RectTransform _leaderboardScreen;

        MkEnergyModel _mkEnergyModel;
        
        TowerStepPopupModel _popupModel;

        TowerFloorController _towerFloorController;

        /// <summary>
        /// Y position of the elevator rect as captured in Awake; OnDisable puts the rect back to it
        /// so scrolling does not carry over between visits.
        /// </summary>
        private float _offsetElevator;

        /// <summary>
        /// Gates LazyUpdate. It is cleared when the screen is shown, hidden or closed, and set
        /// again once the notification manager reports that its notifications are done, so the
        /// energy model does not tick under pending notifications.
        /// </summary>
        private bool _updateTokens;

        [UsedImplicitly]
        void Awake()
        {
            // The view model must exist before BuildUp and SetContext, because the bindings and
            // every later method read it.
            ViewModel = new LeaderboardContext();
            // Fills the [Dependency] fields; every use of _sharedLogicCore, _updateProvider and
            // the rest below depends on this running first.
            ContainerHolder.Container.BuildUp(this);

            GetComponent<UIRootContext>().SetContext(ViewModel);

            ViewModel.FinishConfirmed = false;

            var energyContext = new EnergyContext();
            _mkEnergyModel = new MkEnergyModel(energyContext);
            ViewModel.MkEnergy = energyContext;

            // Binds the TowerResult overload, which just forwards to the parameterless refresh.
            _sharedLogicCore.Context.MkTowerModule.PointsCalculated += UpdateToolbar;

            _offsetElevator = _elevatorRect.anchoredPosition.y;

            _updateProvider.LazyUpdate.Add(LazyUpdate, gameObject);

            // When energy has been spent, a push is scheduled for the number of whole seconds
            // until the tank is full, cast down from TotalSeconds. The Show handler clears
            // HasSpentEnergy once the tank is full, so later screens skip this step.
            if (_sharedLogicCore.Context.EnergyModule.HasSpentEnergy)
            {
                _pushNotifications.SendNotification(TowerPushNotificationsId, $"{_localizationData.Get("tower_tockens_refilled_message")}",
                    (int) _sharedLogicCore.Context.EnergyModule.TimeToFullTank(_sharedTime.GetNowDateTime(true))
                        .TotalSeconds);
            }
            _updateTokens = true;
        }

        [UsedImplicitly]
        void Start()
        {
            // Unsubscribed both in the BeforeClose branch and in OnDestroy.
            ViewModel.MkTowerState.MkTowerModes.OnSelectionChange += OnModeSelected;

            ViewModel.Money = _money.ViewModel;
            ViewModel.Model = this;

            // Builds the mode list before the elevator controller is initialised with the same
            // view model.
            UpdateModesContext();
         
            _elevatorController.Init(ViewModel, this);
            
            InitTowerFloorController();
            _gameBbMediator.OnBattleEnd += BattleEnd;
        }

        void BattleEnd()
        {
            // After a battle the floors and the mode list are rebuilt because tower state may have
            // changed.
            _towerFloorController.UpdateController();
            UpdateModesContext();
        }

        [UsedImplicitly]
        void OnEnable()
        {
            // The camera focuses on the campaign tier def that matches the tower tier; OnDisable
            // returns it to the player's current campaign tier.
            var campaignLevel = _sharedLogicCore.Context.CampaignModule.GetTierDefByTier(_sharedLogicCore.Context.MkTowerModule.TowerTier);
            _cityGrid.FocusOn(campaignLevel, true, true, true);
            _cityGrid.SetVisible(true, true);
            _commandProcessor.ExecuteCommand(new S.CommandEnteredLeaderboardScreen(), null);
            // Marks the leaderboard tutorial step passed on the first visit, so
            // UpdateLeaderboardContext at the end of this method sees it as passed.
            if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(S.TutorialFlags.LeaderboardTutorial))
            {
                _commandProcessor.ExecuteCommand(new S.CommandTutorInfoPassed
                {
                    Flag = S.TutorialFlags.LeaderboardTutorial
                });
            }
            // IsFirstTime still holds the value from the previous UpdateLeaderboardContext call,
            // since the refresh for this visit runs only at the end of the method.
            if (ViewModel.IsFirstTime)
            {
                var msgBox = MessageBoxScreen.Show("MessageBoxEventScreen");
                var msgWindow = msgBox.gameObject;
                // The elevator is enabled only from the confirm callback, and only when the box
                // auto-hides; in that case this code also closes the window.
                msgBox.Setup("mktower_first_time_caption", "mktower_first_time_desc", null, "unlock_yes", null, null, () =>
                {
                    if (msgBox.IsAutoHide)
                    {
                        ViewModel.IsElevatorEnabled = true;
                        _gui.Close(msgWindow);
                    }
                });
            }
            else
            {
                ViewModel.IsElevatorEnabled = true; 
            }

            UpdateLeaderboardContext();
        }

        [UsedImplicitly]
        void OnDisable()
        {
            var campaignLevel = _sharedLogicCore.Context.CampaignModule.GetCurrentTierDef();

            // Skips refocusing while a scene load is in progress.
            if (!SceneLoader.IsLoading)
                _cityGrid.FocusOn(campaignLevel, true, false);
            

            _elevatorRect.anchoredPosition = new Vector2(_elevatorRect.anchoredPosition.x, _offsetElevator);

            // Popup is only set after OpenPopup, so it may still be null.
            if (ViewModel.Popup != null)
                ViewModel.Popup.IsVisible = false;
            
            ViewModel.ShowPopup = false;
            ViewModel.MkTowerState.IsVIsibleModeList = false;
            ViewModel.IsElevatorEnabled = false;
        }

        [UsedImplicitly]
        void OnDestroy()
        {
            // Guarded because the field is filled only by the dependency build-up in Awake.
            if (_updateProvider != null)
                _updateProvider.LazyUpdate.Remove(LazyUpdate);
            _sharedLogicCore.Context.MkTowerModule.PointsCalculated -= UpdateToolbar;
            ViewModel.MkTowerState.MkTowerModes.OnSelectionChange -= OnModeSelected;

            _gameBbMediator.OnBattleEnd -= BattleEnd;
        }

        void InitTowerFloorController()
        {
            // Created once; later calls keep the existing controller.
            if (_towerFloorController != null) return;
            _towerFloorController = new TowerFloorController(ViewModel, _sharedLogicCore);
        }

        public void UpdateLeaderboardContext()
        {
            // LockFight is set on every refresh; this screen never clears it.
            ViewModel.LockFight = true;
            ViewModel.MkTowerState.MkModeActive = GetActiveModeLocalize(_sharedLogicCore.Context.MkTowerModule.MkModeActive);
            ViewModel.IsFirstTime = !_sharedLogicCore.Context.TutorialModule.IsStepPassed(S.TutorialFlags.LeaderboardTutorial);
            ViewModel.IsStylesVisited = _sharedLogicCore.Context.PlayerIdentity.IsMenuVisited("StyleGroups");
            ViewModel.IsMkTowerStarted = _sharedLogicCore.Context.MkTowerModule.IsStarted;
            // Shown win number is the next fight, clamped to 1..12: 0 wins gives 1, 5 gives 6, 15
            // gives 12.
            ViewModel.TotalWins = PestelMathf.Clamp(_sharedLogicCore.Context.MkTowerModule.TotalWins + 1, 1, 12);

            FillElevatorContext(_sharedLogicCore.Context.MkTowerModule.TowerEvents);
            UpdateToolbar();
            FillOpponentInfoContext(_sharedLogicCore.Context.MkTowerModule.CurrentLevelId);
        }

        void StartFight()
        {
            StartCoroutine(StartFightCor());
        }

        IEnumerator StartFightCor()
        {
            // WaitForSeconds uses scaled time, so a time scale of zero would stall the fight
            // start.
            yield return new WaitForSeconds(StartFightDelay);
            _gui.Hide<PlayerStatsScreen>(false);
            _gui.Hide<LeaderboardScreen>(false);

            _commandProcessor.ExecuteCommand(new S.CommandMkBattleStarted(), null);
            // Undoes the registration made in ProceedMkTowerContest before the battle is started.
            SceneLoader.ActiveLoaders.Remove(this);
            _gameMediator.StartMkBattle();
        }

        IEnumerator UpdateTockensCount()
        {
            // Polls the token amount every 3 seconds of real time, so a changed time scale does
            // not slow it. The loop has no exit of its own and runs until the coroutine is stopped
            // or the object is disabled.
            while (true)
            {
                ViewModel.TockensCount = _sharedLogicCore.Context.EnergyModule.GetEnergyTockensAmount(_sharedTime.GetNowDateTime(true));
                yield return new WaitForSecondsRealtime(3);
            }
        }

        void FillOpponentInfoContext(string currentLevelId)
        {
            // The dictionary indexers require the level, its opponent preset and the matched AI
            // style group to exist in the defs.
            var currentMkLevel = _sharedLogicCore.Defs.LevelDefsById[currentLevelId];
            var currentOppsItemCards = _sharedLogicCore.Defs.ItemCardPresetsById[currentMkLevel.OppCustomization].GetCards(_sharedLogicCore);

            // The opponent's stats come from its card preset plus the level's additional effects,
            // with no style school applied.
            var currentOppsCardEffectsContainer = _sharedLogicCore.Context.CardEffectsModule.CardsEffectsFactory.GetContainer(
                currentOppsItemCards, 
                S.StyleSchoolType.None,
                currentMkLevel.GetAdditionEffects());
            
            // The AI settings are picked by matching the level's AiBehaviourPreset to an
            // AiSettingsDefs entry's Id; their IdStyle then selects the style group.
            var currenOppsDefs = _sharedLogicCore.Defs.AiSettingsDefs?.FirstOrDefault(x => x.Id == currentMkLevel.AiBehaviourPreset);
            var styleDef = _sharedLogicCore.Defs.StylesByGroupId[currenOppsDefs.IdStyle];
            // Every stat is exposed as text for binding; School is the enum name of the style's
            // school group.
            ViewModel.OpponentInfo = new OpponentInfoContext()
            {
                Strength = currentOppsCardEffectsContainer.Power.ToString(),
                Energy = currentOppsCardEffectsContainer.Energy.ToString(),
                Attack = currentOppsCardEffectsContainer.Attack.ToString(),
                Defence = currentOppsCardEffectsContainer.Protection.ToString(),
                Style =  _localizationData.Get(styleDef.Name),
                School= styleDef.SchoolGroupId.ToString()
            };
        }

        void FillElevatorContext(List<string> events)
        {
            // An empty list only logs an error; the list is still cleared and left empty.
            if (events.Count <= 0)
                Debug.LogError("Invalid events count: " + events.Count);
            
            ViewModel.TowerEvents.Clear();
            
            AddedEventByElevator(events);
        }

        void AddedEventByElevator(List<string> events)
        {
            for (var i = 0; i < events.Count; i++)
            {
                // Each event id is looked up in LevelDefs by Id; a missing id logs an error before
                // the fields are read.
                var eventContext = _sharedLogicCore.Defs.LevelDefs.FirstOrDefault(x => x.Id == events[i]);
                
                if(eventContext == null)
                    Debug.LogError("Invalid event: " + events[i]);
                
                // For example, with 5 events and CurrentEventIndex 4, the last item is both
                // current and boss. With CurrentEventIndex 2, item 2 is current and no item is
                // marked as a boss.
                var elevatorEventContext = new TowerEventContext(this)
                {
                    IsCurrentEvent = _sharedLogicCore.Context.MkTowerModule.CurrentEventIndex == i,
                    Background = $"{eventContext.Icon}_background",
                    Icon = eventContext.Icon,
                    IsPassed = _sharedLogicCore.Context.MkTowerModule.IsStepPassed(events[i]),
                    IsBossEvent = i == events.Count - 1 && _sharedLogicCore.Context.MkTowerModule.CurrentEventIndex == i,
                };
                
                // CurrentEventName is taken from the single item whose index equals
                // CurrentEventIndex.
                if(elevatorEventContext.IsCurrentEvent)
                    ViewModel.CurrentEventName = eventContext.Name;
                
                ViewModel.TowerEvents.Add(elevatorEventContext);
            }
        }

        /// <summary>
        /// Same field values as AddedEventByElevator, but written into the items already in
        /// TowerEvents at the same indexes instead of rebuilding the list.
        /// </summary>
        void ReplaceElevatorContext(List<string> events)
        {
            for (var i = 0; i < events.Count; i++)
            {
                var eventContext = _sharedLogicCore.Defs.LevelDefs.FirstOrDefault(x => x.Id == events[i]);
                var item = ViewModel.TowerEvents.GetItem(i);
                item.IsCurrentEvent = _sharedLogicCore.Context.MkTowerModule.CurrentEventIndex == i;
                item.Background = $"{eventContext.Icon}_background";
                item.Icon = eventContext.Icon;
                item.IsPassed = _sharedLogicCore.Context.MkTowerModule.IsStepPassed(events[i]);
                item.IsBossEvent = i == events.Count - 1 && _sharedLogicCore.Context.MkTowerModule.CurrentEventIndex == i;
                if(item.IsCurrentEvent)
                    ViewModel.CurrentEventName = eventContext.Name;
            }
        }
        
        private void TowerCompleted()
        {
            ViewModel.TowerFinished = true;
        }

        void LazyUpdate()
        {
            // Called through UpdateProvider.LazyUpdate, registered in Awake; the energy model only
            // refreshes while token updates are enabled.
            if (_updateTokens)
                _mkEnergyModel.Update();
        }

        void OnAdsSuccess()
        {
            _commandProcessor.ExecuteCommand(new S.CommandMkTowerWatchAd(), null);
        }

        void BuyEnergy()
        {
            _commandProcessor.ExecuteCommand(new S.CommandEnergyBuyFull(), null);
        }

        bool IsCanBuyEnergy()
        {
            // Compares hard currency with the refill cost shown by the energy model; equal amounts
            // count as affordable.
            return _sharedLogicCore.Context.MoneyModule.Real >= _mkEnergyModel.Context.RefillCost;
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.Show:
                    // Token updates pause until ShowingNotificationsCompleted fires after the
                    // queued notifications finish.
                    _updateTokens = false;
                    _fencingNotificationManager.ShowingNotificationsCompleted += ShowingNotificationsCompleted;
                    _fencingNotificationManager.ShowNotifications();
                    StartCoroutine(UpdateTockensCount());
                    _sharedLogicCore.Context.MkTowerModule.TowerCompleted += TowerCompleted;
                    UpdateToolbar();

                    // Once the tank is refilled, the spent flag is reset through a command, so
                    // Awake will not schedule another refill push.
                    if (_sharedLogicCore.Context.EnergyModule.IsFullEnergy(_sharedTime.GetNowDateTime(true)) &&
                        _sharedLogicCore.Context.EnergyModule.HasSpentEnergy)
                        _commandProcessor.ExecuteCommand(new S.CommandHasSpendEnergySet {value = false});

                    break;
                // BeforeClose also drops the mode selection handler and deinitialises the
                // elevator, which the Hide branch leaves in place.
                case ScreenEvent.BeforeClose:
                    StopCoroutine(UpdateTockensCount());
                    ViewModel.MkTowerState.MkTowerModes.OnSelectionChange -= OnModeSelected;
                    _sharedLogicCore.Context.MkTowerModule.TowerCompleted -= TowerCompleted;
                    _elevatorController.Deinit();
                    _updateTokens = false;
                    _fencingNotificationManager.ShowingNotificationsCompleted -= ShowingNotificationsCompleted;
                    break;
                case ScreenEvent.Hide:
                    StopCoroutine(UpdateTockensCount());
                    _sharedLogicCore.Context.MkTowerModule.TowerCompleted -= TowerCompleted;
                    _updateTokens = false;
                    _fencingNotificationManager.ShowingNotificationsCompleted -= ShowingNotificationsCompleted;
                    break;
            }
        }

        void ShowingNotificationsCompleted()
        {
            _updateTokens = true;
        }
        

        /// <summary>
        /// The active mode always comes first in MkTowerModes and the other modes follow in
        /// TowerStates order. Image positions are assigned last, because they depend on the final
        /// count.
        /// </summary>
        public void UpdateModesContext()
        {
            ViewModel.MkTowerState.MkModeActive = GetActiveModeLocalize(_sharedLogicCore.Context.MkTowerModule.MkModeActive);
            ViewModel.MkTowerState.MkTowerModes.Clear();
            AddModeActiveOnFirstPosition(_sharedLogicCore.Context.MkTowerModule.MkModeActive);
            FillModesContext(_sharedLogicCore.Context.MkTowerModule.TowerStates);
            FillImagePositionByDropDown();
        }

        private void FillImagePositionByDropDown()
        {
            for (var i = 0; i < ViewModel.MkTowerState.MkTowerModes.Count; i++)
            {
                // With two modes, index 0 becomes Top and index 1 Bottom; a single mode is Top.
                ViewModel.MkTowerState.MkTowerModes.GetItem(i).ImagePosition = ImagePositionByDropDown(i, ViewModel.MkTowerState.MkTowerModes.Count);
            }
        }

        private void AddModeActiveOnFirstPosition(S.MkTowerMode towerMode)
        {
            // First throws InvalidOperationException if TowerStates has no entry for the active
            // mode.
            var towerState = _sharedLogicCore.Context.MkTowerModule.TowerStates.First(x => x.MkTowerMode == towerMode);
            AddModeContext(towerState);
        }

        private void FillModesContext(List<S.MkTowerState> towerStates)
        {
            foreach (var towerState in towerStates)
            {
                // Skips the active mode because AddModeActiveOnFirstPosition has already added it.
                if (towerState.MkTowerMode == _sharedLogicCore.Context.MkTowerModule.MkModeActive)
                    continue;
                
                AddModeContext(towerState);
            }
        }

        private void AddModeContext(S.MkTowerState towerState)
        {
            // Only the first item, the active mode, gets the "mode" prefix from
            // GetActiveModeLocalize. That lets OnModeSelected tell it apart by comparing names.
            MkTowerModeContext towerStateContext = new MkTowerModeContext()
            {
                MkTowerMode = towerState.MkTowerMode,
                ActiveMode = _sharedLogicCore.Context.MkTowerModule.MkModeActive == towerState.MkTowerMode,
                IsUnlockedMode = towerState.UnlockedMode,
                MkTowerModeName = ViewModel.MkTowerState.MkTowerModes.Count == 0 ? GetActiveModeLocalize(towerState.MkTowerMode) : LocalizeMode(towerState.MkTowerMode)
            };
            ViewModel.MkTowerState.MkTowerModes.Add(towerStateContext);
        }

        void OnModeSelected()
        {
            // Selection changes with nothing selected are ignored.
            if (!ViewModel.MkTowerState.MkTowerModes.HasSelection)
                return;

            var context = ViewModel.MkTowerState.MkTowerModes.SelectedItem;

            // Walks every enum value to find the selected mode; a locked mode matches nothing, so
            // the panel stays as it is.
            foreach (S.MkTowerMode towerMode in EnumUtils.GetValues<S.MkTowerMode>())
            {
                if (towerMode == context.MkTowerMode && context.IsUnlockedMode)
                {
                    // MkModeActive holds the same prefixed text as the first list item, so
                    // choosing the active mode again sends no command and only toggles the panel.
                    if (ViewModel.MkTowerState.MkModeActive != context.MkTowerModeName)
                    {
                        _commandProcessor.ExecuteCommand(new S.CommandSetMode { SetMode = towerMode });
                        // Overwritten straight away by UpdateModesContext, which stores the
                        // prefixed form.
                        ViewModel.MkTowerState.MkModeActive = LocalizeMode(towerMode);
                        UpdateModesContext();
                        UpdateLeaderboardContext();
                        _towerFloorController.FastUpdate();
                        Debug.Log($"Current mode is {_sharedLogicCore.Context.MkTowerModule.MkModeActive}");
                    }
                    ModePanelScreenEvent();
                    break;
                }
            }
        }

        private string ImagePositionByDropDown(int currentIndex, int countList)
        {
            // Index 0 wins over the last-index check, so a one-item list reports Top. Any index
            // between the first and the last logs an error and returns Middle.
            if(currentIndex == 0)
                return "Top";
            if (currentIndex == countList - 1)
            {
                return "Bottom";
            }
            Debug.LogError("Limit count is two item!");
            return "Middle";
        }

        private string LocalizeMode(S.MkTowerMode towerMode)
        {
            switch (towerMode)
            {
                case S.MkTowerMode.Normal:
                    return _localizationData.Get("normal");
                case S.MkTowerMode.Expert:
                    string expert = _localizationData.Get("expert");
                    // Expert is wrapped in Unity rich-text bold and colour tags, so the bound text
                    // must support rich text.
                    return $"<b><color=#FFC600>{expert}</color></b>";
                default:
                    Debug.Log("Localize  mode return NULL!!!!");
                    // Modes other than Normal and Expert give null; GetActiveModeLocalize then
                    // concatenates it as an empty string.
                    return  null;
            }
        }

        private string GetActiveModeLocalize(S.MkTowerMode towerMode)
        {
            return _localizationData.Get("mode") + " " +  LocalizeMode(towerMode);
        }

        public void OpenPopup(TowerToolbarStepContext context)
        {
            // A fresh popup model is made on each open, and its revenue event refreshes the
            // toolbar so claimed rewards show at once.
            _popupModel = new TowerStepPopupModel(context.Id);
            _popupModel.RevenueGetted += UpdateToolbar;
            ViewModel.Popup = _popupModel.ViewModel;
            ViewModel.Popup.IsVisible = true;
        }

        public void UpdateToolbar(TowerResult rez)
        {
            UpdateToolbar();
        }

        private void UpdateToolbar()
        {
            // The toolbar is rebuilt from the current tower state's steps on every call, including
            // each PointsCalculated event.
            ViewModel.TowerPoints = _sharedLogicCore.Context.MkTowerModule.MkPoints;
            var steps = _sharedLogicCore.Context.MkTowerModule.CurrentTowerState.Steps;
            ViewModel.TowerSteps.Clear();
            foreach (var step in steps)
            {
                var toolbarStepContext = new TowerToolbarStepContext(this, step);
                ViewModel.TowerSteps.Add(toolbarStepContext);
            }

            // The first unpassed step decides the next-reward target. For steps passed, passed,
            // unpassed, the third step def's RightBorder is shown; when all are passed, the target
            // is hidden.
            var nextStep = steps.Find(x => x.IsPassed == false);
            if (nextStep != null)
            {
                ViewModel.PointsToNextReward = _sharedLogicCore.Defs.TowerStepDefsById[nextStep.StepId].RightBorder;
                ViewModel.isPointsToNextRewardVisible = true;
            }
            else
            {
                ViewModel.isPointsToNextRewardVisible = false;
            }
        }
        
        [BindableMethod]
        public void ClosePopup()
        {
            // Requires a prior OpenPopup, since _popupModel is only assigned there; it detaches
            // the latest model's handler.
            _popupModel.RevenueGetted -= UpdateToolbar;
            ViewModel.Popup.IsVisible = false;
        }

        [UsedImplicitly]
        [BindableMethod]
        public void GoBack()
        {
            // Back navigation is ignored while any dialog is visible.
            if (!_gui.AnyVisibleDialog)
                _gui.GoBack();
        }

        [UsedImplicitly]
        [BindableMethod]
        public void OnEnergyClick()
        {
            ViewModel.ShowPopup = true;
        }

        [UsedImplicitly]
        [BindableMethod]
        public void OnPromo()
        {
            // Only a successful rewarded ad sends the watch-ad command.
            _adsManager.ShowAd(OnAdsSuccess, "rewardedVideo");
        }

        [UsedImplicitly]
        [BindableMethod]
        public void OnBuy()
        {
            // Passes whether the player can afford the refill, BuyEnergy as the purchase action
            // and a callback that calls BankScreen.ShowAtMoney.
            MessageBoxScreen.ShowPurchaseConform(IsCanBuyEnergy(), BuyEnergy, null, () => { BankScreen.ShowAtMoney(); },null,null, typeof(MessageBoxScreen).Name);
        }

        [BindableMethod]
        public void ModePanelScreenEvent()
        {
            // Toggles the mode list: hides it when visible, otherwise shows it.
            if (ViewModel.MkTowerState.IsVIsibleModeList)
            {
                HideModePanel();
                return;
            }
            ViewModel.MkTowerState.IsVIsibleModeList = true;
            return;
        }

        [BindableMethod]
        public void HideModePanel()
        {
            ViewModel.MkTowerState.IsVIsibleModeList = false;
        }

        [UsedImplicitly]
        [BindableMethod]
        public void HideEnergyPopup()
        {
            ViewModel.ShowPopup = false;
        }

        [UsedImplicitly]
        [BindableMethod]
        public void ProceedMkTowerContest()
        {
            // With no energy left, the energy popup opens instead of a fight.
            if (_sharedLogicCore.Context.EnergyModule.Amount(_sharedTime.GetNowDateTime()) <= 0)
            {
                OnEnergyClick();
                return;
            }

            // A press during a scene load is ignored, so a fight cannot be started twice.
            if (SceneLoader.IsLoading)
            {
                return;
            }


            // Registers this screen as an active loader; StartFightCor removes it just before the
            // battle starts.
            SceneLoader.ActiveLoaders.Add(this);
            StartFight();
        }

        [UsedImplicitly]
        [BindableMethod]
        public void ShowStylesInfo()
        {
            // The leaderboard is hidden before the styles dialog is shown over it.
            _gui.Hide<LeaderboardScreen>(false);
            _gui.Show<StylesGroupsScreen>(GuiScreenType.Dialog, false, true, false);
        }

        [UsedImplicitly]
        [BindableMethod]
        public void ShowCustomizationInfo()
        {
            _gui.Hide<LeaderboardScreen>(false);
            _gui.Show<CustomizationScreen>(GuiScreenType.Dialog, false, true, false);
        }

        void Log(string message)
        {
        }
    }
}
