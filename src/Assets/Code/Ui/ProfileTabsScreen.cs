/*
 * Hosts a three-tab profile area (profile, achievements, settings) that shows at most one tab
 * screen at a time through Gui. Every TabState change goes through ProcessNewState, which hides
 * the old tab's screen and then shows the new one; NotInitialized means no tab screen is shown.
 * Awake injects dependencies, binds a PlayerTabsContext to the UIRootContext and subscribes to
 * quest completion. OnEnable picks the starting tab one frame later, OnDisable closes all tabs and
 * OnDestroy unsubscribes. The unused-achievements flag is copied from the quest module on screen
 * show and on each completed quest.
 */
namespace Fencing
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using DG.Tweening;

    using global::UiData;

    using global::UI.Sources;

    using JetBrains.Annotations;

    using PestelLib.SharedLogic;
    using PestelLib.SharedLogic.Defs;
    using PestelLib.UI;

    using UnityDI;

    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(FencingToggleGroup))]
    public class ProfileTabsScreen : MonoBehaviour, IScreen, IReturnable
    {
        /// <summary>
        /// Created in Awake, so HasUnusedAchievements must not be read or set before Awake has run.
        /// </summary>
        private PlayerTabsContext _viewModel;

        /// <summary>
        /// Only ProcessNewState writes this field; the TabState setter never assigns it directly.
        /// </summary>
        private TabState _tabState;

        private FencingToggleGroup _toggleGroup;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private PestelLib.SharedLogicClient.CommandProcessor _commandProcessor;

        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        public ProfileTabsScreen()
        {
        }

        /// <summary>
        /// Tab requested for the next enable; SelecGroups consumes it and resets it to
        /// NotInitialized, so a request applies once.
        /// </summary>
        public TabState NextScreen { get; set; }

        public TabState TabState
        {
            get
            {
                return this._tabState;
            }

            set
            {
                this.ProcessNewState(value);
            }
        }

        public bool HasUnusedAchievements
        {
            get
            {
                return this._viewModel.HasUnusedAchievements;
            }

            set
            {
                this._viewModel.HasUnusedAchievements = value;
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            // Fills the [Dependency] fields; it must come first because the quest subscription
            // below reads _sharedLogicCore.
            ContainerHolder.Container.BuildUp(this);

            this._viewModel = new PlayerTabsContext();
            this.GetComponent<UIRootContext>().SetContext(this._viewModel);

            this._sharedLogicCore.Context.QuestModule.OnQuestCompleted += this.UpdateAchievementsIndicatioState;
            this._toggleGroup = this.GetComponent<FencingToggleGroup>();
        }

        [UsedImplicitly]
        private void Start()
        {
            this._viewModel.Model = this;
        }

        [UsedImplicitly, BindableMethod]
        public void GoBack()
        {
            // Tabs are closed before the dialog check, so with a dialog open the tab screens are
            // hidden but this screen stays open.
            this.CloseAllTabs();

            if (this._gui.AnyVisibleDialog)
            {
                return;
            }

            this._gui.GoBack();
            this._gui.Close<ProfileTabsScreen>();
        }

        [UsedImplicitly, BindableMethod]
        public void ShowProfile()
        {
            this.TabState = TabState.Profile;
        }

        [UsedImplicitly, BindableMethod]
        public void ShowAchievements()
        {
            this.TabState = TabState.Achievements;
            // Unlike ShowProfile and ShowSettings, this also moves the toggle selection to match
            // the tab.
            this._toggleGroup.SelectSecond();
        }

        [UsedImplicitly, BindableMethod]
        public void ShowSettings()
        {
            this.TabState = TabState.Settings;
        }
        public void SelectProfile(bool firstTime)
        {
            this._toggleGroup.SelectFirst();
            this.TabState = TabState.Profile;

            if (firstTime)
            {
                this._commandProcessor.ExecuteCommand(new S.CommandResetShowed());


                // On a first visit a coach hint is shown as well; its empty callback means nothing
                // runs when it is dismissed.
                MessageBoxScreen.ShowCoachHit("tutorial_profile_caption", "tutorial_profile_desc",
                    () => {},
                    nameof(MessageBoxEventScreen)
                );
            }
        }

        private void ProcessNewState(TabState newValue)
        {
            // Setting the current state again does nothing, so the same screen is not hidden and
            // shown again.
            if (this._tabState == newValue)
            {
                return;
            }


            // Hide the outgoing tab first; NotInitialized has no case, so leaving it hides
            // nothing. Example: Profile to Settings hides ProfileScreen, stores Settings, then
            // shows SettingsScreen.
            switch (this._tabState)
            {
                case TabState.Achievements:
                    this._gui.Hide<AchievementsScreen>(useTranslateAnimation: false);
                    break;
                case TabState.Profile:
                    this._gui.Hide<ProfileScreen>(useTranslateAnimation: false);
                    break;
                case TabState.Settings:
                    this._gui.Hide<SettingsScreen>(useTranslateAnimation: false);
                    break;
            }

            this._tabState = newValue;

            switch (newValue)
            {
                case TabState.Achievements:
                    this._gui.Show<AchievementsScreen>(GuiScreenType.Separate, isOverride: false);
                    break;
                case TabState.Profile:
                    this._gui.Show<ProfileScreen>(GuiScreenType.Separate, isOverride: false);
                    break;
                case TabState.Settings:
                    this._gui.Show<SettingsScreen>(GuiScreenType.Separate, isOverride: false);
                    break;
            }
        }

        private void CloseAllTabs()
        {
            this._toggleGroup.SetAllTogglesOff();

            // Goes through ProcessNewState, so the open tab screen is hidden and, as
            // NotInitialized has no show case, none is shown.
            this.TabState = TabState.NotInitialized;

        }

        private void OnEnable()
        {
            this.StartCoroutine(this.SelecGroups());

        }

        public IEnumerator SelecGroups()
        {
            // Unity resumes the coroutine on the next frame whatever boolean is yielded, so the
            // selection below runs one frame after enabling.
            yield return this._toggleGroup.TogglesCount > 0;
            this._toggleGroup.SelectFirst();

            // A pending NextScreen wins; otherwise the profile tab is the default.
            if (this.NextScreen != TabState.NotInitialized)
            {
                this.TabState = this.NextScreen;

                switch (this.NextScreen)
                {
                    case TabState.NotInitialized:
                        break;
                    case TabState.Profile:
                        this._toggleGroup.SelectFirst();
                        break;
                    case TabState.Achievements:
                        this._toggleGroup.SelectSecond();
                        break;
                    case TabState.Settings:
                        this._toggleGroup.SelectThird();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                this.NextScreen = TabState.NotInitialized;
            }
            else
            {
                this.TabState = TabState.Profile;
                this._toggleGroup.SelectFirst();
            }
        }

        /// <summary>
        /// The quest argument is ignored; its optional default lets one method serve as the
        /// OnQuestCompleted handler and also be called with no argument from OnScreenEvent.
        /// </summary>
        private void UpdateAchievementsIndicatioState(QuestDef quest = null)
        {
            this.HasUnusedAchievements = this._sharedLogicCore.Context.QuestModule.HasUnusedAchievements;
        }

        private void OnDisable()
        {
            this.CloseAllTabs();
        }

        private void OnDestroy()
        {
            // Pairs with the subscription in Awake, so the quest module stops calling back into
            // this destroyed screen.
            this._sharedLogicCore.Context.QuestModule.OnQuestCompleted -= this.UpdateAchievementsIndicatioState;
        }


        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                // Only Show refreshes the indicator; other events fall through and are ignored.
                case ScreenEvent.Show:
                    this.UpdateAchievementsIndicatioState();
                    break;

            }
        }
    }
}
