/*
 * Shows an error box, built from two message keys, when the request queue reports a connection
 * problem. It does this only while the mediator reports IsInMenu, and the response and exception
 * are ignored.
 */
using System;
using PestelLib.Localization;
using PestelLib.ServerClientUtils;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ConnectionChecker : MonoBehaviour
    {
        [Dependency]
        private RequestQueue _requestQueue;
        [Dependency]
        private GameBBMediator _gameBbMediator;
        [Dependency]
        private LocalizationData _localizationData;

        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so the queue does not keep the handler
            // of a destroyed checker.
            _requestQueue.OnConnectionProblem += OnConnectionProblem;
        }

        private void OnConnectionProblem(Response response, Exception exception)
        {
            if (_gameBbMediator.IsInMenu)
            {
                MessageBoxScreen.ShowError(
                    "connection_problem_caption",
                    "connection_problem_description",
                    null);
            }
        }

        private void OnDestroy()
        {
            _requestQueue.OnConnectionProblem -= OnConnectionProblem;
        }
    }
}
