/*
 * Warms up GUI screens during loading by showing each one once and hiding it again. The
 * constructor fills two maps from screen type to GUI layer. Run adds the customization screen once
 * the MKGirlVisit tutorial step is passed, then starts a coroutine on the update provider. The
 * coroutine shows each screen from the first map invisibly, waits 0.1 s, hides it and restores its
 * alpha. It then shows and hides each screen from the second map in the same frame. Last, it shows
 * the tutorial loading screen, sets the preload flag and completes the task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PestelLib.SharedLogic;
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using PestelLib.Utils;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TaskUIPreload : Task
	{
		[Dependency]
		private Gui _gui;

		[Dependency]
		private UpdateProvider _updateProvider;

		[Dependency]
		private SharedLogicCore _sharedLogicCore;

		/// <summary>
		/// Screens here are preloaded one at a time, each held open for 0.1 s.
		/// </summary>
		private Dictionary<Type, GuiScreenType> _screenTypes;

		/// <summary>
		/// Screens here are shown and hidden in the same frame, with no wait.
		/// </summary>
		private Dictionary<Type, GuiScreenType> _instantScreenTypes;

		public TaskUIPreload()
		{
			Dictionary<Type, GuiScreenType> dictionary = new Dictionary<Type, GuiScreenType>();
			dictionary.Add(typeof(BankScreen), GuiScreenType.UI);
			dictionary.Add(typeof(CampaignMMXScreen), GuiScreenType.UI);
			dictionary.Add(typeof(CardRewardScreen), GuiScreenType.MessageWindow);
			dictionary.Add(typeof(BoosterRewardScreen), GuiScreenType.MessageWindow);
			dictionary.Add(typeof(FadeNonUIScreen), GuiScreenType.NonUI);
			dictionary.Add(typeof(RegistrationScreen), GuiScreenType.UI);
			dictionary.Add(typeof(ClubScreen), GuiScreenType.UI);
			dictionary.Add(typeof(StylesGroupsScreen), GuiScreenType.UI);
			dictionary.Add(typeof(PvpScreen), GuiScreenType.UI);
			dictionary.Add(typeof(Fencing.UI.Screens.BattleResultScreen.BattleResultScreen), GuiScreenType.UIBlackFadeAnimate);
			dictionary.Add(typeof(StartBattleScreen), GuiScreenType.UIBlackFadeAnimate);
			dictionary.Add(typeof(StartRoundScreen), GuiScreenType.UIBlackFadeAnimate);
			dictionary.Add(typeof(ReplayScreen), GuiScreenType.UIBlackFadeAnimate);
			dictionary.Add(typeof(BattleInputContainerScreen), GuiScreenType.NonUI);
			dictionary.Add(typeof(HUDScreen), GuiScreenType.NonUI);
			dictionary.Add(typeof(ShopCardsScreen), GuiScreenType.MessageWindow);
			dictionary.Add(typeof(LeaderboardScreen), GuiScreenType.UI);
			dictionary.Add(typeof(AchievementsScreen), GuiScreenType.MessageWindow);
			_screenTypes = dictionary;
			dictionary = new Dictionary<Type, GuiScreenType>();
			dictionary.Add(typeof(MessageBoxEventScreen), GuiScreenType.AdditionalServices);
			_instantScreenTypes = dictionary;
		}

		public override void Run()
		{
			ContainerHolder.Container.BuildUp(this);
			if (_sharedLogicCore.Context.TutorialModule.IsStepPassed(TutorialFlags.MKGirlVisit))
			{
				// The indexer is used instead of Add, so a second Run does not throw on a
				// duplicate key.
				_screenTypes[typeof(CustomizationScreen)] = GuiScreenType.UI;
			}

			// Run returns before preloading finishes. The coroutine calls OnComplete at its end.
			_updateProvider.StartCoroutine(HideScreens());
		}

		private IEnumerator HideScreens()
		{
			foreach (KeyValuePair<Type, GuiScreenType> screenType in _screenTypes)
			{
				Component screen = _gui.Show(screenType.Key, screenType.Value, true, false);
				// A screen without a CanvasGroup stays fully visible for its 0.1 s.
				CanvasGroup cg = screen.GetComponent<CanvasGroup>();
				if (cg != null)
				{
					cg.alpha = 0.0f;
				}
			
				// With 18 entries, or 19 with the customization screen, this loop takes at least
				// 1.8 s (1.9 s).
				yield return new WaitForSeconds(0.1f);
				_gui.Hide(screen.gameObject, true);
				if (cg != null)
				{
					// Alpha is restored after hiding, so the screen's next real show is visible.
					cg.alpha = 1.0f;
				}
			}

			foreach (KeyValuePair<Type, GuiScreenType> screenType in _instantScreenTypes)
			{
				Component screen = _gui.Show(screenType.Key, screenType.Value, true);

				_gui.Hide(screen.gameObject, true);
			}

			_gui.Show<TutorialLoadingScreen>(GuiScreenType.UI).SetLoading();

			// The flag is set before OnComplete, so anything reacting to completion already sees
			// it.
			GameInitState.UIPreloadedFinish = true;
			OnComplete(this);
		}
	}
}
