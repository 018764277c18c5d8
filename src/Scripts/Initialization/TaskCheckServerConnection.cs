/*
 * Startup task that either completes at once or sends a time-sync request through the shared
 * request queue and waits for it to succeed. While waiting, it listens to the queue's
 * connection-problem event and shows a retry message box whose button calls Retry. On success it
 * unsubscribes, hides any open box and calls OnComplete.
 */
using System;
using PestelLib.ClientConfig;
using PestelLib.Localization;
using PestelLib.ServerClientUtils;
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using S;
using UnityDI;

namespace Fencing
{
	public class TaskCheckServerConnection : Task
	{
		[Dependency]
		private RequestQueue _requestQueue;

		[Dependency]
		private LocalizationData _localization;

		[Dependency]
		private Config _config;

		[Dependency]
		private NetworkState _networkState;

		[Dependency]
		private Gui _gui;

		private bool _completed;

        private MessageBoxScreen _errorMessageBox;

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            // When local state is used or offline mode is off, no request is sent; the success
            // handler is called with nulls to finish straight away.
            if (_config.UseLocalState || _networkState.OfflineMode == false)
			{
				OnPlayerLogin();
				OnRequestCompleted(null,null);
			}
			else
			{
				_requestQueue.OnConnectionProblem += OnConnectionProblem;

				Retry();
			}
		}

		private void OnConnectionProblem(Response response, Exception exception)
        {
            // Only one error box is open at a time, so repeated connection problems while it is
            // shown add nothing.
            if(_errorMessageBox == null)
            {
                _errorMessageBox = MessageBoxScreen.ShowError("required_online_caption", "required_online_description",
                "required_online_retry", null, Retry);
                _errorMessageBox.IsAutoHide = true;
            }
        }

		private void OnRequestCompleted(Response response, DataCollection dataCollection)
		{
			// Ignores any later success so that unsubscribing and OnComplete each happen once.
			if(_completed)
			{
				return;
			}

			_requestQueue.OnConnectionProblem -= OnConnectionProblem;

            if(_errorMessageBox != null)
            {
                _gui.Hide(_errorMessageBox.gameObject);
                _errorMessageBox = null;
            }

			_completed = true;
            
			OnPlayerLogin();

			OnComplete(this);
		}

		private void OnRequestFailed(Response response, Exception exception)
		{
			// For this response code no box is shown and the task keeps waiting.
			if (response.ResponseCode == ResponseCode.BalanceModificationForbidenWhileLevelsUpdate)
			{
				return;
			}
			ShowConnectionFailedMessge(_errorMessageBox, Retry);
		}

		private void Retry()
		{
			_requestQueue.SendRequest(new Request()
			{
				SyncTime = new SyncTime()
			}, OnRequestCompleted,
				null,
				null,
				OnRequestFailed);
			
            // Clearing the field after each send lets the next connection problem open a new error
            // box.
            _errorMessageBox = null;
		}

		private void OnPlayerLogin()
		{
		}

        public static void ShowConnectionFailedMessge(MessageBoxScreen messageBox, Action retryAction)
        {
            
            if (messageBox == null)
            {
                messageBox = MessageBoxScreen.ShowError("required_online_caption", "required_online_description",
                    "required_online_retry", null, retryAction);
                messageBox.IsAutoHide = true;
            }
        }

    }
}
