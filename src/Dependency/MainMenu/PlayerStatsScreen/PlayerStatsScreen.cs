/*
 * Drives a stats bar whose view-model, bound through UIRootContext, shows money, rating, player,
 * country, current style name, power and several indicator flags. Awake creates and binds the
 * view-model, injects dependencies and then subscribes to static and module events. Start adds the
 * identity and style handlers, and OnDestroy removes all of them. Each Show refills every field
 * and starts a once-per-second free-card check, which Hide stops. Button handlers open other
 * screens through Gui, while meta-tutorial flags decide which buttons are visible, highlighted or
 * blocked.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using JetBrains.Annotations;
using PestelLib.Localization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using ValbeVo;

using S;

using UiData;

using UnityDI;

using UnityEngine;


namespace Fencing
{
	public class PlayerStatsScreen : MonoBehaviour, IScreen
	{
		/// <summary>
		/// Keeps player power current when a card is equipped by reading the whole effects
		/// container rather than the equipped card.
		/// </summary>
		private void ItemCardModuleOnNewCardEquipped(ItemCardDef itemCardDef)
		{
			EffectsUpdated(_sharedLogicCore.Context.ItemCardModule.CardEffects);
		}

		/// <summary>
		/// These are filled by ContainerHolder.Container.BuildUp in Awake and are unset before that
		/// call.
		/// </summary>
		[Dependency] Money           _money           ;
		[Dependency] Rating          _rating          ;
		[Dependency] TutorialInfoDispatcher _tutorialInfoDispatcher;
		[Dependency] SharedLogicCore _sharedLogicCore ;
		[Dependency] SharedTime      _sharedTime      ;
		[Dependency] CommandProcessor _commandProcessor;
		[Dependency] Gui             _gui             ;
		[Dependency] IFencingStats   _fencingStats;
		[Dependency] LocalizationData _localization;

		/// <summary>
		/// Resolved under the "Player" key; its view-model is copied into the bound context on each
		/// show.
		/// </summary>
		[Dependency("Player"), UsedImplicitly] private Player         _player      ;

		/// <summary>
		/// Every public property below passes through to this, so it must be created (in Awake)
		/// before any of them is read or written.
		/// </summary>
		private PlayerStatsContext _viewModel;

		/// <summary>
		/// A single wait object is reused by every loop iteration instead of allocating one per
		/// tick.
		/// </summary>
		private readonly WaitForSeconds _waitForUpdateIndicatorState = new WaitForSeconds(FreeCardIndicatorUpdateTime);
		private Coroutine _freeCardIndicatorCoroutine;

		/// <summary>
		/// Tick interval, in seconds, for the free-card indicator check.
		/// </summary>
		private const float              FreeCardIndicatorUpdateTime  = 1f;
		private const string             FeedbackUrl                  = "https://feedback.example/form";

		/// <summary>
		/// Moment the next free card becomes available; it is copied from
		/// ShopCardsModule.TargetDateTime on show and after each expiry.
		/// </summary>
		private DateTime _freeCardRefreshTime;
		[NotNull]
		private System.TimeSpan TimeToRefreshFreeCard
		{
			get
			{
				// Target minus shared now is positive while waiting and negative once the moment
				// has passed, e.g. a target of 12:00:10 at 12:00:12 gives -2 s.
				var difference = _freeCardRefreshTime.Subtract(_sharedTime.GetNowDateTime());
				return difference;
			}
		}

		/// <summary>
		/// Writes go straight into the view-model so bindings update, and the getter reads the
		/// value back.
		/// </summary>
		public bool IsPlayerStatsBlocked
		{
			get
			{
				return _viewModel.IsPlayerStatsBlocked;
			}
			set
			{
				_viewModel.IsPlayerStatsBlocked = value;
			}
		}

		public bool IsStylesButtonHighlighted
		{
			get
			{
				return _viewModel.IsStylesPanelHighlighted;
			}
			set
			{
				_viewModel.IsStylesPanelHighlighted = value;
			}
		}

		public bool IsShopButtonHighlighted
		{
			get
			{
				return _viewModel.IsShopPanelHighlighted;
			}
			set
			{
				_viewModel.IsShopPanelHighlighted = value;
			}
		}

		/// <summary>
		/// Refreshed from QuestModule by UpdateProfileIndicatioState on show and on each quest
		/// completion.
		/// </summary>
		public bool HasUnusedAchievements
		{
			get
			{
				return _viewModel.HasUnusedAchievements;
			}
			set
			{
				_viewModel.HasUnusedAchievements = value;
			}
		}

		/// <summary>
		/// Cached in Awake after BuildUp; every tutorial check in this class reads it.
		/// </summary>
		private TutorialModule _tutorialModule;

		/// <summary>
		/// Reading this property also shows a tutorial message box whenever it returns true.
		/// </summary>
		public bool IsButtonBlockedByMetaTutorial
		{
			get
			{
				// With the concentration tutorial passed, the new-player flow applies: buttons are
				// blocked while the customization screen is on top between steps 4 and 5, or
				// between steps 10 and 11.
				if (_tutorialModule.ConcentrationTutorialState == ConcentrationTutorialPassedState.Passed)
				{
					if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step4)
						&& !_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step5)
						&& _gui.TopScreen == _gui.Get<CustomizationScreen>())
					{
						MessageBoxScreen.ShowMessageEvent(_sharedLogicCore.Defs.MessageEventsById["stage_1_city1_5"]);
						return true;
					}

					if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step10)
						&& !_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step11)
						&& _gui.TopScreen == _gui.Get<CustomizationScreen>())
					{
						MessageBoxScreen.ShowMessageEvent(_sharedLogicCore.Defs.MessageEventsById["stage_1_city1_12"]);
						return true;
					}
				}
				else
				{
					// Otherwise the old-player flow blocks only while its current step is Step2
					// and the customization screen is on top.
					if (_tutorialModule.CurrentStepOfMetaOldPlayerTutorial == MetaTutorialOldPlayersFlags.Step2
						&& _gui.TopScreen == _gui.Get<CustomizationScreen>())
					{
						MessageBoxScreen.ShowMessageEvent(_sharedLogicCore.Defs.MessageEventsById["stage_1_city1_5"]);
						return true;
					}
					return false;
				}
				return false;
			}
		}
				private void Awake()
		{
			// The view-model is created and bound first so the pass-through properties work;
			// BuildUp then fills the fields the subscriptions below dereference.
			_viewModel = new PlayerStatsContext();
			IsPlayerStatsBlocked = false;
			
			var rootContext = GetComponent<UIRootContext>();
			rootContext.SetContext(_viewModel);

			ContainerHolder.Container.BuildUp(this);
			_tutorialModule = _sharedLogicCore.Context.TutorialModule;

			// Static event subscriptions outlive this object unless OnDestroy removes them.
			ItemCardModule.PlayerEffectsUpdated      += EffectsUpdated;
			ItemCardModule.SlotStatesUpdated         += UpdateCustomizationIndicatorState;
			StylesGroupsScreen.StyleStatesUpdated    += UpdateStyleIndicatorState;
			StyleModule.StyleOpened                  += UpdateStyleIndicatorState;
			_sharedLogicCore.Context.QuestModule.OnQuestCompleted += UpdateProfileIndicatioState;
		 _gui.OnScreenEvent += UpdateTopButtons;

		 _sharedLogicCore.Context.ItemCardModule.NewCardEquipped += ItemCardModuleOnNewCardEquipped;
		}

		private void Start()
		{
			// Name and country changes share one handler that refreshes both fields.
			_sharedLogicCore.Context.PlayerIdentity.OnChangePlayerName    += OnPlayerInfoChanged;
			_sharedLogicCore.Context.PlayerIdentity.OnChangePlayerCountry += OnPlayerInfoChanged;
			_sharedLogicCore.Context.StyleModule.OnStyleChanged += OnStyleChanged;
		}

		private void OnDestroy()
		{
			// Returns early when dependencies were never injected, because every unsubscribe below
			// dereferences an injected field.
			if(_gui == null)
				return;

			_sharedLogicCore.Context.ItemCardModule.NewCardEquipped       -= ItemCardModuleOnNewCardEquipped;
			_sharedLogicCore.Context.PlayerIdentity.OnChangePlayerName    -= OnPlayerInfoChanged;
			_sharedLogicCore.Context.PlayerIdentity.OnChangePlayerCountry -= OnPlayerInfoChanged;
			_sharedLogicCore.Context.StyleModule.OnStyleChanged           -= OnStyleChanged;
			_sharedLogicCore.Context.QuestModule.OnQuestCompleted         -= UpdateProfileIndicatioState;
			ItemCardModule.PlayerEffectsUpdated   -= EffectsUpdated;
			ItemCardModule.SlotStatesUpdated      -= UpdateCustomizationIndicatorState;
			StylesGroupsScreen.StyleStatesUpdated -= UpdateStyleIndicatorState;
			StyleModule.StyleOpened               -= UpdateStyleIndicatorState;
			_gui.OnScreenEvent              -= UpdateTopButtons;
		}

		public void OnScreenEvent(ScreenEvent screenEvent)
		{
			// Hide and hide-without-animation both stop the indicator loop; other events are
			// ignored.
			switch (screenEvent)
			{
				case ScreenEvent.Show:
					OnScreenShown();
					break;
				case ScreenEvent.Hide:
					PopupClosed();
					break;
				case ScreenEvent.OnHideWithoutAnimation:
					PopupClosed();
					break;
			}
		}

		private void OnScreenShown()
		{
			_viewModel.Money    = _money.ViewModel;
			_viewModel.Rating   = _rating.ViewModel;
			_viewModel.Model    = this;
			_viewModel.Player   = _player.ViewModel;
			_viewModel.CountryId= _sharedLogicCore.Context.Queries.Country;

			UpdateProfileIndicatioState();
			// First throws if no style def matches the current style id.
			_viewModel.CurrentStyleName = _sharedLogicCore.Defs.Styles.First(x => x.Id == _sharedLogicCore.Context.StyleModule.CurrentStyleId).Name;
			EffectsUpdated(_sharedLogicCore.Context.ItemCardModule.CardEffects);
			
			UpdateCustomizationIndicatorState();
			UpdateStyleIndicatorState();
			UpdateRefreshFreeCardTime();
			UpdateTopButtonsVisibility();

			// Stopping a running loop first keeps at most one indicator coroutine if Show arrives
			// twice without a Hide.
			if (_freeCardIndicatorCoroutine != null)
				StopCoroutine(_freeCardIndicatorCoroutine);
			_freeCardIndicatorCoroutine = StartCoroutine(UpdateFreeCardIndicator());
		}

		private void PopupClosed()
		{
			// When no loop is running there is nothing to stop; clearing the field lets the next
			// show start a fresh loop.
			if (_freeCardIndicatorCoroutine == null)
				return;

			StopCoroutine(_freeCardIndicatorCoroutine);
			_freeCardIndicatorCoroutine = null;
		}

		private void UpdateTopButtonsVisibility()
		{
			// During the new-player flow each top button appears only after its step: shop after
			// Step1, power after Step5 and style info after Step8. In every other state all three
			// are shown.
			if (_tutorialModule.ConcentrationTutorialState == ConcentrationTutorialPassedState.Passed)
			{
				_viewModel.IsShowStyleInfo   = _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step8);
				_viewModel.IsShowPlayerPower = _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step5);
				_viewModel.IsShowShop        = _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step1);
			}
			else 
			{
				_viewModel.IsShowStyleInfo   = true;
				_viewModel.IsShowPlayerPower = true;
				_viewModel.IsShowShop        = true;
			}
		}

		/// <summary>
		/// Runs on every Gui screen event, so visibility and the styles tutorial are rechecked
		/// whenever any screen changes.
		/// </summary>
		private void UpdateTopButtons(GameObject screen, ScreenEvent screenEvent)
		{
			UpdateTopButtonsVisibility();
			TryToStartMetaTutorial();
		}

		private void UpdateCustomizationIndicatorState()
		{
			var slots                     = _sharedLogicCore.Context.ItemCardModule.SlotStates;
			// The indicator is on if any slot is marked new and off when there are no slots.
			_viewModel.IsShowCustomizationIndicator = slots.Any(x => x.IsNew);
		}

		private void UpdateStyleIndicatorState()
		{
			// если в списке стилей есть хотя бы один предмет, который только открылся - отображаем индикатор
			bool result = false;
			// A style lights the indicator when it is Opened and not yet spotted; the loop stops
			// at the first match, and First throws if a def has no state entry.
			List<ItemStyle> styleModuleStates = _sharedLogicCore.Context.StyleModule.GetStateStyles;
			foreach (var style in _sharedLogicCore.Defs.Styles)
			{
				if(!_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted(style.Id) &&
					styleModuleStates.First(x => x.Id == style.Id).StateStyle == ItemStyleState.Opened)
				{
					result = true;
					break;
				}
			}
			_viewModel.IsShowStyleIndicator = result;
		}

		private void UpdateRefreshFreeCardTime()
		{
			_freeCardRefreshTime = _sharedLogicCore.Context.ShopCardsModule.TargetDateTime;
		}

		/// <summary>
		/// Runs until OnScreenShown or PopupClosed stops it, checking once every
		/// FreeCardIndicatorUpdateTime seconds.
		/// </summary>
		private IEnumerator UpdateFreeCardIndicator()
		{
			while (true)
			{
				CheckFreeCardState();
				yield return _waitForUpdateIndicatorState;
			}
		}

		private void CheckFreeCardState()
		{
			// Checked only after meta step 13 or a skipped concentration tutorial; before that the
			// indicator keeps its last value.
			if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step13)
				|| _tutorialModule.ConcentrationTutorialState == ConcentrationTutorialPassedState.Skipped)
			{
				// Once the refresh time has passed, the indicator turns on and the target is
				// re-read; if the shop has moved it into the future, the next tick turns the
				// indicator off.
				var showIndicator = TimeToRefreshFreeCard < TimeSpan.Zero;
				_viewModel.IsShowFreeCardIndicator = showIndicator;
				if (showIndicator)
				{
					UpdateRefreshFreeCardTime();
				}
			}
		}

		private void OnStyleChanged()
		{
			_viewModel.CurrentStyleName = _sharedLogicCore.Defs.Styles.First(x => x.Id == _sharedLogicCore.Context.StyleModule.CurrentStyleId).Name;
		}

		private void OnPlayerInfoChanged()
		{
			_viewModel.CountryId = _sharedLogicCore.Context.Queries.Country;
			_viewModel.Player.Name = _sharedLogicCore.Context.PlayerIdentity.PlayerName;
		}

		private void EffectsUpdated(CardEffectsContainer container)
		{
			_viewModel.PlayerPower = container.Power;
		}

		/// <summary>
		/// The default parameter lets the same method serve as the OnQuestCompleted handler and as
		/// a plain call; the quest def is ignored.
		/// </summary>
		private void UpdateProfileIndicatioState(QuestDef def = null)
		{
			HasUnusedAchievements = _sharedLogicCore.Context.QuestModule.HasUnusedAchievements;
		}
		
		[BindableMethod, UsedImplicitly]
		public void GoToCustomizationScreen()
		{
			// Does nothing when customization is already on top, and unlike the other buttons it
			// skips the tutorial block check.
			if(_gui.TopScreen is CustomizationScreen)
				return;
			
			_gui.Show<CustomizationScreen>(GuiScreenType.Temporary, false, true, true);
			_gui.ClearRepeatingShortcutsInStack(typeof(MainMenuScreen).Name, typeof(CampaignMMXScreen).Name);

			// The transition is logged only after the screen has been shown.
			_fencingStats.LogTransitionInEquipment(Transition.OfToolBar);
		}


		[BindableMethod, UsedImplicitly]
		public void GoToStyleGroupScreen()
		{
			// блокируем нажатие кнопки, когда мы на обучении
			if (IsButtonBlockedByMetaTutorial)
				return;

			_gui.Show<StylesGroupsScreen>(GuiScreenType.Temporary, false, true, true);
			_gui.ClearRepeatingShortcutsInStack(typeof(MainMenuScreen).Name, typeof(CampaignMMXScreen).Name);

			_fencingStats.LogTransitionInStyle(Transition.OfToolBar);
		}

		[BindableMethod, UsedImplicitly]
		public void OpenBank()
		{
			// блокируем нажатие кнопки, когда мы на обучении
			if (IsButtonBlockedByMetaTutorial)
				return;

			// блокируем нажатие, пока идёт загрузка экрана
			if (SceneLoader.IsLoading)
				return;
			
			BankScreen.Show();

			_fencingStats.LogTransitionInShop(Transition.OfToolBar);
		}

		[BindableMethod, UsedImplicitly]
		public void OpenProfile()
		{
			// блокируем нажатие, пока идёт загрузка экрана
			if (SceneLoader.IsLoading)
				return;

			// блокируем нажатие кнопки, когда мы в туториале
			if (IsButtonBlockedByMetaTutorial)
				return;
			
			// Computed before showing: the profile opens on achievements until FightTutor15
			// passes, and ExecuteTutorialOpenedCommand then marks that flag.
			bool setAchievements = !_tutorialModule.IsStepPassed(TutorialFlags.FightTutor15);
			
			var profileTabsScreen = _gui.Get<ProfileTabsScreen>();
			// When the profile is already active, nothing is shown and the tutorial command is not
			// sent again.
			if (profileTabsScreen != null && profileTabsScreen.gameObject.activeSelf)
				return;

			profileTabsScreen = _gui.Show<ProfileTabsScreen>(GuiScreenType.Temporary, false, true, true);
			profileTabsScreen.SelectProfile(setAchievements);

			_gui.ClearRepeatingShortcutsInStack(typeof(MainMenuScreen).Name);

			ExecuteTutorialOpenedCommand();
		}

		private void ExecuteTutorialOpenedCommand()
		{
			// The flag passed here is the same one OpenProfile checks to decide whether to select
			// achievements.
			_commandProcessor.ExecuteCommand(new CommandTutorInfoPassed() {Flag = TutorialFlags.FightTutor15}, null);
		}
		
		[BindableMethod, UsedImplicitly]
		public void OnClickLevel()
		{
			MessageBoxScreen.Show("stats_rating", "stats_rating_desc", "common_yes", string.Empty, () => { });
		}
		
		[BindableMethod, UsedImplicitly]
		public void ShowInfo()
		{
			_tutorialInfoDispatcher.DetectScreenAndShowInfo(false);
		}

		[BindableMethod, UsedImplicitly]
		public void ShowFeedback()
		{
			Application.OpenURL(FeedbackUrl);
		}

		// обучение
		public void StartMetaTutorialStyles()
		{
			// Replaces the style name with a localized tutorial label;
			// ResetStylesPanelToSelectedStyle restores the real name.
			_viewModel.CurrentStyleName      = _localization.Get("main_menu_moves");
			_viewModel.IsStylesPanelHighlighted = true;
		}

		public void StartMetaTutorialShop()
		{
			_viewModel.IsShopPanelHighlighted = true;
		}

		public void ResetStylesPanelToSelectedStyle()
		{
			OnStyleChanged();	
			//сбрасываем наложенные данные после туториала
		}
		
		
		/// <summary>
		/// The styles highlight starts only between steps 8 and 9 of the new-player flow, and only
		/// while its locker key is still locked.
		/// </summary>
		private void TryToStartMetaTutorial()
		{
			// начинаем обучение со стилями
			if (_sharedLogicCore.Context.TutorialModule.ConcentrationTutorialState == ConcentrationTutorialPassedState.Passed &&
				_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step8) &&
				!_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.Step9) &&
				_sharedLogicCore.Context.LockerModule.IsLocked("styles_toolbar_button_highlight"))
				StartMetaTutorialStyles();
		}
	}
}
