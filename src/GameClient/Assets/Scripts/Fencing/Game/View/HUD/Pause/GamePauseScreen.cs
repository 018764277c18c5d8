/*
 * Runs the in-battle pause menu: GamePauseContext holds bindable flags and texts, and
 * GamePauseScreen fills them and provides the bound actions. Awake injects dependencies and binds
 * the context with the default "pause_pause" caption. Each OnEnable refreshes the debug and
 * tutorial flags and replaces the caption and description with tutorial keys for the current
 * level's event type. Resume, Exit, ShowInfo and DebugWin are bound to UI and drive GamePause, the
 * mediator and the GUI.
 */
using UiData;
using UnityDI;
using UnityEngine;
using PestelLib.ClientConfig;
using PestelLib.UI;

namespace Fencing
{
    /// <summary>
    /// Each value sits in a Property so bound UI can follow changes. The plain properties read and
    /// write through those Property objects.
    /// </summary>
    public class GamePauseContext : Context, IModelReference
    {
        /// <summary>
        /// Set by the screen to itself, so bindings can reach the screen's bindable methods.
        /// </summary>
        public object Model { get; set; }
        
        private readonly Property<bool> _privateIsExitAllowedProperty = new Property<bool>(false);
        public Property<bool> IsExitAllowedProperty
        {
            get
            {
                return _privateIsExitAllowedProperty;
            }
        }
        public bool IsExitAllowed
        {
            get
            {
                return IsExitAllowedProperty.GetValue();
            }
            set
            {
                IsExitAllowedProperty.SetValue(value);
            }
        }

        private readonly Property<bool> _privateIsDebugUIProperty = new Property<bool>(false);
        public Property<bool> IsDebugUIProperty
        {
            get
            {
                return _privateIsDebugUIProperty;
            }
        }
        public bool IsDebugUI
        {
            get
            {
                return IsDebugUIProperty.GetValue();
            }
            set
            {
                IsDebugUIProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateCaptionProperty = new Property<string>(false);
        public Property<string> CaptionProperty
        {
            get
            {
                return _privateCaptionProperty;
            }
        }
        public string Caption
        {
            get
            {
                return CaptionProperty.GetValue();
            }
            set
            {
                CaptionProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateDescriptionProperty = new Property<string>(false);
        public Property<string> DescriptionProperty
        {
            get
            {
                return _privateDescriptionProperty;
            }
        }
        public string Description
        {
            get
            {
                return DescriptionProperty.GetValue();
            }
            set
            {
                DescriptionProperty.SetValue(value);
            }
        }

        private readonly Property<bool> _privateIsTutorialProperty = new Property<bool>(false);

        public Property<bool> IsTutorialProperty
        {
            get
            {
                return _privateIsTutorialProperty;
            }
        }

        public bool IsTutorial
        {
            get
            {
                return IsTutorialProperty.GetValue();
            }
            set
            {
                IsTutorialProperty.SetValue(value);
            }
        }
    }

    public class GamePauseScreen : MonoBehaviour
    {
        private GamePauseContext _viewModel;
        
        [Dependency] private GameBBMediator _gameMediator;
        [Dependency] private GamePause _gamePause;
        [Dependency] private Gui _guiManager;
        [Dependency] private TutorialInfoDispatcher _tutorialInfoDispatcher;
        [Dependency] private Config _config;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            
            _viewModel = new GamePauseContext();
            // The context's Model points back to this screen.
            _viewModel.Model = this;
            _viewModel.Caption = "pause_pause";
            _viewModel.Description = string.Empty;
            GetComponent<UIRootContext>().SetContext(_viewModel);
        }

        void Start()
        {
            _viewModel.IsDebugUI = _config.IsDebugUI;
        }
        
        void OnEnable()
        {
            // The null check skips the debug flag when the config dependency was not injected.
            if (_config != null)
            {
                _viewModel.IsDebugUI = _config.IsDebugUI;
            }
            _viewModel.IsTutorial = _gameMediator.RoundLogic.IsTutorial();
            
            // Example: event type "E" gives the description key "tutorial_temp_E". This overwrites
            // the caption that Awake set.
            Init("tutorial_temp_in_fight_caption", "tutorial_temp_" + _gameMediator.CurrentLevel.Def.EventType);
        }
        
        public void SetExitEnabled(bool isEnabled)
        {
            _viewModel.IsExitAllowed = isEnabled;
        }

        [BindableMethod]
        public void Resume()
        {
            // Resume works only while paused, so a repeated call cannot toggle the game back into
            // pause.
            if (_gamePause.IsPaused)
            {
                _gamePause.TogglePause();
                _guiManager.Hide(gameObject);
            }
        }

        [BindableMethod]
        public void Exit()
        {
            // Battle cleanup runs before the pause screen and HUD are hidden.
            _gameMediator.CleanUpAndExitFromBattle();
            _guiManager.Hide(gameObject);
            _guiManager.Hide<HUDScreen>();
        }

        [BindableMethod]
        public void ShowInfo()
        {
            _tutorialInfoDispatcher.DetectScreenAndShowInfo();
        }


        [BindableMethod]
        public void DebugWin()
        {
            // Resumes first, so the game is not left paused when the battle is forced to end with
            // a win.
            Resume();
            _gameMediator.RoundLogic.DbgFinishBattle(S.EloRatingGameResult.Win);
        }

        /// <summary>
        /// Caption and description are key strings that replace the current values. OnEnable calls
        /// this again each time the screen is enabled.
        /// </summary>
        public void Init(string caption, string description)
        {
            _viewModel.Caption = caption;
            _viewModel.Description = description;
        }
    }
}
