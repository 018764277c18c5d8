/*
 * Initialization task that injects its dependencies, attaches a failure handler to the shared
 * request queue and completes at once. The handler stays attached for every later failed request.
 * It logs the response and exception as JSON, then picks a dialog. No response shows a
 * no-server-response error. A deprecated client shows an update dialog that opens the store. A
 * changed version shows a critical error and halts time. Any other code shows a generic init error
 * with the exception message.
 */
using System;
using PestelLib.ClientConfig;
using PestelLib.Localization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogicClient;
using PestelLib.TaskQueueLib;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;
using S;
using Fencing;
using Newtonsoft.Json;
using PestelLib.FencingSerialization;

namespace Assets.Scripts.Fencing.Initialization
{
    public class TaskInitRequestQueue : Task
    {
        [Dependency]
        private RequestQueue _requestQueue;

        [Dependency]
        private LocalizationData _localization;

        [Dependency]
        private PestelLib.ClientConfig.Config _config;

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            // Nothing here unsubscribes the handler, so it outlives this task.
            _requestQueue.OnFailed += OnFailedRequest;
            // The task completes without sending or waiting for any request.
            OnComplete(this);
        }

        private void OnFailedRequest(Response response, Exception exception)
        {
            UnityEngine.Debug.LogWarning ("TaskInitRequestQueue: " + JsonConvert.SerializeObject (response) + " " + JsonConvert.SerializeObject (exception));
            // A null response means the server never answered. The exception carries the only text
            // available for the dialog.
            if (response == null)
            {
                ShowNoResponse(exception);
                return;
            }
            switch (response.ResponseCode)
            {
                case ResponseCode.CLIENT_VERSION_IS_DEPRECATED:
                    ShowOldVersionDialog();
                    break;
                case ResponseCode.VERSION_HAS_CHANGED:
                    HashCheckMismatch(exception);
                    break;
                default :
                    var exceptionMessageBox = MessageBoxScreen.ShowError("system_error_caption", string.Empty);
                    // This branch reads exception.Message, so it expects a non-null exception
                    // alongside the response.
                    exceptionMessageBox.SetComplexDescription("system_error_init", exception.Message);
                    break;  
            }
        }

        private void ShowNoResponse(Exception exception)
        {
            var messageBox = MessageBoxScreen.ShowError("system_error_caption", "system_error_no_server_response");
            messageBox.SetComplexDescription(exception.Message);
        }

        private void HashCheckMismatch(Exception exception)
        {
            MessageBoxScreen.ShowError("system_error_critical", exception.Message);
            var sharedLogic = ContainerHolder.Container.Resolve<PestelLib.SharedLogic.SharedLogicCore>();
            var state = FencingSerializer.Deserialize<SportsmanState>(sharedLogic.SerializedState);
            string stateData = JsonConvert.SerializeObject(state);
            // Passes a time scale of 0 for the unscaled time type, so the game stays halted behind
            // the critical error.
            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Unscaled, 0);
            var commandProcessor = ContainerHolder.Container.Resolve<CommandProcessor>();
            var commandLog = commandProcessor.GetCommandLog();
            if (!string.IsNullOrEmpty(commandLog))
            {
            }
        }

        private void ShowOldVersionDialog()
        {
            // Only the description key differs by platform. iOS gets the ios text and every other
            // platform gets the android text. Both update buttons open the same store link.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {              
                MessageBoxScreen.ShowError("system_error_wrong_version_caption", "system_error_wrong_version_ios", "system_error_wrong_version_update", null, () => 
                {
                    Application.OpenURL(GameReferences.MarketUri);
                });
            }
            else
            {
                MessageBoxScreen.ShowError("system_error_wrong_version_caption", "system_error_wrong_version_android", "system_error_wrong_version_update", null, () => 
                {
                    Application.OpenURL(GameReferences.MarketUri);
                });
            }        
        }
    }
}
