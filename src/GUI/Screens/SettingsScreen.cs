/*
 * Drives the settings screen: it binds a SettingsContext view model to the UI, fills it from the
 * volume, quality, localization, Facebook, Google Play and player-identity services each time the
 * screen is enabled, and writes user changes back to those services. Awake must run first, because
 * it injects the [Dependency] fields and subscribes to the service events that keep the view model
 * current while the screen lives; OnDestroy removes those subscriptions. Bindable methods are
 * called from the UI to toggle options, open modal screens, sign in or out, and start the
 * account-deletion request.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using FacebookIntegration;
using GooglePlayGames;
using JetBrains.Annotations;
using PestelLib.Localization;
using PestelLib.QualitySwitcher;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using UiData;
using UnityDI;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI ;

namespace Fencing
{
    public class SettingsScreen : MonoBehaviour
    {
        /// <summary>
        /// Bounds of the frame-rate range that the 0..1 FPS slider maps onto; a slider value of 0
        /// means 10 fps and 1 means 120 fps.
        /// </summary>
        private const float MinTargetFramerate = 10f;
        private const float MaxTargetFramerate = 120f;
        /// <summary>
        /// PlayerPrefs key under which the user's chosen quality index is saved; OnEnable prefers
        /// this saved value over the manager's current quality.
        /// </summary>
        private const string QualityPrefsKey = "Quality";
        /// <summary>
        /// Prefix for the view model's QualityLevel string, which is this prefix plus the quality
        /// index, e.g. 2 gives "quality_level_2".
        /// </summary>
        private const string QualityLevelPrefix = "quality_level_";
        private const string PressSound = "UI_Tap";

        [Dependency]
        private Gui _gui;

        [Dependency]
        private UIVolumeControl _volumeControl;

        [Dependency]
        private LocalizationData _localizationData;

        [Dependency]
        private Definitions _definitions;

        [Dependency]
        private QualitySettingsManager _qualitySettingsManager;    

        [Dependency]
        private FacebookLogin _facebookLogin;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency]
        private MRGS _mrgs;

        [Dependency]
        private RequestQueue _requestQueue;

        [SerializeField]
        private Slider _soundSlider;

        [SerializeField]
        private Slider _musicSlider;

        [SerializeField]
        private Slider _fpsSlider;

        private SettingsContext _viewModel;
        private GameObject _msgBox;

        void Awake()
        {
            // Injection has to come first: every [Dependency] field is used further down in this
            // method.
            ContainerHolder.Container.BuildUp(this);

            _viewModel = new SettingsContext(this);
            GetComponent<UIRootContext>().SetContext(_viewModel);

            _facebookLogin.OnLogin += LoginInChanged;
            _facebookLogin.OnLogout += LoginInChanged;
            _sharedLogicCore.Context.PlayerIdentity.OnChangePlayerName += PlayerIdentityOnOnChangeName;

            _localizationData.OnChangeLocale += LocalizationDataOnOnChangeLocale;

            // These listeners also fire when OnEnable or the frame-rate buttons set the slider
            // values from code, so each assignment is written back to the service it came from.
            _soundSlider.onValueChanged.AddListener(ChangeSound);
            _musicSlider.onValueChanged.AddListener(ChangeMusic);
            _fpsSlider.onValueChanged.AddListener(ChangeFps);

            // This is true on every platform other than the iPhone player, not only on Android.
            _viewModel.IsAndroid = Application.platform != RuntimePlatform.IPhonePlayer;
        }

        void OnEnable()
        {           
            _soundSlider.value = _volumeControl.Sound;
            _musicSlider.value = _volumeControl.Music;
            // InverseLerp turns frames per second into the slider's 0..1 range, e.g. 60 fps gives
            // (60 - 10) / 110 ≈ 0.4545; ChangeFps reverses the mapping.
            _fpsSlider.value = Mathf.InverseLerp(MinTargetFramerate, MaxTargetFramerate, _qualitySettingsManager.TargetFramerate);

            _viewModel.HitSound = _volumeControl.HitSound;
            _viewModel.TargetFramerate = _qualitySettingsManager.TargetFramerate;
            // A previously saved user choice wins; the manager's current quality is only the
            // fallback when nothing has been saved.
            _viewModel.Quality = PlayerPrefs.GetInt(QualityPrefsKey, _qualitySettingsManager.CurrentQuality);
            _viewModel.QualityLevel = QualityLevelPrefix + _viewModel.Quality;
            _viewModel.LoggedIn = FacebookWrapper.IsLoggedIn;
            _viewModel.Name = _sharedLogicCore.Context.PlayerIdentity.PlayerName;

            _viewModel.GooglePlayAvailable = Application.platform == RuntimePlatform.Android;
            _viewModel.GooglePlayLoggedIn = Social.localUser.authenticated;

            SetLanguage();
        }

        private void PlayerIdentityOnOnChangeName()
        {
            _viewModel.Name = _sharedLogicCore.Context.PlayerIdentity.PlayerName;
        }

        private void LocalizationDataOnOnChangeLocale()
        {
            SetLanguage();
        }

        private void SetLanguage()
        {
            // Looks up the definition for the active locale; the next line dereferences it, so
            // Definitions.Locales must contain an entry for every locale the localization data can
            // switch to.
            var localeDef = _definitions.Locales.FirstOrDefault(x => x.Locale == _localizationData.CurrentLocale);
            _viewModel.CurrentLanguage = new LanguageContext { Id = localeDef.Id, Locale = localeDef.Locale, Name = localeDef.Name };

        }

        private void ChangeSound(float value)
        {
            _volumeControl.Sound = value;
        }

        private void ChangeFps(float value)
        {
            // Lerp maps the slider back to frames per second and the cast truncates, e.g. 0.5
            // gives 65 fps; the chained assignment updates the manager and the view model
            // together.
            _viewModel.TargetFramerate = _qualitySettingsManager.TargetFramerate = (int)Mathf.Lerp(MinTargetFramerate, MaxTargetFramerate, value);
        }

        private void ChangeMusic(float value)
        {
            _volumeControl.Music = value;
        }
        public void SampleSoundOnPointerUp()
        {
            MasterAudio.PlaySound(PressSound);
        }

        [BindableMethod]
        public void SetHitSoundOn()
        {
            // Toggles the stored flag and then copies it back, so the view model always shows the
            // service's value.
            _volumeControl.HitSound = !_volumeControl.HitSound;
            _viewModel.HitSound = _volumeControl.HitSound;
        }

        [BindableMethod]
        public void PickLanguage()
        {
            _gui.Show<LanguagePickerScreen>(GuiScreenType.Modal);
        }

        [BindableMethod]
        public void IncreaseQuality()
        {
            // The increment may leave the valid range for a moment; SetQuality clamps it before
            // anything is applied.
            _viewModel.Quality++;
            SetQuality();
        }

        [BindableMethod]
        public void DecreaseQuality()
        {
            _viewModel.Quality--;
            SetQuality();
        }

        [BindableMethod]
        public void IncreaseTargetFramerate()
        {
            // Steps by one frame per second without clamping, then resyncs the slider, which fires
            // ChangeFps and writes the slider-derived rate back.
            _qualitySettingsManager.TargetFramerate++;
            _viewModel.TargetFramerate = _qualitySettingsManager.TargetFramerate;
            _fpsSlider.value = Mathf.InverseLerp(MinTargetFramerate, MaxTargetFramerate, _qualitySettingsManager.TargetFramerate);
        }

        [BindableMethod]
        public void DecreaseTargetFramerate()
        {
            _qualitySettingsManager.TargetFramerate--;
            _viewModel.TargetFramerate = _qualitySettingsManager.TargetFramerate;
            _fpsSlider.value = Mathf.InverseLerp(MinTargetFramerate, MaxTargetFramerate, _qualitySettingsManager.TargetFramerate);
        }

        [BindableMethod]
        public void ShowCredits()
        {
            _gui.Show<CreditsScreen>(GuiScreenType.Creadits);
        }

        [BindableMethod]
        public void ShowZentanoSite()
        {
            Application.OpenURL("http://zentano.org/");
        }

        [BindableMethod]
        public void ShowZentanoInstagram()
        {
            Application.OpenURL("https://www.instagram.com/fencing_zentano/");
        }

        [BindableMethod]
        public void ShowZentanoYoutube()
        {
            Application.OpenURL("https://www.youtube.com/FIEvideo");
        }

        private void SetQuality()
        {
            // Clamps to the project's quality levels, e.g. with three levels an increment from 2
            // to 3 is pulled back to 2 and a decrement from 0 to -1 back to 0.
            _viewModel.Quality = Mathf.Clamp(_viewModel.Quality, 0, QualitySettings.names.Length - 1);
            _qualitySettingsManager.SetQualityByUserChoice(_viewModel.Quality);
            _viewModel.QualityLevel = QualityLevelPrefix + _viewModel.Quality;
            // Persisted so OnEnable restores this choice the next time the screen opens.
            PlayerPrefs.SetInt(QualityPrefsKey, _viewModel.Quality);
        }

        void LoginInChanged()
        {
            _viewModel.LoggedIn = FacebookWrapper.IsLoggedIn;
        }


        [BindableMethod]
        public void FBLogin()
        {
            // One button acts as a toggle: it logs out when already logged in and starts a login
            // otherwise.
            if (FacebookWrapper.IsLoggedIn)
            {
                _facebookLogin.FBLogout();
                _viewModel.LoggedIn = false;
            }
            else
            {
                // The same handler is passed for both result callbacks, so the in-progress flag is
                // cleared whether the login succeeds or fails.
                _facebookLogin.FBLogin(FaceboolLoginResult, FaceboolLoginResult);
                _viewModel.IsLoggingInFB = true;
            }

        }

        void FaceboolLoginResult()
        {
            _viewModel.LoggedIn = FacebookWrapper.IsLoggedIn;
            _viewModel.IsLoggingInFB = false;
        }

        [BindableMethod]
        public void GooglePlayLogin()
        {
            // The callback receives the authentication outcome, so a failed attempt leaves the
            // view model showing logged out.
            Social.localUser.Authenticate((result) => { _viewModel.GooglePlayLoggedIn = result; });
        }

        [BindableMethod]
        public void GooglePlayLogout()
        {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
            // The cast above requires the active social platform to be the Google Play Games
            // platform; it throws otherwise.
            _viewModel.GooglePlayLoggedIn = false;
        }

        [BindableMethod]
        public void DeleteAccount()
        {
            var msgBox = MessageBoxScreen.Show("MessageBoxScreen");
            _msgBox = msgBox.gameObject;
            // Only DeleteAccountApproved is supplied as a callback, so the other buttons just
            // close the box.
            msgBox.Setup("delete_account_box_caption", "delete_account_box_desc",
                         "delete_account_cancel", "delete_account_accept",
                         null, DeleteAccountApproved, null);
        }

        void DeleteAccountApproved()
        {
            _requestQueue.SendRequest(new Request() { DeleteAccount = new DeleteAccount() }, AccountDeleted);
        }


        void AccountDeleted(Response response, DataCollection dataCollection)
        {
            if (response.ResponseCode == ResponseCode.Ok)
            {
                // After a successful deletion every local preference is wiped, including the saved
                // quality, and the application quits.
                PlayerPrefs.DeleteAll();
                Application.Quit();
            }
            else
            {
                MessageBoxScreen.ShowError(
                    "Error!", string.Format("Unable to delete account. Responce code: {0}", response.ResponseCode),
                    "Ok", null, () => { }, null, null, "MessageBoxScreen");
            }
        }

        [BindableMethod]
        public void RenameCharacter()
        {
            _gui.Show<NameChangeScreen>(GuiScreenType.Modal);
        }

        [BindableMethod]
        public void GoBack()
        {
            // Back navigation is ignored while any dialog is visible, so an open modal such as the
            // language picker is not skipped.
            if (!_gui.AnyVisibleDialog)
                _gui.GoBack();
        }


        [BindableMethod]
        public void SendFeedback()
        {
            _gui.Show<FeedbackScreen>(GuiScreenType.Modal);
        }

        void OnDestroy()
        {
            _localizationData.OnChangeLocale -= LocalizationDataOnOnChangeLocale;
            _sharedLogicCore.Context.PlayerIdentity.OnChangePlayerName -= PlayerIdentityOnOnChangeName;
            _facebookLogin.OnLogin -= LoginInChanged;
            _facebookLogin.OnLogout -= LoginInChanged;
            _soundSlider.onValueChanged.RemoveAllListeners();
            _musicSlider.onValueChanged.RemoveAllListeners();
            // Closes the credits screen too, since ShowCredits may have opened one from here.
            _gui.Close<CreditsScreen>();
        }
    }
}
