/*
 * Scene setup task. It injects its dependencies, then adds a CameraStackNode set to activate on
 * start to the object named "Main Camera". It then initializes DOTween and completes.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PestelLib.Localization;
using PestelLib.ObjectsPool;
using PestelLib.QualitySwitcher;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TaskInitScene : Task
	{
		[Dependency]
		private LocalizationData _localization;

		[Dependency]
		private GameBBMediator _gameBbMediator;

		[Dependency]
		private MasterAudio _masterAudio;

		[Dependency]
		private ArenaEffectsController _effectsController;

		[Dependency]
		private CameraStack _stack;

		[Dependency]
		private ReplayCameraController _replayCameraController;

		[Dependency]
		private CommandProcessorEventHandler _commandProcessorEventHandler;

		[Dependency]
		private QualitySettingsManager _qualitySettingsManager;

		[Dependency]
		private PoolManager _poolManager;

		[Dependency]
		private CameraStack _cameraStack;

		[Dependency]
		private QuestStateStorage _questStateStorage;

		[Dependency]
		private QuestEventsProcessor _questEventsProcessor;

		[Dependency]
		private UIVolumeControl _uiVolumeControl;

		[Dependency]
		private AINames _aiNames;

		[Dependency]
		private MRGS _mrgs;

		[Dependency]
		private ConnectionChecker _connectionChecker;

		[Dependency]
		private IFencingStats _fencingStats;

		[Dependency]
		private PvpConnectionChecker _pvpConnectionChecker;

		public override void Run()
		{
			ContainerHolder.Container.BuildUp(this);
			// GameObject.Find returns null when no active object has this name, so an active "Main
			// Camera" must be in the scene.
			GameObject obj = GameObject.Find("Main Camera");
			CameraStackNode cameraStackNode = obj.AddComponent<CameraStackNode>();
			// Start has not yet run on a freshly added component, so this flag is set before the
			// node reads it.
			cameraStackNode.activateOnStart = true;
			// DOTween is initialized with default settings before any tween is created.
			DOTween.Init();
			OnComplete(this);
		}
	}
}
