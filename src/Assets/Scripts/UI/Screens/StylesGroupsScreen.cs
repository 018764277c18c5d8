/*
 * Runs the style selection screen, keeping one GroupContext per style definition bound to the UI
 * and in step with the shared logic state. Awake injects dependencies, binds the view model,
 * subscribes to style change, return from battle, style purchase and selection events, and then
 * builds the list once with LoadData. Later refreshes go through UpdateData, which edits the
 * existing contexts by index, so it relies on the list LoadData built staying the same in count
 * and order. OnStyleChanged marks which style is active, and showing the screen clears loading,
 * refreshes the data and may open a tutorial message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PestelLib.UI;
using PestelLib.Localization;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogicClient;
using S;
using UI.Sources;
using UiData;
using UnityDI;
using UnityEngine;
using DarkTonic.MasterAudio;


namespace Fencing
{
    public class StylesGroupsScreen : MonoBehaviour, IScreen, IReturnable
    {
        /// <summary>
        /// Static, so subscribers hear it from any instance; it is raised after a selection clears
        /// the new-item flag.
        /// </summary>
        public static event Action StyleStatesUpdated;

        [UnityDI.Dependency] private SharedLogicCore _sharedLogicCore;

        [UnityDI.Dependency] private Gui _gui;

        [UnityDI.Dependency] private Definitions _definitions;

        [UnityDI.Dependency] private GameBBMediator _gambBbMediator;

        [UnityDI.Dependency] private LocalizationData _localization;

        [UnityDI.Dependency] private CommandProcessor _commandProcessor;

        [UnityDI.Dependency] private TutorialInfoDispatcher _tutorialInfoDispatcher;

        [Dependency] private IFencingStats _fencingStats;

        [SerializeField] private GameObject _masteredInfoPopup;

        private StylesGroupsContext _viewModel;

        private List<ItemStyle> _stateStyles = new List<ItemStyle>();
        private float _showesPositionNormalize;

        private bool _keepScrollPosition;

        private TutorialModule _tutorialModule;

        private float _masteredCoefficient = 0.2f;
        
        void Awake()
        {
            // Must run first: the fields marked Dependency stay null until BuildUp fills them, and
            // every following line reads one of them.
            ContainerHolder.Container.BuildUp(this);

            _tutorialModule = _sharedLogicCore.Context.TutorialModule;
            _viewModel = new StylesGroupsContext(this);

            GetComponent<UIRootContext>().SetContext(_viewModel);
            _sharedLogicCore.Context.StyleModule.OnStyleChanged += OnStyleChanged;
            _gambBbMediator.OnReturnFromBattle += GambBbMediatorOnOnReturnFromBattle;
            _viewModel.StyleGroups.OnSelectionChange += StyleGroupsOnOnSelectionChange;
            _sharedLogicCore.Context.PropertyModule.OnBuyStyle += UpdateDataStyle;
            // Runs last because it needs _viewModel and _tutorialModule set above.
            LoadData();
        }

        /// <summary>
        /// Looks up the definition by the selected group's id; throws if nothing is selected or no
        /// definition matches.
        /// </summary>
        public StyleDef SelectedStyle => _definitions.Styles.First(x => x.Id == _viewModel.StyleGroups.SelectedItem.Id);
        public GroupContext SelectedTrainGroupContext { get; private set; }

        /// <summary>
        /// Ignores a cleared selection; otherwise records an owned but unseen style as spotted
        /// through a command, drops its new mark and raises StyleStatesUpdated.
        /// </summary>
        void StyleGroupsOnOnSelectionChange()
        {
            if (_viewModel.StyleGroups.SelectedItem == null)
            {
                return;
            }

            var itemId = _viewModel.StyleGroups.SelectedItem.Id;
            var isOwned = _viewModel.StyleGroups.SelectedItem.Owned;
            if (isOwned && !_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted(itemId))
            {
                _commandProcessor.ExecuteCommand(new CommandSetItemSpotted { ItemId = itemId });
            }

            _viewModel.StyleGroups.SelectedItem.IsNew = false;
            OnStyleStatesUpdated();
        }

        void GambBbMediatorOnOnReturnFromBattle()
        {
            UpdateData();
        }

        /// <summary>
        /// Builds one group per StyleDef in definition order; each definition must have a matching
        /// entry in the style states or First throws.
        /// </summary>
        void LoadData()
        {
            _stateStyles = _sharedLogicCore.Context.StyleModule.GetStateStyles;
            _viewModel.StyleGroups.Clear();
            foreach (var styleDef in _definitions.Styles)
            {
                var styleState = _stateStyles.First(x => x.Id == styleDef.Id);
                var styleGroupContext = new GroupContext { Id = styleDef.Id };
                styleGroupContext.Name = styleDef.Name;
                styleGroupContext.SchoolGroup = styleDef.SchoolGroupId;
                styleGroupContext.SchoolGroupString = styleDef.SchoolGroupId.ToString();
                styleGroupContext.RomanValue = RomanNumberConvertor.ToRoman(_sharedLogicCore.Context.StyleModule.UnlockStyleCityNumber(styleDef.Id));
                var propertyContext = new PropertyModel(styleDef.PropertyId).ViewModel;
                styleGroupContext.Property = propertyContext;
                // Owned, Unlocked and Locked each compare the same state against a different
                // value, so at most one of them is true.
                styleGroupContext.Owned = styleState.StateStyle == ItemStyleState.Opened;
                styleGroupContext.Unlocked = styleState.StateStyle == ItemStyleState.Unlocked;
                styleGroupContext.Locked = styleState.StateStyle == ItemStyleState.Locked;
                styleGroupContext.Price = propertyContext.PriceReal;

                // The style context counts as locked when the style module returns a definition
                // with a different id; only an unlocked context is attached to the group as its
                // Style.
                var currentStyle = _sharedLogicCore.Context.StyleModule.GetStyleDef(styleDef.Id);
                var styleContext = new StyleContext
                {
                    Name = styleDef.Name,
                    Description = styleDef.Description,
                    Property = new PropertyModel(styleDef.PropertyId).ViewModel,
                    StyleId = styleDef.Id,
                    Locked = currentStyle.Id != styleDef.Id,
                    SchoolGroupString = styleGroupContext.SchoolGroupString,
                };

                foreach (var battleActionType in styleDef.Actions)
                {
                    var actionItem = new BattleActionContext(null);
                    actionItem.Type = battleActionType;
                    var actionDef = _definitions.ActionDefs.First(x => x.Type == battleActionType);
                    // Removes every occurrence of "Mastered" from the enum name, so the label
                    // shows the name without that word.
                    actionItem.TypeString = battleActionType.ToString().Replace("Mastered", string.Empty);
                    actionItem.Name = actionDef.Name;
                    actionItem.Description = actionDef.Description;
                    actionItem.IsLearned = _tutorialModule.IsActionLearned(battleActionType);
                    styleContext.Actions.Add(actionItem);
                }

                if (!styleContext.Locked)
                {
                    styleGroupContext.Style = styleContext;
                }

                _viewModel.StyleGroups.Add(styleGroupContext);

                // Checking owned and new items
                styleGroupContext.IsNew = styleGroupContext.Owned && !_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted(styleGroupContext.Id);
            }

            // Called after the loop so the Activated flag is set once every group exists.
            OnStyleChanged();
        }

        /// <summary>
        /// Refreshes each existing group in place: state flags, property model, style name and id,
        /// and each action's learned flag. StylesByGroupId uses an indexer, so a group id missing
        /// there throws.
        /// </summary>
        void UpdateData()
        {
            _stateStyles = _sharedLogicCore.Context.StyleModule.GetStateStyles;
            for (var i = 0; i < _viewModel.StyleGroups.Count; i++)
            {
                var styleGroup = _viewModel.StyleGroups.GetItem(i);
                var currentStyleGroup = _definitions.StylesByGroupId[styleGroup.Id];
                var styleState = _stateStyles.First(x => x.Id == styleGroup.Id);
                styleGroup.Owned = styleState.StateStyle == ItemStyleState.Opened;
                styleGroup.Unlocked = styleState.StateStyle == ItemStyleState.Unlocked;
                styleGroup.Locked = styleState.StateStyle == ItemStyleState.Locked;
                var currentStyle = _sharedLogicCore.Context.StyleModule.GetStyleDef(currentStyleGroup.Id);
                var styleContext = styleGroup.Style;
                // The cast assumes the property view model was made by a PropertyModel, as
                // LoadData does.
                var propertyModel = (PropertyModel)styleContext.Property.Model;
                propertyModel.Update(currentStyle.PropertyId);

                // When the module's current definition for the group differs from the shown one,
                // the context takes its name, description and id and is reset to unlocked and not
                // training.
                if (styleContext.StyleId != currentStyle.Id)
                {
                    styleContext.Name = currentStyle.Name;
                    styleContext.Description = currentStyle.Description;
                    styleContext.StyleId = currentStyle.Id;
                    styleContext.Locked = false;
                    styleContext.IsTraining = false;
                }

                // Overwrites action items by position, so the context must already hold at least
                // as many actions as the current definition has.
                for (var j = 0; j < currentStyle.Actions.Length; j++)
                {
                    var battleActionType = currentStyle.Actions[j];
                    var actionItem = styleContext.Actions.GetItem(j);
                    actionItem.IsLearned = _tutorialModule.IsActionLearned(battleActionType);
                    if (actionItem.Type != battleActionType)
                    {
                        actionItem.Type = battleActionType;
                        var actionDef = _definitions.ActionDefs.First(x => x.Type == battleActionType);
                        // Unlike LoadData, this keeps the full enum name, "Mastered" included.
                        actionItem.TypeString = battleActionType.ToString();
                        actionItem.Name = actionDef.Name;
                        actionItem.Description = actionDef.Description;
                    }
                }

                styleGroup.IsNew = styleGroup.Owned && !_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted(styleGroup.Id); //Checking owned and new items

                // Runs on every iteration, so Activated is recomputed across all groups once per
                // group.
                OnStyleChanged();
            }
        }
        
        /// <summary>
        /// Sets the loading flag, which OnShowInternal clears, before starting training on a later
        /// frame.
        /// </summary>
        [BindableMethod]
        public void TrainAction()
        {
            _viewModel.IsLoading = true;
            StartCoroutine(DoTrainAction());
        }

        private IEnumerator DoTrainAction()
        {
            //костыль для корректной отдачи пинга
            yield return null;

            var groupContext = _viewModel.StyleGroups.SelectedItem;
            // Stored so other code can read which group was being trained.
            SelectedTrainGroupContext = groupContext;
            // Requires a selected action; SetActionSelected selects the first one.
            groupContext.Style.Actions.SelectedItem.Train();
        }

        /// <summary>
        /// Does nothing while the new-player tutorial is at the Pass_mecanimation step; otherwise
        /// selects the first group whose style id matches and leaves the selection alone if none
        /// does.
        /// </summary>
        public void FocusOnStyle(string styleId)
        {
            if (_sharedLogicCore.Context.TutorialModule.CurrentStepOfMetaNewPlayerTutorial == MetaTutorialNewPlayersFlags.Pass_mecanimation){
                return;
            }
            
            for (var i = 0; i < _viewModel.StyleGroups.Count; i++)
            {
                var styleContext = _viewModel.StyleGroups.GetItem(i).Style;
                if (styleContext.StyleId == styleId)
                {
                    _viewModel.StyleGroups.SelectItem(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the three handlers added in Awake.
        /// </summary>
        private void OnDestroy()
        {
            _sharedLogicCore.Context.StyleModule.OnStyleChanged -= OnStyleChanged;
            _gambBbMediator.OnReturnFromBattle -= GambBbMediatorOnOnReturnFromBattle;
            _viewModel.StyleGroups.OnSelectionChange -= StyleGroupsOnOnSelectionChange;
        }

        /// <summary>
        /// Clears the unlock animation flag on every group with the given id.
        /// </summary>
        private void DisableUnlockAnimation(string selectedStyleGroupId)
        {
            foreach (var groupsItem in _viewModel.StyleGroups.Items)
            {
                if (groupsItem.Id == selectedStyleGroupId)
                {
                    groupsItem.AnimUnlock = false;
                }
            }
        }

        /// <summary>
        /// Clears the unlock particles on every group; called on hide and on GoBack.
        /// </summary>
        void DisableUnlockParticles()
        {
            foreach (var item in _viewModel.StyleGroups.Items)
            {
                item.ParticlesUnlock = false;
            }
        }

        /// <summary>
        /// Turns on both the unlock animation and particles for each group with the given id.
        /// </summary>
        void SetFirstTimeUnlockTrue(string styleId)
        {
            foreach (var groupsItem in _viewModel.StyleGroups.Items)
            {
                if (groupsItem.Id == styleId)
                {
                    groupsItem.AnimUnlock = true;
                    groupsItem.ParticlesUnlock = true;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first group with the given id, or -1 when none matches.
        /// </summary>
        int GetGroupIndex(string groupId)
        {
            for (var i = 0; i < _viewModel.StyleGroups.Count; i++)
            {
                if (groupId == _viewModel.StyleGroups.GetItem(i).Id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// A null id only logs an error and sets no flags; ShowFirstTimeGroup still shows the
        /// screen.
        /// </summary>
        private void SetFirstTimeUnlockGroup(string styleId)
        {
            if(styleId != null){
                SetFirstTimeUnlockTrue(styleId);
            }
            else{
                Debug.LogError("groupId may be empty");
            }
        }

        /// <summary>
        /// When the GUI reports it cannot go back, MainMenuScreen is shown as a popup before GoBack
        /// runs.
        /// </summary>
        [BindableMethod]
        public void GoBack()
        {
            if (!_gui.CanGoBack)
            {
                _gui.Show<MainMenuScreen>(GuiScreenType.Popup, false, true, false);
            }

            _gui.GoBack();

            DisableUnlockParticles();
        }

        /// <summary>
        /// Hiding the info panel also stops training on the selected style and deselects its
        /// action.
        /// </summary>
        [BindableMethod]
        public void SwitchInfo()
        {
            _viewModel.InfoVisible = !_viewModel.InfoVisible;
            if (!_viewModel.InfoVisible)
            {
                _viewModel.StyleGroups.SelectedItem.Style.IsTraining = false;
                _viewModel.StyleGroups.SelectedItem.Style.DeselectAction();
            }
        }

        [BindableMethod]
        public void SetActionSelected()
        {
            _viewModel.StyleGroups.SelectedItem.Style.Actions.SelectItem(0);
        }
        
        [BindableMethod]
        public void CloseMasteredPopup()
        {
            _viewModel.IsMasteredPopupVisible = false;
        }

        [BindableMethod]
        public void OpenMasteredPopup()
        {
            _viewModel.IsMasteredPopupVisible = true;
        }
        
        public void ShowInfo()
        {
            _viewModel.InfoVisible = true;
        }

        /// <summary>
        /// Stores the scroll flag and shows this screen through the GUI.
        /// </summary>
        public void Show(GuiScreenType type, bool keepScrollPosition = false)
        {
            _keepScrollPosition = keepScrollPosition;
            _gui.Show<StylesGroupsScreen>(type, false, true, false);
        }

        public void ShowFirstTimeGroup(string styleId, GuiScreenType type= GuiScreenType.Popup)
        {
            SetFirstTimeUnlockGroup(styleId);
            Show(type);
        }

        public void ShowFirstTimeStyle(string idStyle, GuiScreenType type= GuiScreenType.Popup)
        {
            ShowFirstTimeGroup(idStyle, type);
        }

        /// <summary>
        /// Sets Activated only on groups whose style id equals the module's current style id.
        /// </summary>
        void OnStyleChanged()
        {
            var id = _sharedLogicCore.Context.StyleModule.CurrentStyleId;

            for (var i = 0; i < _viewModel.StyleGroups.Count; i++)
            {
             
                var styleGroupContext = _viewModel.StyleGroups.GetItem(i);
                var styleContext = styleGroupContext.Style;
                styleContext.Activated = styleContext.StyleId == id;
            }
        }

        /// <summary>
        /// Only Hide and Show are handled; other screen events are ignored.
        /// </summary>
        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.Hide:
                    OnHideInternal();
                    break;

                case ScreenEvent.Show:
                    OnShowInternal();
                    break;
            }
        }

        void OnHideInternal()
        {
            DisableUnlockParticles();
        }

        void OnShowInternal()
        {
            _viewModel.IsLoading = false;
            // Mastered is rounded to the nearest integer for display, for example 3.6 shows as
            // "4".
            _viewModel.Mastered = Mathf.RoundToInt(_sharedLogicCore.Context.ItemCardModule.Mastered).ToString();
            UpdateData();
            TryToStartMetaTutorial();
        }

        /// <summary>
        /// The purchased id is ignored; every group is refreshed.
        /// </summary>
        void UpdateDataStyle(string id)
        {
            UpdateData();
        }

        private static void OnStyleStatesUpdated()
        {
            StyleStatesUpdated?.Invoke();
        }
        
        /// <summary>
        /// Picks the new-player or old-player tutorial path by whether the concentration tutorial
        /// is complete. The message events are looked up by key with an indexer, so a missing key
        /// throws. Each message's close callback marks its step passed, so the prompt is not
        /// repeated once that step is recorded.
        /// </summary>
        private void TryToStartMetaTutorial()
        {
            bool passTrainingStyleSteps = _tutorialModule.ConcentrationTutorialState == ConcentrationTutorialPassedState.Complete;

            //New player steps
            if(passTrainingStyleSteps){

                // Shown only between the Pass_mecanimation and Done_card_buy steps.
                if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Pass_mecanimation) &&
                    !_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Done_card_buy))
                {
                    MessageBoxScreen.ShowMessageEvent(
                        _sharedLogicCore.Defs.MessageEventsById["stage_1_city1_9"], () =>
                        {
                            _commandProcessor.ExecuteCommand(new CommandSetNewPlayerMetaTutorialStepPassed { flag = MetaTutorialNewPlayersFlags.Done_card_buy });
                            _fencingStats.LogTransitionStyleByTutorial();
                        });

                    //Show player styles button highlight
                    if (_sharedLogicCore.Context.LockerModule.IsLocked("styles_toolbar_button_highlight"))
                    {
                        var psScreen = _gui.Get<PlayerStatsScreen>();
                        psScreen.IsStylesButtonHighlighted = false;
                        psScreen.ResetStylesPanelToSelectedStyle();
                        _commandProcessor.ExecuteCommand(new CommandUnlockLocker {LockerId = "styles_toolbar_button_highlight"});
                    }
                }
            }
            //Old player steps
            else{

                // Shown until the Step3_cardPanel step is marked passed.
                if (!_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialOldPlayersFlags.Step3_cardPanel))
                {
                    MessageBoxScreen.ShowMessageEvent(
                        _sharedLogicCore.Defs.MessageEventsById["tutorial_old_players_6"], () =>
                        {
                            _commandProcessor.ExecuteCommand(new CommandSetOldPlayerMetaTutorialStepPassed
                                {flag = MetaTutorialOldPlayersFlags.Step3_cardPanel});
                        });
                }
            }
        }

    }
}
