/*
 * Shows one-time coach hints for menu screens and battles and records each shown hint as a passed
 * tutorial step. Awake builds three tables: screen type to tutorial flag, screen type to hint key,
 * and campaign event type to tutorial flag. Dependencies are injected only in Start.
 * DetectScreenAndShowInfo chooses between the round hint and the hint for the first active menu
 * screen. All hints go through ShowInfoWindow, which sends the pass command only when a flag is
 * given, and IsShown asks the tutorial module whether a step has already passed.
 */
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using PestelLib.Utils;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TutorialInfoDispatcher : MonoBehaviour
	{
        private Dictionary<Type, S.TutorialFlags> _flags;
		private Dictionary<Type, string> _screenHints;
		private Dictionary<S.CampaignEventType, S.TutorialFlags> _battleHints;

        [Dependency] private GameBBMediator _gameMediator = null;
        [Dependency] private Gui _gui = null;
        [Dependency] private SharedLogicCore _sharedLogicCore = null;
        [Dependency] private CommandProcessor _commandProcessor = null;
        [Dependency] private DefinitionsComponent _definitions = null;

        // The battle actions' definitions, looked up by type.
        public DefinitionsComponent ActionsDatabase
        {
            get { return _definitions; }
        }

        // The tutorial round being fought, if any.
        public TutorialRoundBase Battle1X1Tutorial
        {
            get { return _gameMediator.RoundLogic as TutorialRoundBase; }
        }

        private void Awake()
        {
            // A screen type gets a hint only if it appears in both this table and _screenHints,
            // which list the same six types.
            _flags = new Dictionary<Type, S.TutorialFlags>()
            {
                { typeof(MainMenuScreen), S.TutorialFlags.MAIN_MENU  },
                { typeof(PvpScreen), S.TutorialFlags.PVP_MENU },
                { typeof(CustomizationScreen), S.TutorialFlags.CUSTOMIZATION },
                { typeof(StylesGroupsScreen), S.TutorialFlags.REPERTOIRE_SCREEN },
                { typeof(ClubScreen), S.TutorialFlags.CLUB_SCREEN },
                { typeof(AchievementsScreen), S.TutorialFlags.ACHIEVEMENTS }
            };
            
            _screenHints = new Dictionary<Type, string>(){
                { typeof(MainMenuScreen), "tutorial_temp_main_menu"  },
                { typeof(PvpScreen), "tutorial_temp_pvp_menu" },
                { typeof(CustomizationScreen), "tutorial_temp_customization" },
                { typeof(StylesGroupsScreen), "tutorial_temp_repertoire_screen" },
                { typeof(ClubScreen), "tutorial_temp_club_screen" },
                { typeof(AchievementsScreen), "tutorial_temp_achievements_screen" }
            };
            
            _battleHints = new Dictionary<S.CampaignEventType, S.TutorialFlags>(){
                { S.CampaignEventType.TutorialSinglePlay, S.TutorialFlags.SINGLE_FIGHT },
                { S.CampaignEventType.TutorialDoublePlay, S.TutorialFlags.DOUBLE_FIGHT },
                { S.CampaignEventType.TutorialAttacks, S.TutorialFlags.ATTACKS_FIGHT },
                { S.CampaignEventType.TutorialAttacksWithEnergy, S.TutorialFlags.ATTACKS_WITH_ENERGY_FIGHT },
                { S.CampaignEventType.TutorialFightBasics, S.TutorialFlags.FIGHT_BASICS },
                { S.CampaignEventType.TutorialFightSpecialAction, S.TutorialFlags.FIGHT_SPECIAL_ACTION },
                { S.CampaignEventType.TrainingBlock, S.TutorialFlags.BLOCK_FIGHT },
                { S.CampaignEventType.TrainingStoss, S.TutorialFlags.STOSS_FIGHT }
            };
        }

		/// <summary>
		/// Methods that use the injected fields must not run before this injection.
		/// </summary>
		private void Start()
		{
			ContainerHolder.Container.BuildUp(this);
		}

        /// <summary>
        /// Inside a round this always shows the round hint and returns true. Outside a round it
        /// returns whether a menu hint was shown.
        /// </summary>
        public bool DetectScreenAndShowInfo(bool checkIfFirst = false, Action onComplete = null)
        {
            if (_gameMediator.RoundLogic != null)
            {
                return ShowRoundInfo(onComplete);
            }
                
            return ShowMenuInfo(checkIfFirst, onComplete);
        }

        /// <summary>
        /// The hint is chosen by the compile-time type T1, not by the runtime type of screen, so
        /// passing a screen typed as a base class finds no hint.
        /// </summary>
        public void ShowScreenHint<T1>(T1 screen, bool checkIfFirst = true)
        {
            Type type = typeof(T1);
            ShowScreenHint(type, checkIfFirst, null);
        }

        /// <summary>
        /// Returns false for types missing from either table, or when checkIfFirst is set and the
        /// step has already passed. The caption key adds "_caption", as in
        /// "tutorial_temp_main_menu_caption".
        /// </summary>
        public bool ShowScreenHint(Type type, bool checkIfFirst = true, Action onComplete = null)
        {
            if (!_screenHints.ContainsKey(type))
            {
                return false;
            }

            if (!_flags.ContainsKey(type))
            {
                Debug.LogError("No flag for tutorial");
                return false;
            }

            S.TutorialFlags flag = _flags[type];
            string descritption = _screenHints[type];
                    
            if (checkIfFirst && IsShown(flag))
            {
                return false;
            }

            ShowInfoWindow(flag, descritption, descritption + "_caption", onComplete);
            return true;
        }

		/// <summary>
		/// Tutorial rounds get no hint here. For other rounds, the UI timescale is set to 0 while
		/// the hint is up and back to 1 when it closes.
		/// </summary>
		public void ShowBattleInfo(bool checkIfFirst)
        {
            var battleType = _gameMediator.CurrentLevel.Def.EventType;
            
            if (_gameMediator.RoundLogic.IsTutorial())
            {
                return;
            }

            if (!_battleHints.ContainsKey(battleType))
            {
                Debug.LogError("No hint for event: " + battleType);
                return;
            }

            if (checkIfFirst && IsShown(_battleHints[battleType]))
            {
                return;
            }

            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.UI, 0f);
            // The enum name forms the key, as in "tutorial_temp_TrainingBlock".
            string description = "tutorial_temp_" + battleType;

            ShowInfoWindow(null, description, "tutorial_temp_in_fight_caption", (Action)( () =>
            {
                TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.UI, 1f);
            }));
            // The flag is sent here rather than through ShowInfoWindow, which is given null, and
            // it is sent as soon as the window opens.
            _commandProcessor.ExecuteCommand(new S.CommandTutorInfoPassed { Flag = _battleHints[battleType] });
        }

        // Shows a hint about a battle action, holding the time while it is up when the data asks for it.
        public void ShowInfo(TutorialData data)
        {
            if (data.PauseTime)
            {
                TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.UI, 0f);
            }

            ShowInfoWindow(null, data.DescriptionKey, "tutorial_temp_in_fight_caption", () =>
            {
                if (data.PauseTime)
                {
                    TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.UI, 1f);
                }
            });
        }

        /// <summary>
        /// Marks IN_FIGHT as passed every time, with no check whether it was shown before.
        /// </summary>
        public bool ShowRoundInfo(Action onComplete = null)
        {
            string description = "tutorial_temp_" + _gameMediator.CurrentLevel.Def.EventType;
            
            ShowInfoWindow(S.TutorialFlags.IN_FIGHT, description, "tutorial_temp_in_fight_caption", onComplete);
            
            return true;
        }

		/// <summary>
		/// Checks the screens in a fixed order and takes the first one active, so MainMenuScreen
		/// wins if several are active.
		/// </summary>
		private bool ShowMenuInfo(bool checkIfFirst, Action onComplete = null)
		{
            Type type = null;

            if (IsScreenActive<MainMenuScreen>())
            {
                type = typeof(MainMenuScreen);
            }
            else if (IsScreenActive<PvpScreen>())
            {
                type = typeof(PvpScreen);
            }
            else if (IsScreenActive<CustomizationScreen>())
            {
                type = typeof(CustomizationScreen);
            }
            else if (IsScreenActive<StylesGroupsScreen>())
            {
                type = typeof(StylesGroupsScreen);
            }
            else if (IsScreenActive<ClubScreen>())
            {
                type = typeof(ClubScreen);
            }
            else if (IsScreenActive<AchievementsScreen>())
            {
                type = typeof(AchievementsScreen);
            }
            else
            {
                Debug.LogError("Can't find hint for active screen");
                return false;
            }

            return ShowScreenHint(type, checkIfFirst, onComplete);
        }

		/// <summary>
		/// Both branches show the same hint window. Only a given flag also records the step as
		/// passed, and it does so when the window opens, not when it closes.
		/// </summary>
		private void ShowInfoWindow(S.TutorialFlags? flag, string descriptionKey, string captionKey, Action onComplete = null)
		{
            if (flag.HasValue)
            {
                MessageBoxScreen.ShowCoachHit(captionKey, descriptionKey, onComplete, "MessageBoxEventScreen");
                _commandProcessor.ExecuteCommand(new S.CommandTutorInfoPassed { Flag = flag.Value });
            }
            else
            {
                MessageBoxScreen.ShowCoachHit(captionKey, descriptionKey, onComplete, "MessageBoxEventScreen");
            }
		}

		/// <summary>
		/// Checks activeSelf, so a screen counts as active even when a parent object is inactive.
		/// </summary>
		private bool IsScreenActive<T1>() where T1 : MonoBehaviour
		{
			var screen = _gui.Get<T1>();
			return (screen != null) && screen.gameObject.activeSelf;
		}

        private bool IsShown(S.TutorialFlags flag)
        {
            return _sharedLogicCore.Context.TutorialModule.IsStepPassed(flag);
        }
	}
}
