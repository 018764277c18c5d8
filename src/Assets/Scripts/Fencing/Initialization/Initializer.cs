/*
 * Builds the startup sequence as a TaskQueue in Awake, adding tasks in a fixed order: OBB
 * download, dependency injection, loading screen, network, timer, Facebook, player state, managers
 * and scene, the IInitable callbacks, UI preload, then the final service, player id and policy
 * steps. Label tasks sit before groups of these steps. On completion it sets InitCompleted and
 * invokes OnInitComplete; on failure it logs the exception and shows an error message box, leaving
 * InitCompleted false. Each finished task is also reported as a Flurry event.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Fencing.Initialization;
using DeadlyFast.SM.Core.UnityScripts;
using FlurrySDK;
using JetBrains.Annotations;
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using SM.Core;
using UnityDI;
using UnityEngine;
using Task = PestelLib.TaskQueueLib.Task;

namespace Fencing
{
    public partial class Initializer : MonoBehaviour
    {
        /// <summary>
        /// Invoked only from the queue-complete handler; a listener added after that point is not
        /// called for the finished run.
        /// </summary>
        public Action OnInitComplete = () => { };

        public static FilteredLogger UnityFilteredLogger { get; private set; }

        public bool InitCompleted { get; private set; }
        private TaskQueue _taskQueue = new TaskQueue();

        [UsedImplicitly]
        [SerializeField] private FpsDisplay _fpsDisplay;

        [UsedImplicitly]
        [SerializeField] private List<GameObject> _includedPrefabs;

        private void Awake()
        {
            InitCrashReporterAndLogs();

            _taskQueue.OnQueueComplete += TaskQueueOnOnQueueComplete;
            _taskQueue.OnQueueFailed += TaskQueueOnOnQueueFailed;
            _taskQueue.OnTaskCompleted += LogTaskCompleted;

            // The order of the AddTask calls is the queue order; TaskCallInit, which sets
            // GameInitState.InitComplete, sits after the scene and manager setup.
            _taskQueue.AddTask(new TaskDownloadObb());
            _taskQueue.AddTask(new TaskInitDependencyInjection());
            _taskQueue.AddTask(new TaskShowLoadingScreen());
            _taskQueue.AddTask(new TaskCheckFreeSpace());
            // Each label task takes a key string and is placed just before the step it names.
            _taskQueue.AddTask(new TaskShowStateLabel("init_network_subsystem"));
            _taskQueue.AddTask(new TaskInitRequestQueue());
            _taskQueue.AddTask(new TaskCheckServerConnection());
            _taskQueue.AddTask(new TaskShowStateLabel("init_timemachine"));
            _taskQueue.AddTask(new TaskInitTimer());
            _taskQueue.AddTask(new TaskShowStateLabel("init_facebook"));
            _taskQueue.AddTask(new TaskDelayOneFrame());
            _taskQueue.AddTask(new FacebookIntegration.TaskInitFacebook());
            _taskQueue.AddTask(new TaskShowStateLabel("init_player_state"));
            _taskQueue.AddTask(new TaskInitPlayerState());
            _taskQueue.AddTask(new TaskProcessStateVersion());
            _taskQueue.AddTask(new TaskShowStateLabel("init_make_players"));
            _taskQueue.AddTask(new TaskMakePlayers());
            _taskQueue.AddTask(new TaskInitManagers());
            _taskQueue.AddTask(new TaskShowStateLabel("init_scene"));
            _taskQueue.AddTask(new TaskInitScene());
            _taskQueue.AddTask(new TaskShowStateLabel("init_objects"));
            _taskQueue.AddTask(new TaskCallInit());
            _taskQueue.AddTask(new TaskDelayOneFrame());
            _taskQueue.AddTask(new TaskShowStateLabel("init_cache_flags"));
            _taskQueue.AddTask(new TaskShowStateLabel("init_make_preview_scene"));
            _taskQueue.AddTask(new TaskMakeSportsmenRoom());
            _taskQueue.AddTask(new TaskShowStateLabel("init_make_cache_ui"));
            _taskQueue.AddTask(new TaskUIPreload());
            _taskQueue.AddTask(new TaskGameServiceInitialize());
            _taskQueue.AddTask(new TaskPlayerId());
            _taskQueue.AddTask(new TaskPrivatePolicyDialog());


            // The handlers are subscribed above, before RunQueue, so completion or failure is
            // observed even if the queue finishes during this call.
            _taskQueue.RunQueue();
        }

        private void InitDebugMenu()
        {
        }

        private void OnDestroy()
        {
            // Unsubscribes the same three handlers, so the queue no longer calls into a destroyed
            // component.
            _taskQueue.OnQueueComplete -= TaskQueueOnOnQueueComplete;
            _taskQueue.OnQueueFailed -= TaskQueueOnOnQueueFailed;
            _taskQueue.OnTaskCompleted -= LogTaskCompleted;
        }

        private void Log(string message)
        {
            Debug.LogError(message);
        }

        private void LogWarning(string message)
        {
            Debug.LogError(message);
        }

        private void LogError(string message)
        {
            Debug.LogError(message);
        }

        private void TaskQueueOnOnQueueFailed(Task task, Exception exception)
        {
            Debug.LogError("Initialization failed: " + exception.Message);

            // Passes an empty description, then fills it through SetComplexDescription with the
            // exception message as its argument.
            var messageBox = MessageBoxScreen.ShowError("system_error_caption", string.Empty);
            messageBox.SetComplexDescription("system_error_init", exception.Message);
        }

        void TaskQueueOnOnQueueComplete()
        {
            InitCompleted = true;
            InitDebugMenu();
            OnInitComplete();
        }

        private void LogTaskCompleted(Task task, bool success)
        {
            var successStr = success ? "success" : "fail";

            // Event names join the task's class name and its outcome, for example
            // TaskInitTimer_success or TaskCheckFreeSpace_fail.
            Flurry.LogEvent(string.Format("{0}_{1}", task.GetType().Name, successStr));
        }
    }
}
