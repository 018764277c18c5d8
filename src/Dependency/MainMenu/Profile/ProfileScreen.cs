/*
 * Fills a profile view-model with battle statistics, favourites, country and login states each
 * time the object is enabled, and handles the rename, country and login buttons. Awake injects
 * dependencies, binds the context and subscribes to Facebook login events, and OnEnable subscribes
 * to identity changes. Each login button sets an in-progress flag first, and the result callback
 * clears it and stores the resulting state.
 */
using System.Linq;
using FacebookIntegration;
using JetBrains.Annotations;
using PestelLib.SharedLogic;
using PestelLib.Localization;
using PestelLib.UI;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using PlayGamesIntegration;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class ProfileScreen : MonoBehaviour
	{
		[UsedImplicitly] private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_viewModel = new ProfileScreenContext(this);
			
			var rootContext = GetComponent<UIRootContext>();
			rootContext.SetContext(_viewModel);

			_facebookLogin.OnLogin += LoginInChanged;
			_facebookLogin.OnLogout += LoginInChanged;
		}

		[UsedImplicitly] private void OnEnable()
		{
			PlayerStatisticsModule statistics = _sharedLogicCore.Context.PlayerStatisticsModule;
			// Battles and wins add the PvE and PvP counts, and zero battles give 0 percent, which
			// avoids dividing by zero. The integer division runs before rounding, e.g. 2 wins of 3
			// battles gives 200 / 3 = 66.
			int                    totalBattles = statistics.WinStatistics.TotalPVEBattles + statistics.WinStatistics.TotalPVPBattles;
			int                    totalWins    = statistics.WinStatistics.WinsInPVE      + statistics.WinStatistics.WinsInPVP;
			int                    winPercent   = totalBattles == 0 ? 0 : Mathf.RoundToInt(totalWins * 100 / totalBattles);

			_viewModel.Name              = _sharedLogicCore.Context.PlayerIdentity.PlayerName;
			_viewModel.TotalBattles      = totalBattles;
			_viewModel.BestWinStreak     = statistics.WinStatistics.MaxWinStreak;
			_viewModel.TotalMoney        = statistics.TotalMoney;
			_viewModel.WinPercent        = winPercent;
			// Favourite ids come from GetFavoritesValue; First throws if an id has no matching
			// def.
			_viewModel.FavoriteGroupStyle= _definitions.Styles.First(x => x.Id == GetFavoritesValue(FavoriteType.Styles)).Name;
			_viewModel.FavoriteWeapon    = _definitions.WeaponDefs.First(x => x.Id == GetFavoritesValue(FavoriteType.Weapon)).Name;
			_viewModel.BannerId          = _sharedLogicCore.Context.Queries.Country;

			_sharedLogicCore.Context.PlayerIdentity.OnChangePlayerName    += PlayerIdentityOnOnChangeName;
			_sharedLogicCore.Context.PlayerIdentity.OnChangePlayerCountry += PlayerIdentityOnPlayerCountry;

			_viewModel.IsLoggingInFB = false;
			_viewModel.IsLoggingInGooglePlay = false;
			_viewModel.IsLoggedInFB = FacebookWrapper.IsLoggedIn;
			// Google Play and Game Center are available on their own platforms and always in the
			// editor, while Game Center login is always shown as off.
			_viewModel.IsGooglePlayAvailable = Application.platform == RuntimePlatform.Android || Application.isEditor;
			_viewModel.IsGameCenterAvailable = Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor;
			_viewModel.IsLoggingInGooglePlay = false;
			_viewModel.IsLoggingInGameCenter = false;
			_viewModel.IsLoggedInGooglePlay = _playGamesController.IsAuthenticated;
			_viewModel.IsLoggedInGameCenter = false;
		}

		private ProfileScreenContext _viewModel;

		[Dependency] private Gui                    _gui;
		[Dependency] private FacebookLogin          _facebookLogin;
		[Dependency] private SharedLogicCore        _sharedLogicCore;
		[Dependency] private LocalizationData       _localizationData;
		[Dependency] private Definitions            _definitions;
		[Dependency] private PlayGamesController    _playGamesController;

		private void PlayerIdentityOnOnChangeName()
		{
			_viewModel.Name = _sharedLogicCore.Context.PlayerIdentity.PlayerName;
		}

		private void PlayerIdentityOnPlayerCountry()
		{
			_viewModel.BannerId = _sharedLogicCore.Context.PlayerIdentity.PlayerCountry;
		}

		[BindableMethod, UsedImplicitly]
		public void RenameCharacter()
		{
			// Rename and country changes come back through the identity events subscribed in
			// OnEnable.
			_gui.Show<NameChangeScreen>(GuiScreenType.Persistent, false, true, false);
		}

		[BindableMethod, UsedImplicitly]
		public void ChangeCountry()
		{
			_gui.Show<ChangeCountryScreen>(GuiScreenType.Persistent, false, true, false);
		}

		[BindableMethod, UsedImplicitly]
		public void ChangeAvatar()
		{
		}

		[BindableMethod, UsedImplicitly]
		public void FBLogin()
		{
			// Acts as a toggle: when logged in, a tap logs out and clears both flags; otherwise it
			// marks login as in progress.
			if (FacebookWrapper.IsLoggedIn)
			{
				_facebookLogin.FBLogout();
				_viewModel.IsLoggedInFB = _viewModel.IsLoggingInFB = false;
			}
			else
			{
				_viewModel.IsLoggingInFB = true;
				// Success and failure both run the same callback, because the real state is read
				// back from FacebookWrapper.
				_facebookLogin.FBLogin(() => FaceboolLoginResult(), () => FaceboolLoginResult());
			}
		}

		private void FaceboolLoginResult()
		{
			_viewModel.IsLoggedInFB = FacebookWrapper.IsLoggedIn;
			_viewModel.IsLoggingInFB = false;
		}

		private void LoginInChanged()
		{
			_viewModel.IsLoggedInFB = FacebookWrapper.IsLoggedIn;
		}

		[BindableMethod, UsedImplicitly]
		public void GooglePlayLogin()
		{
			// The in-progress flag stays set until OnPlayGamesLoginResult runs.
			_viewModel.IsLoggingInGooglePlay = true;
			_playGamesController.Login(OnPlayGamesLoginResult, false);
		}

		[BindableMethod, UsedImplicitly]
		public void GooglePlayLogout()
		{
			_playGamesController.Logout();
			_viewModel.IsLoggedInGooglePlay = _viewModel.IsLoggingInGooglePlay = false;
		}

		void OnPlayGamesLoginResult(bool success)
		{
			_viewModel.IsLoggedInGooglePlay = success;
			_viewModel.IsLoggingInGooglePlay = false;
		}

		private void OnDestroy()
		{
			_sharedLogicCore.Context.PlayerIdentity.OnChangePlayerName    -= PlayerIdentityOnOnChangeName;
			_facebookLogin.OnLogin -= LoginInChanged;
			_facebookLogin.OnLogout -= LoginInChanged;
		}

		/// <summary>
		/// Returns the id with the highest count, or a fixed default id when no statistics are
		/// recorded; any other type gives null.
		/// </summary>
		private string GetFavoritesValue(FavoriteType type)
		{
			switch (type)
			{
				case (FavoriteType.Styles) :
					{
						var styles = _sharedLogicCore.Context.PlayerStatisticsModule.PlayerStatistics.Styles;
						if (styles.Count == 0)
							return "classic";

						return _sharedLogicCore.Context.PlayerStatisticsModule.GetNameStructWithMaxCount(styles);
					}
				case (FavoriteType.Weapon) :
					{
						var weapons = _sharedLogicCore.Context.PlayerStatisticsModule.PlayerStatistics.Weapons;
						if (weapons.Count == 0)
							return "foil_05";

						return _sharedLogicCore.Context.PlayerStatisticsModule.GetNameStructWithMaxCount(weapons);
					}
				default :
					return null;
			}
		}
	}
}
