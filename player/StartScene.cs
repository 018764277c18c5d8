using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Fencing;
using PestelLib.UI;
using S;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Player
{
    // The host's (Unity's) part of the start: the start scene as blank placeholder objects (the Initializer and the objects
    // the start-up tasks look up by tag, src/Scripts/Initialization/TaskInitDependencyInjection.cs, less the sportsmen that
    // TaskMakePlayers makes), the make-up of scene objects and prefabs that the code asks for, the frames, and the user's
    // one tap (the privacy policy's accept).
    public static class StartScene
    {
        private const int SettleFrames = 30;
        private const string PolicyBoxName = "MessageBoxScreenPrivatePolicy";

        private static Action<string, LogType> _watch;

        // The task that failed (from the game's own "<task>_fail" event), or null.
        public static string FailedTask { get; private set; }

        public static string FailureMessage { get; private set; }

        // Whether the host tapped the privacy policy's accept (a first run).
        public static bool PolicyAccepted { get; private set; }

        // What the code asks of an object's make-up beyond its component (GetComponent, transform.Find...): component type
        // or prefab name → child (null: its own object; "a/b": a grandchild) → components.
        private static void ComposePrefabs()
        {
            Placeholder.Compose(typeof(CutsceneController), "AnimEvents", typeof(CutsceneAnimEventProcessor));
            Placeholder.Compose(typeof(GameBBMediator), null, typeof(GameBBMediatorFSMHolder));
            Placeholder.Compose(typeof(RegistrationScreen), null, typeof(Animator));
            Placeholder.Compose(typeof(StartBattleScreen), null, typeof(Animation));
            Placeholder.Compose(typeof(CamAnim), null, typeof(Camera));
            // The world map: the city grid's camera, the map's route line, its two marker spawners and the marker prefab they
            // spawn, the countries' locators on the map (CountryDef.GeoLocator).
            Placeholder.Compose(typeof(CityGrid), "_camera", typeof(Camera));
            foreach (var locator in new[] { "FR", "IT", "RU", "BR", "CN" })
            {
                Placeholder.Compose(typeof(CitiesMap), "_locatorsRoot/" + locator);
            }
            Placeholder.Compose(typeof(CitiesMap), "_route", typeof(MeshRenderer));
            Placeholder.Compose(typeof(CitiesMap), "_destinationWidgetSpawner", typeof(Widget3dSpawner));
            Placeholder.Compose(typeof(CitiesMap), "_departureWidgetSpawner", typeof(Widget3dSpawner));
            Placeholder.Compose("CityMapMarker", null, typeof(CityMapMarker));
            Placeholder.SetData(typeof(Widget3dSpawner), "_widgetPrefab", Resources.Load<GameObject>("CityMapMarker"));
            Placeholder.Compose(typeof(ShopCardsScreen), null, typeof(CanvasRaycaster));
            Placeholder.Compose(typeof(ShopCardsScreen), "_detailedCardInfoPrefab", typeof(Fencing.Popups.DetailedCardInfoPopup));
            Placeholder.Compose(typeof(SportsmenRoom), "_previewRoomPrefab", typeof(Animator));
            Placeholder.Compose(typeof(SportsmenRoom), "_previewRoomPrefab/PlayerSlot", typeof(ObjectPreview));
            Placeholder.Compose(typeof(SportsmenRoom), "_previewRoomPrefab/OpponentSlot");
            Placeholder.Compose("AISportsman", null, typeof(SportsmanConstructor), typeof(PlayerAttack), typeof(Damager),
                typeof(MovesAnimationDataDispatcher), typeof(CharacterFSMHolder), typeof(CompositeInput), typeof(SportsmanVFXController), typeof(PlayerBackJump),
                typeof(PlayerInputInitializer), typeof(CharacterFsmVariablesBind));
            // The replay's camera under the sportsman (ReplayCameraController.ReplayCameras: tagged, under the player's root).
            Placeholder.ComposeTagged("AISportsman", "ReplayCamera", "ReplayCamera", typeof(Camera), typeof(CameraTools.Sources.CameraSettings));
            Placeholder.Compose(typeof(MainMenuScreen), "PlayerStats", typeof(PlayerStatsSpawner));
            Placeholder.Compose("RewardSplashScreen", null, typeof(MessageBoxRevenueScreen));
            Placeholder.Compose("CoachPriceConfirmationScreen", null, typeof(MessageBoxPriceScreen));
            Placeholder.Compose(typeof(MainMenuScreen), null, typeof(Animator), typeof(CanvasGroup));
            Placeholder.Compose(typeof(CustomizationScreen), null, typeof(Animator), typeof(CanvasRaycaster), typeof(UiData.UIRootContext));
            Placeholder.Compose(typeof(CardsViewWidthConverter), null, typeof(UnityEngine.UI.GridLayoutGroup));
            // The screens' controllers (AnimatedGuiScreen): the Hide clip ends with the event that completes the hide.
            Animator.AddHostClip("Hide", 0.25f, "OnCompleteHideAnimation");
            // The sportsman's controller, the action states CharacterFSMHolder plays (Fsm.BattleActionType, PlayerAttack.RunAction): an
            // attack's clip strikes and completes, a defence's (parry, volt) blocks and completes, the back jump's completes (PlayerBackJump).
            foreach (var attack in new[] { "Jab", "Lunge", "Feint", "Beat", "CounterAttack", "Remise", "GoForAttack", "ItsAttack", "ApprRun", "CounterTemp", "NullBlockCounter" })
            {
                Animator.AddHostClip(attack, 1.2f, "HitStart", "HitEnd", "AttackComplete");
            }
            Animator.AddHostClip("Doublet", 1.5f, "HitStart", "HitEnd", "HitStart", "HitEnd", "AttackComplete");
            Animator.AddHostClip("Parry", 1f, "BlockStart", "CanInterruptByAction", "BlockEnd", "BlockComplete");
            // The dodge (PlayerAttack.SideStep: the SIDE_STEP action, a defence) completes as a parry does, without a block.
            Animator.AddHostClip("SIDE_STEP", 0.5f, "BlockComplete");
            Animator.AddHostClip("Volt", 1f, "BlockStart", "CanInterruptByAction", "BlockEnd", "BlockComplete");
            Animator.AddHostClip("JumpBack", 0.5f, "AttackComplete");
            // The steps' clips carry the root motion that moves a sportsman (AnimatorAligner.OnAnimatorMove): a metre a second.
            Animator.AddHostClip("MoveForward", 1f, Vector3.forward);
            Animator.AddHostClip("MoveBackward", 1f, -Vector3.forward);
            // The win's cutscene (CutsceneController.Play): the guide animator's camera clip, per gender, for each idle state a fight
            // ends in (the sportsman's SabreIdle before the first step, Idle after).
            foreach (var camera in new[] { "M_Idle_1", "F_Idle_1", "M_SabreIdle_1", "F_SabreIdle_1" })
            {
                Animator.AddHostClip(camera, 5f);
            }
            Placeholder.Compose(typeof(ElevatorController), null, typeof(Animator));
            // The arena's scoreboard (four digits, each a mesh with its renderer, one quad a digit) and two judges.
            foreach (var digit in new[] { "_plrDigitUnitMesh", "_plrDigitTenMesh", "_oppDigitUnitMesh", "_oppDigitTenMesh" })
            {
                Placeholder.Compose(typeof(ArenaHitDigits), digit, typeof(MeshFilter), typeof(MeshRenderer));
            }
            Placeholder.SetData(typeof(ArenaHitDigits), "_digitsDuplicate", 1);
            Placeholder.Compose(typeof(ArenaJudgesController), "Judge1", typeof(Animator));
            Placeholder.Compose(typeof(ArenaJudgesController), "Judge2", typeof(Animator));
            // The rating screen's five stars, each tapped by its button (FencingToggleGroup).
            for (int i = 1; i <= 5; i++)
            {
                Placeholder.Compose(typeof(RatingScreen), "_ratingStarsGroup/Star" + i, typeof(UnityEngine.UI.Button));
            }
            // The credits' text under the root that CreditsScreen rolls at its speed (points a second) until its last line is past.
            Placeholder.Compose(typeof(CreditsScreen), "_root/Credits", typeof(UnityEngine.UI.Text));
            Placeholder.SetData(typeof(CreditsScreen), "_speed", 50f);
            // The fight's input screens: the container activates the one the battle mode takes (OnEnable) and hides it (OnDisable).
            Placeholder.ComposeInactive(typeof(BattleInputContainerScreen), "_standardInput", typeof(BattleInputStandardScreen));
            Placeholder.ComposeInactive(typeof(BattleInputContainerScreen), "_sabreInput", typeof(BattleInputSabreScreen));
            Placeholder.ComposeInactive(typeof(BattleInputContainerScreen), "_slideTapInput", typeof(BattleInputTapSlideScreen));
            Placeholder.ComposeInactive(typeof(BattleInputContainerScreen), "_tutorialScreen", typeof(BattleInputTutorialScreen));
            // The notifications' default preset: the pending notifications show over the screens that call
            // FencingNotificationManager.ShowNotifications (main menu, campaign map, the fight's HUD for a level's before-round
            // message, club, PvP, card and package shops, MK tower and its reward screen).
            Placeholder.SetData(typeof(NotificationSettings), "_defaultPreset", new NotificationPreset { Screens = new List<string>
                { "MainMenuScreen", "CampaignMMXScreen", "HUDScreen", "ClubScreen", "PvpScreen", "ShopCardsScreen", "PackageShopScreen",
                "LeaderboardScreen", "MkTowerRewardScreen" } });
            // One custom preset: the tower's welcome (MkTowerNotificationFirstTimeEntered, queued as the tower screen is first
            // enabled) shows in the tower only.
            Placeholder.SetData(typeof(NotificationSettings), "_customPresets", new List<NotificationPreset> { new NotificationPreset
                { NotificationName = "MkTowerNotificationFirstTimeEntered", Screens = new List<string> { "LeaderboardScreen" } } });
            // The tutorial's landmark prefab (BattleEffectsController.ShowLandmark instantiates it): an asset, not a scene object.
            Placeholder.Compose("LandmarkVfx", null, typeof(Landmark));
            Placeholder.SetData(typeof(BattleEffectsController), "_landmarkVfxPrefab", Resources.Load<GameObject>("LandmarkVfx"));
            // The sabre round's change-over effect (BattleEffectsController.ShowChangeOverEffect spawns it and plays its CompositeVFX).
            Placeholder.Compose("ChangeOverVfx", null, typeof(CompositeVFX));
            Placeholder.SetData(typeof(BattleEffectsController), "_changeOverVfxPrefab", Resources.Load<GameObject>("ChangeOverVfx"));
            // The slide-tap training's sequence element (QTESequenceGenerator instantiates it for each attack or defence to tap).
            Placeholder.Compose("QTESequenceElement", null, typeof(QTESequenceElementView), typeof(QTESequenceElementModel));
            Placeholder.SetData(typeof(QTESequenceGenerator), "_actionPrefab", Resources.Load<GameObject>("QTESequenceElement"));
            ComposeWeaponScreen();
            ComposeCharacters();
        }

        // The weapon screen's pages (UIItemsSourceBinding over its Objects), each with the WeaponPreviewSpawner that puts its
        // weapon's model (WeaponContext.Model) into the screen's preview, from the weapons' models named as the weapons.
        private static void ComposeWeaponScreen()
        {
            Placeholder.ComposeInactive(typeof(ChangeWeaponScreen), "Pages/_itemTemplate", typeof(WeaponPreviewSpawner));
            Placeholder.Compose(typeof(ChangeWeaponScreen), "Pages", typeof(UiData.UIItemsSourceBinding));
            Placeholder.SetData(typeof(WeaponPreviewSpawner), "_weapons", new List<GameObject>
            {
                Resources.Load<GameObject>("WeaponsIngame/epee"), Resources.Load<GameObject>("WeaponsIngame/sabre"),
                Resources.Load<GameObject>("WeaponsIngame/foil_05")
            });
            var screen = Resources.Load<ChangeWeaponScreen>(nameof(ChangeWeaponScreen));
            screen.gameObject.GetComponentInChildren<UiData.UIItemsSourceBinding>(true).Path = "Objects";
            screen.gameObject.GetComponentInChildren<WeaponPreviewSpawner>(true).Path = "Model";
        }

        // The sportsman's body models (Resources/Characters/<name>, SportsmanConstructor.InstantiateCharacter): the prefab's map
        // of gender to model and the model's parts the code finds by name.
        private static void ComposeCharacters()
        {
            var map = new List<SportsmanConstructor.PlayerCharToModel>();
            foreach (var gender in new[] { PlayerChar.Male, PlayerChar.Female })
            {
                var model = "Sportsman" + gender;
                map.Add(new SportsmanConstructor.PlayerCharToModel { PrefabName = model, CharType = gender });
                Placeholder.Compose(model, null, typeof(Animator), typeof(AnimEventDispatcher), typeof(AnimEventProcessor),
                    typeof(AnimEventSoundDispatcher), typeof(AnimatorAligner), typeof(WeaponChanger));
                ComposeWeaponBones(model);
                Placeholder.Compose(model, "sportsman_model", typeof(SkinnedMeshRenderer));
                Placeholder.Compose(model, "MaleChestCollision", typeof(MeshCollider));
                Placeholder.Compose(model, "HeadCollision", typeof(MeshCollider));
                Placeholder.Compose(model, "HelmetFlares");
                Placeholder.Compose(model, "Cylinder001");
                Placeholder.Compose(model, "WEAPON_SPARKS_LOC");
                Placeholder.Compose(model, "WireLoc");
                Placeholder.Compose(model, "SM_Chest_M");
            }
            Placeholder.SetData(typeof(SportsmanConstructor), "_characterPrefabsMap", map);
            foreach (var weapon in new[] { "item_weapon_basic", "item_weapon_rare", "epee", "sabre", "foil_05" })
            {
                ComposeWeaponBones(weapon);
                // The blade whose rays the sportsman's Damager casts while a hit is on (Saber, its SaberHistory).
                Placeholder.Compose(weapon, null, typeof(Saber), typeof(SaberHistory));
            }
        }

        // The bones WeaponChanger.SetWeapon binds between a model and its weapon (Resources/WeaponsIngame/<item id>).
        private static void ComposeWeaponBones(string prefab)
        {
            Placeholder.Compose(prefab, "SM_gun");
            for (int i = 1; i < 8; i++)
            {
                Placeholder.Compose(prefab, "SM_gun/SM_gun" + i);
            }
        }

        public static Initializer Build()
        {
            ComposePrefabs();
            WatchLog();
            var scene = new[]
            {
                Add("EventSystem", "EventSystem", typeof(EventSystem)),
                Add("FightingCameraSelector", "FightingCameraSelector", typeof(FightingCameraSelector)),
                Add("ArenaTrackPreset", "ArenaTrackPreset", typeof(ArenaTrackPreset)),
                Add("BlurOptimized", "BlurOptimized", typeof(BlurOptimized)),
                Add("Flags", "Flags", typeof(CustomizationFlags)),
                Add("HudLabels", "HudLabels"),
                Add("Main Camera", "MainCamera", typeof(Camera), typeof(DynamicCamera)),
                Add("IntroCamera", "IntroCamera", typeof(IntroCamera)),
                AddMapAnimation(),
                Add("Initializer", "Initializer", typeof(Initializer)),
                // The debug menu (Initializer.InitDebugMenu makes none): it builds its items on the container the Initializer made.
                Add("DebugMenu", "Untagged", typeof(ZentanoDebugMenu))
            };
            // The arena's fight camera (FightingCameraSelector._camera) is the main camera, which follows a fencer (DynamicCamera).
            Placeholder.SetData(typeof(FightingCameraSelector), "_camera", Array.Find(scene, go => go.tag == "MainCamera").GetComponent<Camera>());
            SceneManager.sceneLoaded -= MakeArena;
            SceneManager.sceneLoaded += MakeArena;
            foreach (var go in scene)
            {
                Placeholder.FillAll(go);
            }
            foreach (var go in scene)
            {
                go.SetActive(true);
            }
            return Array.Find(scene, go => go.tag == "Initializer").GetComponent<Initializer>();
        }

        // The world map's animated mesh (CitiesMap._mapAnimation), a quad of the map texture's proportions with its material: a
        // scene object beside the map, whose own object stays hidden until CitiesMap.Show has read the mesh's bounds and material.
        private static GameObject AddMapAnimation()
        {
            var animation = Add("MapAnimation", "Untagged", typeof(Animation));
            var map = Placeholder.CreateObject("Map");
            map.transform.SetParent(animation.transform, false);
            map.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds { extents = new Vector3(9.6f, 5.7f, 0f) } };
            map.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            Placeholder.SetData(typeof(CitiesMap), "_mapAnimation", animation.GetComponent<Animation>());
            return animation;
        }

        // A fight's level scene (SceneLoader loads it before each fight; the mediator destroys its "Arena" root after): the arena
        // objects whose Start takes the sportsmen that TaskMakePlayers made.
        private static void MakeArena(Scene scene, LoadSceneMode mode)
        {
            var arena = Add("Arena", "Arena");
            AddTo(arena, "BattleEffectsController", "BattleEffectsController", typeof(BattleEffectsController));
            var cutscene = AddTo(arena, "CutsceneController", "CutsceneController", typeof(CutsceneController));
            var startPoses = AddTo(arena, "ArenaStartPosController", "ArenaStartPosController", typeof(ArenaStartPosController));
            AddStartPos(startPoses, ArenaStartPosSportsman.Player, -1.5f);
            AddStartPos(startPoses, ArenaStartPosSportsman.Opponent, 1.5f);
            var effects = AddTo(arena, "ArenaEffectsController", "ArenaEffectsController", typeof(ArenaEffectsController));
            AddTo(arena, "ArenaSoundController", "Untagged", typeof(ArenaSoundController));
            var scoreboard = AddTo(arena, "Scoreboard", "Untagged", typeof(ArenaHitDigits));
            var judges = AddTo(arena, "Judges", "Untagged", typeof(ArenaJudgesController));
            Placeholder.FillAll(arena);
            // The cutscene's guide animator is held disabled: CutsceneController.Play enables it for a won fight's cutscene.
            cutscene.transform.Find("_guideAnimator").GetComponent<Animator>().enabled = false;
            // The arena objects that ArenaEffectsController tells of the fight's events, the judges' animators, and the
            // scoreboard's digits: a quad each, whose four uvs SegmentDigitMesh sets to the digit.
            SetSerialized(effects.GetComponent<ArenaEffectsController>(), "_arenaDynamicObjects", arena.GetComponentsInChildren<ArenaDynamicObject>(true));
            SetSerialized(judges.GetComponent<ArenaJudgesController>(), "_judgesAnimators", judges.GetComponentsInChildren<Animator>(true));
            foreach (var digit in scoreboard.GetComponentsInChildren<MeshFilter>(true))
            {
                digit.sharedMesh.uv = new Vector2[4];
            }
            foreach (Transform child in arena.transform)
            {
                child.gameObject.SetActive(true);
            }
            arena.SetActive(true);
        }

        // The arena's start positions (ArenaStartPosController takes its children's ArenaStartPos): the default track's, one a side,
        // facing the other.
        private static void AddStartPos(GameObject controller, ArenaStartPosSportsman sportsman, float x)
        {
            var go = Placeholder.CreateObject(sportsman + "StartPos");
            go.transform.SetParent(controller.transform, false);
            go.transform.localPosition = new Vector3(x, 0.755f, 0.518f);
            go.transform.localRotation = Quaternion.Euler(0f, x < 0f ? 90f : -90f, 0f);
            SetSerialized(go.AddComponent<ArenaStartPos>(), "_sportsman", sportsman);
        }

        // A serialized value of a level scene's object, which the scene holds for each of its objects.
        private static void SetSerialized(Component component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }

        private static GameObject Add(string name, string tag, params Type[] components)
        {
            var go = Placeholder.CreateObject(name);
            go.SetActive(false);
            go.tag = tag;
            foreach (var type in components)
            {
                Placeholder.AddComposed(go, type);
            }
            return go;
        }

        // A level scene's object under its root.
        private static GameObject AddTo(GameObject parent, string name, string tag, params Type[] components)
        {
            var go = Add(name, tag, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // The game's own analytics event "<task>_fail" names the failed task; Initializer logs "Initialization failed: ...".
        private static void WatchLog()
        {
            FailedTask = null;
            FailureMessage = null;
            PolicyAccepted = false;
            if (_watch != null)
            {
                UnityEngine.Debug.LogWritten -= _watch;
            }
            _watch = (text, type) =>
            {
                var fail = Regex.Match(text, @"^Flurry: (\w+)_fail$");
                if (fail.Success)
                {
                    FailedTask = fail.Groups[1].Value;
                }
                else if (text.StartsWith("Initialization failed: ", StringComparison.Ordinal))
                {
                    FailureMessage = text.Substring("Initialization failed: ".Length);
                }
            };
            UnityEngine.Debug.LogWritten += _watch;
        }

        // Runs frames until the start-up queue completes or fails, tapping the privacy policy's accept once its box has
        // settled on top; then lets the screens settle. True when the start completed.
        public static bool Run(Initializer initializer, int maxFrames)
        {
            Func<bool> ended = () => initializer.InitCompleted || FailureMessage != null;
            EngineLoop.RunUntil(() => ended() || PolicyBox != null, maxFrames);
            if (!ended() && PolicyBox != null)
            {
                EngineLoop.RunFrames(SettleFrames);
                var box = PolicyBox;
                if (box != null)
                {
                    Console.WriteLine("Host: the user taps the privacy policy's accept button (" + box.name + ".OnPressA).");
                    box.OnPressA();
                    PolicyAccepted = true;
                }
                EngineLoop.RunUntil(ended, maxFrames);
            }
            EngineLoop.RunFrames(SettleFrames);
            return initializer.InitCompleted;
        }

        private static MessageBoxScreen PolicyBox
        {
            get
            {
                var box = TopScreen as MessageBoxScreen;
                return box != null && box.name == PolicyBoxName ? box : null;
            }
        }

        // The dialog on top, else the screen on top of the back stack.
        public static Component TopScreen
        {
            get
            {
                var gui = UnityEngine.Object.FindObjectOfType<Gui>();
                if (gui == null)
                {
                    return null;
                }
                return gui.TopDialog != null ? gui.TopDialog : gui.TopScreen;
            }
        }
    }
}
