/*
 * Signs the player in to Google Play Games and links that account to the game server. Login
 * activates the platform and authenticates unless the player is already signed in. On success it
 * runs a local login command and sends the Play Games id to the server. The reply either reports
 * success to the caller or offers to move the player's progress. Confirming switches the stored
 * player id to the one in the reply, while declining reports success and resends the id with
 * Forced set. Connection problems during the request show a retry message.
 */
using System;
using JetBrains.Annotations;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UnityEngine;
using UnityDI;

namespace PlayGamesIntegration
{
    public class PlayGamesController : MonoBehaviour
    {
        [Dependency][UsedImplicitly]private CommandProcessor _commandProcessor;
        [Dependency][UsedImplicitly]private RequestQueue _requestQueue;
        [Dependency] private Gui _gui;
        private Fencing.MessageBoxScreen _errorMessageBox;
        public bool IsAuthenticated
        {
            get { return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated(); }
        }

        /// <summary>
        /// An empty default, so the result handler can be invoked even if Login has not set a
        /// callback.
        /// </summary>
        private System.Action<bool> OnLoginResult = (bool success) =>
        {
        };

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void Login(Action<bool> onLoginResult, bool silent = false)
        {
            GooglePlayGames.PlayGamesPlatform.Activate();
            OnLoginResult = onLoginResult;
            // Players who are already signed in skip Authenticate and go straight to the success
            // path.
            if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                OnAuthentificationResult(true, "Success!");
            }
            else
            {
                // The silent flag is passed through to Authenticate, and the result arrives in
                // OnAuthentificationResult.
                GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(OnAuthentificationResult, silent);
            }
        }

        public void Logout()
        {
            if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            }
        }

        private void OnAuthentificationResult(bool success, string message)
        {
            if (success == false)
            {
                // handle failure to authenticate
                OnLoginResult(false);
            }
            else
            {
                _commandProcessor.ExecuteCommand(new S.CommandPlayGamesLogin {PlayGamesUserId = GooglePlayGames.PlayGamesPlatform.Instance.GetUserId()}, null);
                // Subscribed only for this request and removed again in OnSetIdRequestComplete.
                _requestQueue.OnConnectionProblem += OnConnectionProblem;
                _requestQueue.SendRequest(new S.Request
                {
                    SetPlayGamesIdRequest = new S.SetPlayGamesIdRequest
                    {
                        PlayGamesId = GooglePlayGames.PlayGamesPlatform.Instance.GetUserId()
                    }
                }, OnSetIdRequestComplete);
            }
        }

        private void OnMigrationConfirmed(S.SetPlayGamesIdResponse playGamesResponce)
        {
            // The new id is saved to PlayerPrefs immediately and then applied to shared logic
            // through CommandOverrideUserId. The caller's login callback is not invoked on this
            // path.
            _requestQueue.DisableWritePlayerIdFromResponse = true;
            PlayerPrefs.SetInt("PlayerId", playGamesResponce.NewPlayerId);
            PlayerPrefs.Save();
            _commandProcessor.ExecuteCommand(new S.CommandOverrideUserId {NewId = playGamesResponce.NewPlayerId}, null);
            Fencing.MessageBoxScreen.Show("progress_transfered_caption", "progress_transfered_description");
        }

        private void OnMigrationRejected()
        {
            // Success is reported first, and the reply to the forced resend is ignored.
            OnLoginResult(true);
            _requestQueue.SendRequest(new S.Request
            {
                SetPlayGamesIdRequest = new S.SetPlayGamesIdRequest
                {
                    PlayGamesId = GooglePlayGames.PlayGamesPlatform.Instance.GetUserId(),
                    Forced = true
                }
            }, (response, data) => {
            });
        }

        private void OnSetIdRequestComplete(S.Response response, S.DataCollection container)
        {
            _requestQueue.OnConnectionProblem -= OnConnectionProblem;
            // A reply means the request got through, so any connection-failed box that is still
            // open is closed.
            if (_errorMessageBox != null)
            {
                _gui.Hide(_errorMessageBox.gameObject);
                _errorMessageBox = null;
            }

            var resp = PestelLib.ServerShared.CommonSerializer.Deserialize<S.SetPlayGamesIdResponse>(container.Data);

            // A failed response leads to a yes/no dialog: yes calls OnMigrationConfirmed with this
            // response, and no calls OnMigrationRejected.
            if (resp.Success)
                OnLoginResult(true);
            else
            {
                Fencing.MessageBoxScreen.Show("play_services_login_result", 
                                              "play_services_migrate_progress", 
                                              "common_yes", 
                                              "common_no", 
                                              () => OnMigrationConfirmed(resp), 
                                              OnMigrationRejected);
            }
        }

        private void Retry()
        {
            // Resends with the current user id and the same completion handler.
            SendRequest(GooglePlayGames.PlayGamesPlatform.Instance.GetUserId());
            _errorMessageBox = null;
        }

        private void SendRequest(string userId)
        {
            _requestQueue.SendRequest(new S.Request {SetPlayGamesIdRequest = new S.SetPlayGamesIdRequest {PlayGamesId = userId}}, OnSetIdRequestComplete);
        }

        private void OnConnectionProblem(S.Response response, Exception exception)
        {
            // Retry is passed as the action for the connection-failed message.
            Fencing.TaskCheckServerConnection.ShowConnectionFailedMessge(_errorMessageBox, Retry);
        }
    }
}
