// Stand-in for the maker's framework (PestelLib.ServerClientUtils.RequestQueue): hands each request to the game-server
// stand-in in process (no address is called) and calls the callbacks with its answer at once.
using System;
using GameServer;
using S;
using UnityEngine;

namespace PestelLib.ServerClientUtils
{
    public class RequestQueue
    {
        public event Action<Response, Exception> OnConnectionProblem = (response, exception) => { };

        public event Action<Response, Exception> OnFailed = (response, exception) => { };

        // Set when the player id must not be taken from the answers (the id was just replaced).
        public bool DisableWritePlayerIdFromResponse { get; set; }

        // onConnectionProblem and onError are never called: the in-process server is always reachable.
        public void SendRequest(Request request, Action<Response, DataCollection> onComplete,
            Action<Response, Exception> onConnectionProblem = null, Action<Response, Exception> onError = null,
            Action<Response, Exception> onFailed = null)
        {
            if (request.UserId == 0)
            {
                request.UserId = PlayerPrefs.GetInt("PlayerId", 0);
            }

            Response response;
            DataCollection data;
            try
            {
                response = GameServerStandIn.Handle(request, out data);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                if (onFailed != null)
                {
                    onFailed(null, e);
                }
                OnFailed(null, e);
                return;
            }

            if (!DisableWritePlayerIdFromResponse && response.PlayerId != 0 && response.PlayerId != request.UserId)
            {
                PlayerPrefs.SetInt("PlayerId", response.PlayerId);
            }

            if (onComplete == null)
            {
                return;
            }
            // As with an answer arriving from the network, an exception in the caller's callback is logged, not thrown back to the sender.
            try
            {
                onComplete(response, data);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
