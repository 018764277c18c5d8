/*
 * Shop screen that hosts three modal sub-shops, for money, packages and cards, and keeps at most
 * one of them open through SetSubScreenActive. The static Show checks connectivity, and that the
 * billing service returned products, before opening it. On the Show event the screen picks a
 * sub-shop from one-shot flags, and the new-player tutorial may then force the money or cards shop
 * and hide tabs. Hide and close requests close all sub-shops.
 */
using System;
using Billing;
using DG.Tweening;
using PestelLib.Localization;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UI.Sources;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fencing
{
	public class BankScreen : AnimatedGuiScreen, IScreen, IReturnable
	{
		[Dependency] private IBilling _billing;
		[Dependency] private Money _money;

		[Dependency] private PestelLib.SharedLogic.Defs.Definitions _definitions;
		[Dependency] private LocalizationData _localizationData;
		[Dependency] private PestelLib.ServerClientUtils.NetworkState _networkState;
		[Dependency] private IFencingStats _fencingStats;
		[Dependency] private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
		[Dependency] private PestelLib.ServerClientUtils.SharedTime _sharedTime;
		
		[Dependency] private CommandProcessor _commandProcessor;

		[Dependency] private PestelLib.UI.Gui _gui;

		private BankContext _viewModel;
		private MessageBoxScreen _purchaseBlockScreen;
		private PestelLib.SharedLogic.Modules.TutorialModule _tutorialModule;

		
		#region IN_APP

		public bool AfterShowingSwithToMoney { get; set; }
		public bool AfterShowingSwithToCards { get; set; }

		#endregion

		/// <summary>
		/// Acts only on a change of state: it shows T when asked for it and it is not already
		/// showing, and hides it in the reverse case. Repeated calls with the same value do
		/// nothing.
		/// </summary>
		private void ProcessScreenShowing<T>(bool show, bool isShowed) where T : MonoBehaviour
		{
			if (show && !isShowed)
			{
				Gui.Show<T>(GuiScreenType.ModalDialog, isOverride: false);
			}
			else if (!show && isShowed)
			{
				Gui.Hide<T>();
			}
		}

		private void SetSubScreenActive(bool money, bool package, bool cards)
		{
			// The view model flags are read here before they are overwritten below; updating them
			// first would make every call look like no change. Example: moving from money to cards
			// hides the money shop (true to false) and shows the cards shop (false to true), while
			// the package shop is left alone.
			ProcessScreenShowing<Shop.MoneyShopScreen>(money, _viewModel.IsMoney);
			ProcessScreenShowing<Shop.PackageShopScreen>(package, _viewModel.IsPackage);
			ProcessScreenShowing<ShopCardsScreen>(cards, _viewModel.IsCards);
			// The new-cards badge is recomputed from the current shared time on every switch.
			_viewModel.HasNewCards = _sharedLogicCore.Context.ShopCardsModule.IsNewCards(_sharedTime.GetNowDateTime(false));
			_viewModel.IsPackage = package;
			_viewModel.IsMoney = money;
			_viewModel.IsCards = cards;
		}

		#region Buttons

		[BindableMethod]
		public void SwitchToMoneyShopScreen()
		{
			SetSubScreenActive(money: true, package: false, cards: false);
		}

		[BindableMethod]
		public void SwitchToCardsShopScreen()
		{
			SetSubScreenActive(money: false, package: false, cards: true);
		}

		[BindableMethod]
		public void SwitchToPackageShopScreen()
		{
			SetSubScreenActive(money: false, package: true, cards: false);
		}

		#endregion

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_viewModel = new BankContext(this);
			GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
			_tutorialModule = _sharedLogicCore.Context.TutorialModule;
		}

		private void Start()
		{
			_viewModel.RealAmount = _money.ViewModel;
		}

		#region Buttons

		[BindableMethod]
		public void Wait()
		{
			Gui.Hide(gameObject);
		}

		[BindableMethod]
		public void GoBack()
		{
			// Back is ignored while a dialog is open. With no history to return to, it falls back
			// to the main menu.
			if (Gui.AnyVisibleDialog) return;

			if (!Gui.CanGoBack)
			{
				Gui.Show<MainMenuScreen>(GuiScreenType.MainMenuScreen);
			}
			else
			{
				Gui.GoBack();
			}
		}

		#endregion

		#region Open Screen Specific Pages

		public static void ShowAtMoney()
		{
			Gui gui = ContainerHolder.Container.Resolve<Gui>();

			// The flag is set on the screen instance before it is shown, so the Show event handler
			// opens the money shop and then clears the flag.
			gui.Get<BankScreen>().AfterShowingSwithToMoney = true;
			Show(BankScreenSubType.None);
		}

		public static void Show(BankScreenSubType screenSubType = BankScreenSubType.None)
		{
			var networkState = ContainerHolder.Container.Resolve<PestelLib.ServerClientUtils.NetworkState>();

			// When offline, or when there are no products (null or an empty list), an error
			// message is shown instead of the bank. With BankScreenSubType.None no sub-shop is
			// chosen here, which leaves the choice to OnScreenEvent.
			if (!networkState.OfflineMode)
			{
				var billing = ContainerHolder.Container.Resolve<IBilling>();
				var products = billing.GetProducts();

				if (products != null && products.Count > 0)
				{
					var bankScreen = ContainerHolder.Container.Resolve<Gui>().Show<BankScreen>(GuiScreenType.MainMenuScreen, false, false);
					switch (screenSubType)
					{
						case BankScreenSubType.CardsShopScreen:
							bankScreen.SwitchToCardsShopScreen();
							break;
						case BankScreenSubType.PackageShopScreen:
							bankScreen.SwitchToPackageShopScreen();
							break;
						case BankScreenSubType.MoneyShopScreen:
							bankScreen.SwitchToMoneyShopScreen();
							break;
					}
				}
				else
				{
					MessageBoxScreen.Show("bank_store_error_caption", "bank_store_error_description", "unlock_yes");
				}
			}
			else
			{
				MessageBoxScreen.Show("bank_connection_error_caption", "bank_connection_error_description", "unlock_yes");
			}
		}

		#endregion

		public void OnScreenEvent(ScreenEvent evt)
		{
			switch (evt)
			{
				case ScreenEvent.Show:
					// The one-shot flags take priority in this order: money, then cards. With
					// neither set, the package shop opens. Each flag is cleared after use, so the
					// next show uses the default.
					if (AfterShowingSwithToMoney)
					{
						SwitchToMoneyShopScreen();
						AfterShowingSwithToMoney = false;
					}
					else if (AfterShowingSwithToCards)
					{
						SwitchToCardsShopScreen();
						AfterShowingSwithToCards = false;
					}
					else
					{
						SwitchToPackageShopScreen();
					}
					TryToStartMetaTutorial();
					break;

				case ScreenEvent.Hide:
					SetSubScreenActive(money: false, package: false, cards: false);
					break;

				case ScreenEvent.ActiveChanged:
					break;

				case ScreenEvent.BackPressed:
					break;

				case ScreenEvent.RequestToClose:
					SetSubScreenActive(money: false, package: false, cards: false);
					break;

				default:
					// Any value not handled above throws rather than being ignored.
					throw new ArgumentOutOfRangeException("evt", evt, null);
			}
		}
		
		public void TryToStartMetaTutorial()
		{
			// Only players whose concentration tutorial state is WasShowed get the shop steps;
			// everyone else sees all tabs.
			if (_tutorialModule.ConcentrationTutorialState == S.ConcentrationTutorialPassedState.WasShowed)
			{
				if (!_tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.MetaShopNextMoneyShop))
				{
					// First step: the money shop is forced, and the cards and package tabs stay
					// hidden until the step is marked passed.
					SwitchToMoneyShopScreen();
					_viewModel.IsCardsShopVisible = false;
					_viewModel.IsPackageShopVisible = false;
				}
				else if (_tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.MetaShopNextMoneyShop) &&
					!_tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.MetaShopNextCardsAndPackageShop))
				{
					SwitchToCardsShopScreen();
					_viewModel.IsCardsShopVisible = true;
					_viewModel.IsPackageShopVisible = true;

					// The toolbar highlight is cleared, its locker unlocked and the transition
					// logged only while that locker is still locked.
					if (_sharedLogicCore.Context.LockerModule.IsLocked("shop_toolbar_button_highlight"))
					{
						var playerStatsScreen = _gui.Get<PlayerStatsScreen>();
						playerStatsScreen.IsShopButtonHighlighted = false;

						_commandProcessor.ExecuteCommand(new S.CommandUnlockLocker
						{
							LockerId = "shop_toolbar_button_highlight",
						});

						_fencingStats.LogTransitionInShopByTutorial();
					}

					// The second step is marked passed and the shop buttons unlocked only inside
					// the message's callback, so this branch repeats on each showing of the bank
					// until that callback runs.
					MessageBoxScreen.ShowMessageEvent(_sharedLogicCore.Defs.MessageEventsById["tutorial_shop"], delegate
					{
						_commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed
						{
							flag = S.MetaTutorialNewPlayersFlags.MetaShopNextCardsAndPackageShop
						});

						_commandProcessor.ExecuteCommand(new S.CommandUnlockLocker
						{
							LockerId = "shop_buttons_lock",
						});
					});
				}
				else
				{
					_viewModel.IsCardsShopVisible = true;
					_viewModel.IsPackageShopVisible = true;
				}
			}
			else
			{
				_viewModel.IsCardsShopVisible = true;
				_viewModel.IsPackageShopVisible = true;
			}
		}
	}
}
