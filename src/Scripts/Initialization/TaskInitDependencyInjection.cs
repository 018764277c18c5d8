using FacebookIntegration;
using PestelLib.ClientConfig;
using PestelLib.Log;
using PestelLib.Localization;
using PestelLib.MecanimTransitionStorage;
using PestelLib.Replay;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.TaskQueueLib;
using PestelLib.Utils;
using S;
using PestelLib.ObjectsPool;
using PestelLib.QualitySwitcher;
using UnityDI;
using UnityEngine;
using System;
using Billing;
using PestelLib.UI;
using UiData;
using Fencing.AttackMovesData;
using PlayGamesIntegration;
using UnityEngine.EventSystems;

namespace Fencing
{
    public class TaskInitDependencyInjection : Task
    {
        private static Config _config;
        private static CommandProcessorEventHandler _commandProcessorEventHandler;
        private static RequestQueue _requestQueue;
        private static LocalizationData _localizationData;
        private static AINames _aiNames;

        public TaskInitDependencyInjection()
        {
        }

        public override void Run()
        {
            Debug.Log("Starting dependency injection!");
            var container = new Container();
            ContainerHolder.Container = container;

			container.RegisterUnitySingleton<DefinitionsComponent>();

			container.RegisterCustom<Definitions>(() =>
			{
				return ContainerHolder.Container.Resolve<DefinitionsComponent>().Defs;
			});

            container.RegisterUnityTag<EventSystem>("EventSystem");
            container.RegisterUnityTag<ArenaEffectsController>("ArenaEffectsController");
            container.RegisterUnityTag<ArenaStartPosController>("ArenaStartPosController");

            container.RegisterUnityTag<BattleEffectsController>("BattleEffectsController");
            container.RegisterUnityTag<CutsceneController>("CutsceneController");
            container.RegisterUnityTag<FightingCameraSelector>("FightingCameraSelector");
            container.RegisterUnityTag<ArenaTrackPreset>("ArenaTrackPreset");
            container.RegisterUnityTag<Initializer>("Initializer");
            container.RegisterUnityTag<BlurOptimized>("BlurOptimized");

            container.RegisterUnitySingleton<SafeAreaManager>();
            container.RegisterUnitySingleton<AISettingsPresetHolder>();
            container.RegisterUnitySingleton<BattleActionsSequencePreset>();
            container.RegisterUnitySingleton<FadeEffect>();
            container.RegisterUnitySingleton<MovesAnimationDataContainer>();
            container.RegisterUnitySingleton<AdsManager>();
            container.RegisterUnitySingleton<UICamera>();
            container.RegisterUnitySingleton<MkTowerManager>();
            container.RegisterUnitySingleton<TextFitManager>();
            container.RegisterUnitySingleton<Gui>();


            container.RegisterUnityTag<CustomizationFlags>("Flags");

            container.RegisterUnityTag<Player>("Player", "Player");
            container.RegisterUnityTag<SportsmanCustomizationBase>("Player", "Player");
            container.RegisterUnityTag<PlayerAttack>("Player", "Player");
            container.RegisterUnityTag<SportsmanConstructor>("Player", "Player");
            container.RegisterUnityTag<Transform>("Player", "Player");
            container.RegisterUnityTag<Damager>("Player", "Player");
            container.RegisterUnityTag<MovesAnimationDataDispatcher>("Player", "Player");

            container.RegisterUnityTag<AISportsman>("Opponent", "Opponent");
            container.RegisterUnityTag<SportsmanCustomizationAI>("Opponent", "Opponent");
            container.RegisterUnityTag<SportsmanConstructor>("Opponent", "Opponent");
            container.RegisterUnityTag<Transform>("Opponent", "Opponent");
            container.RegisterUnityTag<PlayerAttack>("Opponent", "Opponent");
            container.RegisterUnityTag<Damager>("Opponent", "Opponent");
            container.RegisterUnityTag<MovesAnimationDataDispatcher>("Opponent", "Opponent");

            container.RegisterUnitySingleton<NotificationSettings>();
            container.RegisterUnitySingleton<Money>();
            container.RegisterUnitySingleton<ValbeVo.Rating>();
            container.RegisterUnitySingleton<GameBBMediator>();

            container.RegisterUnityTag<Transform>("HudLabels");

            container.RegisterUnityTag<DynamicCamera>("MainCamera");
            container.RegisterUnityTag<Camera>("MainCamera");
            container.RegisterUnityTag<IntroCamera>("IntroCamera");
            container.RegisterUnitySingleton<SportsmenRoom>();
            container.RegisterUnitySingleton<SwipeInput>();
            container.RegisterUnitySingleton<CameraStack>();
            container.RegisterUnitySingleton<CommandProcessor>();
            container.RegisterUnitySingleton<ReplayManager>();
            container.RegisterUnitySingleton<ReplayCameraController>();
            container.RegisterUnitySingleton<GamePause>();
            container.RegisterUnitySingleton<ReplayableEventsQueue>();
            container.RegisterUnitySingleton<UpdateProvider>();
            container.RegisterUnitySingleton<UnityEventsProvider>();

            container.RegisterUnityResource<Projector>("ShadowProjector");

            container.RegisterUnitySingleton<DarkTonic.MasterAudio.MasterAudio>();

            container.RegisterUnitySingleton<SharedTime>();
            container.RegisterUnitySingleton<FencingNotificationManager>();
            container.RegisterUnitySingleton<CampaignMessagesManager>();
            container.RegisterUnitySingleton<FacebookApiRequestQueue>();

            container.RegisterUnitySingleton<CustomButtonManager>();
            container.RegisterUnitySingleton<FacebookFriendProfileHolder>();
            container.RegisterUnitySingleton<FacebookLogin>();

            container.RegisterUnitySingleton<PlayGamesController>();

            container.RegisterUnitySingleton<QuestStateStorage>();

            container.RegisterUnitySingleton<FixtureListDataContainer>();

            container.RegisterUnitySingleton<CityGrid>();
            container.RegisterUnitySingleton<QuestEventsProcessor>();

            container.RegisterUnitySingleton<AILogicHolder>();
 

            container.RegisterUnitySingleton<QualitySettingsManager>();
            container.RegisterUnitySingleton<PoolManager>();

            container.RegisterUnitySingleton<TutorialInfoDispatcher>();

            container.RegisterUnitySingleton<ActionTutorialNotificationController>();

            container.RegisterUnitySingleton<CustomizationDataStorage>();

            container.RegisterUnitySingleton<UIVolumeControl>();
            container.RegisterUnitySingleton<AchievementsHolder>();
            container.RegisterUnitySingleton<DelayedInvokingSystem>();
            container.RegisterUnitySingleton<MRGS>();
            container.RegisterUnitySingleton<PushNotificationsTracker>();

            container.RegisterCustom<IBilling>(() => ContainerHolder.Container.Resolve<MRGS>().Billing);
            container.RegisterUnitySingleton<NetworkState>();
            container.RegisterUnitySingleton<PvpConnectionChecker>();

            var actionQueueService = new Fencing.ActionService.ActionQueueService();
            container.RegisterInstance<Fencing.ActionService.ActionQueueService>(actionQueueService);

            var gameSessionData = new GameSessionData();
            container.RegisterInstance<GameSessionData>(gameSessionData);

            container.RegisterUnitySingleton<MyTrackerFencingStats>();
            container.RegisterUnitySingleton<IFencingStats, FencingStats>();
            container.RegisterSingleton<FencingStatExtension>();

            var sharedConfig = new SharedConfig();

            container.RegisterCustom<Config>(() =>
            {
                if (_config == null)
                {
                    var configFile =
#if UNITY_ANDROID
                        "configAndroidRelease"
#else
                        "configAndroidRelease"
#endif
                        ;
                    _config = new Config(configFile);
                    ContainerHolder.Container.BuildUp(_config);
                }
                return _config;
            });

            container.RegisterCustom<CommandProcessorEventHandler>(() =>
            {
                if (_commandProcessorEventHandler == null)
                {
                    _commandProcessorEventHandler = new CommandProcessorEventHandler();
                    ContainerHolder.Container.BuildUp(_commandProcessorEventHandler);
                }
                return _commandProcessorEventHandler;
            });

            container.RegisterCustom<RequestQueue>(() =>
            {
                if (_requestQueue == null)
                {
                    _requestQueue = new RequestQueue();
                    ContainerHolder.Container.BuildUp(_requestQueue);
                }
                return _requestQueue;
            });

            container.RegisterCustom<LocalizationData>(() =>
            {

                if (_localizationData == null)
                {
                    _localizationData = new LocalizationData();
                    ContainerHolder.Container.BuildUp(_localizationData);
                }
                return _localizationData;
            });

            container.RegisterCustom<AINames>(() =>
            {
                if (_aiNames == null)
                {
                    _aiNames = new AINames();
                    ContainerHolder.Container.BuildUp(_aiNames);
                }
                return _aiNames;
            });

            OnComplete(this);
        }
    }
}
