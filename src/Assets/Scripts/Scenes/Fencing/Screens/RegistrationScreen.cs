/*
 * Runs the first-launch registration flow in two animator-driven steps: the player first picks a
 * country, then types a name. Apply advances between the steps and GoBack reverts them, both
 * through the _countrySelected flag. Start fills the bound country list and puts both characters
 * into their registration FSM state. Country and gender changes repaint the room flags, but only
 * once initialization has finished. Apply checks the typed name through a chain of message boxes.
 * Once the name passes, a coach dialog starts a fade whose completion sends the registration
 * command, rebuilds the room, marks the first battle tutorial done and closes the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using UiData;
using UnityDI;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Fencing
{
  public class RegistrationScreen : MonoBehaviour
  {
    [Dependency ("Player")]
    private Player _player;

    [Dependency ("Opponent")]
    private AISportsman _opponent;

    [Dependency]
    private CommandProcessor _commandProcessor;

    [Dependency]
    private Gui _gui;

    [Dependency]
    private DefinitionsComponent _defs;

    [Dependency]
    private SportsmenRoom _sportsmenRoom;

    [Dependency]
    private FadeEffect _fadeEffect;

    [Dependency]
    private LocalizationData _localization;

    [Dependency]
    private GameBBMediator _gameMediator;

    [Dependency]
    private Initializer _initializer;

    [Dependency]
    private IFencingStats _fencingStats;

    [Dependency]
    private SharedLogicCore _sharedLogicCore;

    /// <summary>
    /// Invoked last in OnCompleteHideAnimation, after the screen has been closed; the empty default
    /// lets callers skip subscribing.
    /// </summary>
    public Action OnClose = () => { };

    [SerializeField]
    private RectTransform _countriesList = null;

    [SerializeField]
    private GameObject _backButton = null;
    [SerializeField]
    private InputField _nameInputField = null;
    /// <summary>
    /// Country id selected at start when it survives the filtering in Start; otherwise the first
    /// country in sorted order is selected.
    /// </summary>
    [SerializeField]
    private string _defaultCountry = "zentano";

    /// <summary>
    /// False on the country step and true on the name step; Apply sets it, GoBack clears it, and
    /// Apply's behaviour branches on it.
    /// </summary>
    private bool _countrySelected;
    private RegistrationContext _viewModel;
    private Animator _sportsmenRoomAnimator;
    private Animator _animator;
    /// <summary>
    /// Names longer than this are not rejected outright; Apply offers a truncated version instead.
    /// </summary>
    private const int MAX_NAME_LENGTH = 30;

    private GameObject _closeScreen;
    /// <summary>
    /// Set once the coach dialog callback runs, so a repeated callback cannot subscribe
    /// OnFadeComplete again and register twice.
    /// </summary>
    private bool _isCloseSequenceStarted;

    private void Awake()
    {
      // Fills the [Dependency] fields before any other lifecycle method reads them.
      ContainerHolder.Container.BuildUp (this);
      _animator = GetComponent<Animator>();
      _viewModel = new RegistrationContext (this);
      GetComponent<UiData.UIRootContext>().SetContext(_viewModel);

      _viewModel.IsAndroid = Application.platform == RuntimePlatform.Android;
    }

    private IEnumerator Start()
    {
      int defaultCountryIndex = 0;
      // Sorted by localized display name, so each index in this loop matches the position shown in
      // the bound list.
      List<PestelLib.SharedLogic.Defs.CountryDef> countries =
        _defs.Defs.Countries.OrderBy(x => _localization.Get(x.Name)).ToList();
      countries.RemoveAll(country => country.Id == "bra" || country.Id == "wuxi"); //Should be removed from list without any exceptions.
      for (int i = 0; i < countries.Count; ++i)
      {
        _viewModel.Countries.Add(new CountryContext
        {
          Id = countries[i].Id,
          Name = countries[i].Name
        });

        // If the default id is missing, defaultCountryIndex stays 0 and the alphabetically first
        // country is selected.
        if (countries[i].Id == _defaultCountry)
        {
          defaultCountryIndex = i;
        }
      }
      _viewModel.Countries.OnSelectionChange += CountriesOnSelectionChange;
      _viewModel.Countries.SelectItem (defaultCountryIndex);
      _viewModel.Gender = (int) _player.GetGender();

      yield return new WaitForSeconds(0.1f);

      _sportsmenRoomAnimator = _sportsmenRoom.PreviewRoom.GetComponent<Animator>();
      _sportsmenRoomAnimator.CrossFade("CustomizationPreviewScreneCharLeftIdle", 0f, 0, 0f);

      var _playerPlayMakerFsm = _player.GetComponent<CharacterFSMHolder>();
      var _opponentPlayMakerFsm = _opponent.GetComponent<CharacterFSMHolder>();
      _playerPlayMakerFsm.ProcessEvent(CharacterFSM.FsmEvent.OnRegistrationScreen);
      _opponentPlayMakerFsm.ProcessEvent(CharacterFSM.FsmEvent.OnRegistrationScreen);

      _gui.Hide<PlayerStatsScreen>();
    }

    private void OnEnable()
    {
      _animator.SetTrigger("Next");
      
      // A signed-in platform user pre-fills both the input field and the view model with their
      // user name; otherwise the current name is left as it is.
      if (Social.localUser.authenticated)
      {
        _nameInputField.text = _viewModel.Name = Social.localUser.userName;
      }

      // Stats are logged only after the initializer has finished.
      if (_initializer.InitCompleted)
      {
        _fencingStats.LogEnterRegistartionScreen();
      }

      // The appear sound plays one second after enabling; GoBack replays it after 0.1 s.
      StartCoroutine(PlaySound(1f));
    }

    private IEnumerator PlaySound(float delay)
    {
      yield return new WaitForSeconds(delay);
      var s = MasterAudio.PlaySound("RegistrationScreenAppear", 1f, null, 0f, null, false, false);
    }

    private void OnDisable()
    {
      if (_closeScreen != null)
      {
        _gui.Close (_closeScreen);
      }

      _closeScreen = null;
    }

    private void OnDestroy()
    {
      _viewModel.Countries.OnSelectionChange -= CountriesOnSelectionChange;
      if (_closeScreen != null)
      {
        _gui.Close (_closeScreen);
      }

      _closeScreen = null;
    }

    private void CountriesOnSelectionChange()
    {
      // Flag updates are skipped until the initializer finishes; SetGenderInternal calls this
      // handler to repaint the flags after a gender change.
      if (!_initializer.InitCompleted)
      {
        return;
      }
      _sportsmenRoom.SetAllFlagsTo (_viewModel.Countries.SelectedItem.Id);
    }

    [BindableMethod]
    public void Apply()
    {
      // A touch that lands on the visible back button reverts the step instead of advancing it,
      // even though the press reached Apply.
      for (int i = 0; i < Input.touchCount; ++i)
      {
        Touch touch = Input.GetTouch (i);
        var pos = touch.position;
        if (TestBackButton(pos))
        {
          GoBack();
          return;
        }
      }

      // First press on the country step only moves the animator to the name step.
      if (!_countrySelected)
      {
        _countrySelected = true;
        _animator.SetTrigger ("Next");
        _fencingStats.LogShowInputNameField();
      }
      else
      {
        // Example: "  Ann   Lee " becomes "Ann Lee" after trimming and collapsing each whitespace
        // run to one space.
        if (!string.IsNullOrEmpty(_viewModel.Name))
        {
          _viewModel.Name = _viewModel.Name.Trim();
          _viewModel.Name = System.Text.RegularExpressions.Regex.Replace(_viewModel.Name, @"\s+", " "); //remove repeating symbols
        }

        // A name of only whitespace trims to empty and is rejected here.
        if (string.IsNullOrEmpty (_viewModel.Name))
        {
          MessageBoxScreen.Show("choose_name_caption", "choose_name_description", "pause_continue", null, () => { });
          return;
        }
        // Collects every character that is not a letter, digit, underscore or whitespace; for
        // example "Ann!#" collects "!#". Characters that are not digits, punctuation or symbols,
        // such as control characters, are shown as '?'.
        string explicitSymbols = string.Empty;
        for (int i = 0; i < _viewModel.Name.Length; i++)
        {
          char c = _viewModel.Name[i];
          if (!char.IsLetterOrDigit(c) && c != '_' && !char.IsWhiteSpace(c))
          {
            if (!char.IsDigit(c) && !char.IsPunctuation(c) && !char.IsSymbol(c) && !char.IsWhiteSpace(c))
            {
              //C# chars work alike unicode, so implicit cast char->int looks for id in unicode storage
              //it might be a list of weird symbols from others languages, so let exchange to unknown symbol code
              c = '?';
            }
            explicitSymbols += c;
          }
        }
        if (explicitSymbols != string.Empty)
        {
          var messageTemplate = _localization.Get("choose_name_explicit_symbol");
          var message = string.Format(messageTemplate, explicitSymbols);
          MessageBoxScreen.Show("common_warning", message, "common_yes", null, () => { });
          return;
        }
        if (BadWordsFilter.IsBadWord(_viewModel.Name))
        {
          MessageBoxScreen.Show("common_warning", "choose_name_explicit_lyrics", "common_yes", null, () => { });
          return;
        }
        // Example: a 35-character name is cut to its first 30 characters. Confirming stores the
        // cut name and reruns Apply, which validates it again while still on the name step.
        if (_viewModel.Name.Length > MAX_NAME_LENGTH)
        {
          var cut = _viewModel.Name.Substring(0, MAX_NAME_LENGTH);
          var messageTemplate = _localization.Get("choose_name_max_length");
          var message = string.Format(messageTemplate, MAX_NAME_LENGTH, cut);
          MessageBoxScreen.Show("common_warning", message, "common_yes", "common_cancel", () =>
          {
            _viewModel.Name = cut;
            Apply();
          }, () => { }, null, "CoachQuestionScreen");
          return;
        }
        // Stored on the player here; OnCompleteHideAnimation reads it back for the registration
        // command.
        _player.ViewModel.Name = _viewModel.Name;
        var ms = MessageBoxScreen.ShowCoachHit("tutorial_fight_basics_intro_caption", "tutorial_first_battle_finish",  () =>
        {
          if (_isCloseSequenceStarted)
            return;
          
          _isCloseSequenceStarted = true;

          // OnFadeComplete unsubscribes itself, so registration runs once, when this fade-in
          // completes.
          _fadeEffect.OnFadeComplete += OnFadeComplete;
          _fadeEffect.FadeIn(0.3f, 0f);

          _fencingStats.LogHideInputNameField();
        }, "MessageBoxEventScreen");
      }
    }

    private bool TestBackButton(Vector2 pos)
    {
      var eventData = new PointerEventData(EventSystem.current);
      eventData.position = pos;      
      List<RaycastResult> results = new List<RaycastResult>();
      EventSystem.current.RaycastAll(eventData, results);
      return results.Any(x => x.gameObject == _backButton) && _backButton.activeSelf;
    }

    [BindableMethod]
    public void GoBack()
    {
      // Only acts on the name step; on the country step a back press does nothing.
      if (_countrySelected)
      {
        _countrySelected = false;
        _animator.SetTrigger ("Back");
        StartCoroutine(PlaySound(0.1f));
      }
    }
    
    [BindableMethod]
    public void SetMaleGender()
    {
      SetGenderInternal (PlayerChar.Male);
    }
    
    [BindableMethod]
    public void SetFemaleGender()
    {
      SetGenderInternal (PlayerChar.Female);
    }

    private void OnFadeComplete()
    {
      // Unsubscribes first so later fades of the shared effect do not rerun registration. The work
      // runs while the screen is fully faded, and then the screen fades back out over one second.
      _fadeEffect.OnFadeComplete -= OnFadeComplete;
      OnCompleteHideAnimation();
      _fadeEffect.FadeOut(1f, 0f);
    }


    private void SetGenderInternal(PlayerChar gender)
    {
      _player.SetGender(gender);
      _viewModel.Gender = (int) gender;
      CountriesOnSelectionChange();
    }
    
    public void OnCompleteHideAnimation()
    {
      // Registers with the name stored on the player by Apply and the currently selected country,
      // and also makes that country the home country.
      _commandProcessor.ExecuteCommand(new CommandRegistration
                                         {
                                           Name = _player.ViewModel.Name,
                                           Country = _viewModel.Countries.SelectedItem.Id,
                                           SetHomeCountry = true
                                         });

      _sportsmenRoom.SetupScene();

      _gameMediator.SetFirstBattleTutorialDone();
      _gui.Close<RegistrationScreen>();
      OnClose();
    }
  }
}
