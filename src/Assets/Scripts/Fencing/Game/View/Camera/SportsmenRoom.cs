/*
 * Builds a preview room 1000 units above the origin and parents the player and opponent models
 * into its "PlayerSlot" and "OpponentSlot" children, each with an idle animation component and
 * flag and country textures. SafeStart injects dependencies, builds the room, lays out the scene
 * and only then subscribes to mediator and customization events. The subscriptions must wait
 * because the opponent customization reference is assigned during scene setup. Loading-screen and
 * return-from-battle events switch the room's Animator state and the sportsmen's animation
 * components. OnDestroy unparents both models, puts them back on the "Character" layer and removes
 * the added animation components.
 */
using System;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.Utils;
using SM.Core;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class SportsmenRoom : InitableMonoBehaviour
    {
        [Dependency("Player")] private Player _player;
        [Dependency("Opponent")] private AISportsman _opponent;
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private Definitions _definitions;
        [Dependency] private GameBBMediator _gameBbMediator;
        [Dependency] private Initializer _initializer;
        [Dependency] private CustomizationDataStorage _customizationDataStorage;

        [SerializeField] private GameObject _previewRoomPrefab;

        [SerializeField] private bool _spawnOpponent = true;
        [SerializeField] private bool _randomIdleAnim = true;
        [SerializeField] private bool _hideMeWhileLoading;

        private GameObject _previewRoom;
        private Animator _animator;

        private SportsmanCustomizationAI _opponentCustomization;
        public SportsmanCustomizationAI OpponentCustomization
        {
            get { return _opponentCustomization; }
        }

        public GameObject PreviewRoom
        {
            get { return _previewRoom; }
        }

        private SportsmanCustomization _playerCustomization;
        public SportsmanCustomization PlayerCustomization
        {
            get
            {
                // The component is fetched and cached only while the initializer has not
                // completed, so if nothing reads it before then, this property keeps returning
                // null.
                if (_playerCustomization == null && !_initializer.InitCompleted)
                {
                    _playerCustomization = _player.GetComponent<SportsmanCustomization>();
                }

                return _playerCustomization;
            }
        }

        public Animator Animator
        {
            get { return _animator; }
        }

        protected override void SafeStart()
        {
            // Injection must come first, because MakeRoom and SetupScene read the injected player,
            // opponent and mediator.
            ContainerHolder.Container.BuildUp(this);
            MakeRoom();
            SetupScene(true);
            _gameBbMediator.OnLoadingScreenOpen += ShowLoadingAnim;
            _gameBbMediator.OnLoadingScreenClose += HidePreviewRoom;
            _gameBbMediator.OnReturnFromBattle += ShowMainMenuAnim;
            // _opponentCustomization is null until SetupOpponent runs inside SetupScene, so this
            // subscription has to follow SetupScene.
            _opponentCustomization.OnUpdateCustomization += SetOpponentFlag;
            PlayerCustomization.OnUpdateCustomization += SetPlayerFlag;
        }

        private void OnDestroy()
        {
            Destroy(PreviewRoom);
            // PlayerCustomization can be null here if it was never read before initialization
            // completed, so every step for the player is guarded.
            if (PlayerCustomization != null)
            {
                PlayerCustomization.OnUpdateCustomization -= SetPlayerFlag;

                PlayerCustomization.transform.SetParent(null);
                LayerUtils.ChangeLayersRecursively(PlayerCustomization.gameObject, "Character");
                // Removes whichever animation type SetupPlayer chose from the same _randomIdleAnim
                // flag.
                if (_randomIdleAnim)
                {
                    Destroy(PlayerCustomization.GetComponent<SportsmanLoadingScreenAnimations>());
                }
                else
                {
                    Destroy(PlayerCustomization.GetComponent<SportsmanCustomizationAnimation>());
                }
            }
            if (_opponentCustomization != null)
            {
                _opponentCustomization.transform.SetParent(null);
                LayerUtils.ChangeLayersRecursively(_opponentCustomization.gameObject, "Character");
                if (_randomIdleAnim)
                {
                    Destroy(_opponentCustomization.GetComponent<SportsmanLoadingScreenAnimations>());
                }
                _opponentCustomization.OnUpdateCustomization -= SetOpponentFlag;
            }

            if (_gameBbMediator != null)
            {
                _gameBbMediator.OnLoadingScreenOpen -= ShowLoadingAnim;
                _gameBbMediator.OnLoadingScreenClose -= HidePreviewRoom;
                _gameBbMediator.OnReturnFromBattle -= ShowMainMenuAnim;
            }
        }

        private void ShowLoadingAnim()
        {
            _opponent.BodyConstructor.SetEnabled(true);
            // Returns the opponent from the "Hidden" layer that SetupScene uses when
            // _spawnOpponent is off, so it shows on the loading screen.
            LayerUtils.ChangeLayersRecursively(_opponentCustomization.gameObject, "Character");

            _player.BodyConstructor.SetEnabled(true);

            // A zero fade duration on layer 0 switches the room Animator to the loading state at
            // once.
            _animator.CrossFade("CustomizationPreviewSceneLoading", 0, 0);

            // Adds the component only when it is missing, so repeated loading screens never stack
            // duplicates on the same object.
            if (_opponentCustomization.gameObject.GetComponent<SportsmanLoadingScreenAnimations>() == null)
            {
                _opponentCustomization.gameObject.AddComponent<SportsmanLoadingScreenAnimations>();
            }
            if (PlayerCustomization.gameObject.GetComponent<SportsmanLoadingScreenAnimations>() == null)
            {
                PlayerCustomization.gameObject.AddComponent<SportsmanLoadingScreenAnimations>();
            }
            PlayerCustomization.transform.localRotation = Quaternion.identity;
        }

        private void ShowMainMenuAnim()
        {
            // Clears both animation types from both sportsmen before SetupScene adds fresh ones.
            // Destroy takes effect at the end of the frame, so old and new components exist side
            // by side until then.
            Destroy(this.PlayerCustomization.gameObject.GetComponent<SportsmanLoadingScreenAnimations>());
            Destroy(this.PlayerCustomization.gameObject.GetComponent<SportsmanCustomizationAnimation>());
            Destroy(this._opponentCustomization.gameObject.GetComponent<SportsmanCustomizationAnimation>());
            Destroy(this._opponentCustomization.gameObject.GetComponent<SportsmanLoadingScreenAnimations>());

            // Keeps the current flags and poses and only re-parents the models and re-adds
            // animations.
            SetupScene(false, false);
            _animator.CrossFade("CustomizationPreviewScreneCharLeftIdle", 0, 0);
            // The player preview stays off until TogglePlayerPreviewEnabled turns it back on.
            _playerPreview.enabled = false;
        }
        
        private void HidePreviewRoom()
        {
            // Detaching returns both sportsmen to the scene root before the battle. The preview
            // room itself is hidden only when _hideMeWhileLoading is set.
            if (_player.transform.parent != null)
            {
                _player.transform.SetParent(null);
            }
            if (_opponent.transform.parent != null)
            {
                _opponent.transform.SetParent(null);
            }

            if (_hideMeWhileLoading)
            {
                PreviewRoom.SetActive(false);
            }
        }

        /// <summary>
        /// resetFlags repaints the banners, and resetSportsmenPoses zeroes each model's local
        /// position and rotation in its slot.
        /// </summary>
        public void SetupScene(bool resetFlags = true, bool resetSportsmenPoses = true)
        {
            PreviewRoom.SetActive(true);
            SetupPlayer(resetSportsmenPoses);
            if (resetFlags)
            {
                SetPlayerFlag();
            }
            
            SetupOpponent(resetSportsmenPoses);
            if (_spawnOpponent)
            {
                // The opponent flag is read from OriginalBehaviourPreset, so it is set only when a
                // preset exists.
                if (_opponent.OriginalBehaviourPreset != null && resetFlags)
                {
                    SetOpponentFlag();
                }
            }
            else
            {
                // When the opponent is not spawned, its model stays parented to its slot and is
                // moved to the "Hidden" layer.
                LayerUtils.ChangeLayersRecursively(_opponentCustomization.gameObject, "Hidden");
            }
        }

        private void MakeRoom()
        {
            // Placing the room at y = 1000 keeps it apart from the main scene geometry. The
            // Animator on its root drives the states named in the CrossFade calls.
            _previewRoom = Instantiate(_previewRoomPrefab,
                Vector3.up * 1000,
                Quaternion.identity);
            _animator = _previewRoom.GetComponent<Animator>();
        }

        private GameObject _playerSlot;
        private ObjectPreview _playerPreview;
        private void SetupPlayer(bool resetSportsmenPos = true)
        {
            // The slot is looked up again on every call, and the model is registered with that
            // slot's ObjectPreview on every call.
            _playerSlot = PreviewRoom.FindInChildren("PlayerSlot");
            PlayerCustomization.transform.SetParent(_playerSlot.transform);

            if (resetSportsmenPos)
            {
                PlayerCustomization.transform.localPosition = Vector3.zero;
                PlayerCustomization.transform.localRotation = Quaternion.identity;
            }
            
            _playerPreview = _playerSlot.GetComponent<ObjectPreview>();
            _playerPreview.AddModel(PlayerCustomization.transform);
            if (_randomIdleAnim)
            {
                // The component goes onto _player's own GameObject, which OnDestroy and
                // ShowMainMenuAnim reach through PlayerCustomization.
                _player.gameObject.AddComponent<SportsmanLoadingScreenAnimations>();
            }
            else
            {
                _player.gameObject.AddComponent<SportsmanCustomizationAnimation>();
            }
        }
        
        private void SetupOpponent(bool resetSportsmenPos = true)
        {
            GameObject opponentObject = PreviewRoom.FindInChildren("OpponentSlot");
            // This is where _opponentCustomization is first assigned, so anything that reads it
            // depends on SetupScene having run.
            _opponentCustomization = _opponent.GetComponent<SportsmanCustomizationAI>();
            _opponentCustomization.transform.SetParent(opponentObject.transform);
            
            if (resetSportsmenPos)
            {
                _opponentCustomization.transform.localPosition = Vector3.zero;
                _opponentCustomization.transform.localRotation = Quaternion.identity;
            }
            
            if (_randomIdleAnim)
            {
                _opponentCustomization.gameObject.AddComponent<SportsmanLoadingScreenAnimations>();
            }
            else
            {
                _opponentCustomization.gameObject.AddComponent<SportsmanCustomizationAnimation>();
            }
        }

        public void SetAllFlagsTo(string flagId)
        {
            // The one id serves as both banner and country, so the HUD flag resources and country
            // text are loaded under that same id.
            ApplyBanner(PlayerCustomization, flagId, flagId);
            ApplyBanner(_opponentCustomization, flagId, flagId);
        }
        
        public void SetPlayerFlag()
        {
            string bannerId = _sharedLogicCore.Context.Queries.Banner;
            string countryId = _sharedLogicCore.Context.Queries.Country;

            ApplyBanner(PlayerCustomization, bannerId, countryId);
        }

        public void TryToSetPlayerFlag(string bannerId)
        {
            string countryId = _sharedLogicCore.Context.Queries.Country;
            // The guard covers the case where the player customization was never cached before
            // initialization completed.
            if (PlayerCustomization != null)
            {
                ApplyBanner(PlayerCustomization, bannerId, countryId);
            }
        }

        public void SetOpponentFlag()
        {
            var bannerId = _opponent.OriginalBehaviourPreset.BannerId;
            var countryId = _opponent.OriginalBehaviourPreset.CountryId;

            var currentMode = _gameBbMediator.CurrentGameMode;
            var currentLevelDef = _gameBbMediator.CurrentLevel?.Def;
            // With no level definition, or in Facebook PvP, the preset's banner and country are
            // used unchanged.
            if (currentLevelDef == null || currentMode == GameMode.PvpFacebook)
            {
                ApplyBanner(_opponentCustomization, bannerId, countryId);
                return;
            }
            
            // The name definition matches if either the man's or the woman's name equals the
            // level's name, whichever matches first.
            var opponentName = _definitions.OpponentNames.Find(nameDef =>
                nameDef.ManName.Equals(currentLevelDef.NameMan) || nameDef.WomanName.Equals(currentLevelDef.NameWoman));

            countryId = GetCurrentCountryId();
            if (currentMode != default(GameMode))
            {
                var opponentBanner = _gameBbMediator.CurrentLevel.Def.OppBanner;
                // For "RandomBanner", a random name definition supplies both banner and country,
                // and the opponent's shown name follows the player's gender.
                if (opponentBanner == "RandomBanner")
                {
                    opponentName = _definitions.OpponentNames[RandomUtils.GetRandomNumber(0, _definitions.OpponentNames.Count)];
                    opponentBanner = opponentName.CountryId;
                    countryId = opponentBanner;
                    
                    var isMan = _sharedLogicCore.Context.Queries.Gender == S.PlayerChar.Male;
                    _opponent.ViewModel.Name = isMan ? opponentName.ManName : opponentName.WomanName;
                }
                // Example: OppBanner "" with campaign country "X" gives bannerId "X". Any other
                // non-empty OppBanner is used as given while the country stays "X".
                bannerId = string.IsNullOrEmpty(opponentBanner) ? countryId : opponentBanner;
            }
            else
            {
                // In the default mode, the campaign country is used when no name matched or when
                // the level's City string contains the name's country id. Otherwise the name's
                // country replaces both ids.
                if (opponentName == null || currentLevelDef.City.Contains(opponentName.CountryId))
                {
                    bannerId = countryId;
                }
                else
                {
                    bannerId = countryId = opponentName.CountryId;
                }
            }

            ApplyBanner(_opponentCustomization, bannerId, countryId);
        }

        private string GetCurrentCountryId()
        {
            // Looks up the level definition by CurrentLevelId and asks the campaign for the
            // current country of that level's tier.
            var levelDef = _sharedLogicCore.Defs.LevelDefs.Find(def => def.Id == _gameBbMediator.CurrentLevelId);
            return _sharedLogicCore.Context.CampaignModule.GetCurrentCountry(levelDef.Tier).Id;
        }
        
        private void ApplyBanner(SportsmanCustomizationBase customization, string bannerId, string countryId)
        {
            var flagTexture = TextureCache.LoadTextureFromCache("Flags", bannerId, 1024, 512, TextureFormat.RGB565);
            // This blank texture is filled by SetFlags through LoadImage and becomes the HUD flag.
            var textureHud = new Texture2D(1024, 512);
            
            // The player's flag goes to the Left slot. Any other customization goes to the Right
            // slot with "1" appended to the resource name, for example country "X" loads
            // "Flags/Flags/X1.gif".
            if (customization.gameObject == _player.gameObject)
            {
                SetFlags(CustomizationFlagType.Left, flagTexture, textureHud, countryId);
            }
            else
            {
                SetFlags(CustomizationFlagType.Right, flagTexture, textureHud, countryId + "1");
            }
            
            var countryTexture = TextureCache.LoadTextureFromCache("CountryText", countryId, 256, 128, TextureFormat.RGB565);
            customization.SetCountryText(countryTexture);
        }

        private void SetFlags(CustomizationFlagType flagType, Texture2D textureFlags, Texture2D textureHud, string countryId)
        {
            // The bytes come from a TextAsset, so the file is stored as a text resource and
            // decoded into textureHud by LoadImage.
            var asset = Resources.Load<TextAsset>("Flags/Flags/" + countryId + ".gif");
            textureHud.LoadImage(asset.bytes);
            
            _customizationDataStorage.SetFlagForHud(flagType, textureHud);
            _customizationDataStorage.SetFlag(flagType, textureFlags);
        }

        public void TogglePlayerPreviewEnabled(bool? setTo = null)
        {
            // null flips the current state, true or false sets it, for example enabled=true with
            // setTo=null gives false.
            _playerPreview.enabled = setTo.HasValue ? setTo.Value : !_playerPreview.enabled;
        }
    }
}
