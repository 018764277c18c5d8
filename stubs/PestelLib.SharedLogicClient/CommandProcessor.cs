// Stand-in for the maker's framework (PestelLib.SharedLogicClient.CommandProcessor): runs each command at once on the shared
// logic registered in the container (ISharedLogic, i.e. SharedLogicCore), keeps the command log and queues the command for
// the server; the queue goes to the server (RequestQueue) as one command batch on the next frame.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogicBase;
using S;
using UnityDI;
using UnityEngine;

namespace PestelLib.SharedLogicClient
{
    public class CommandProcessor : MonoBehaviour
    {
        private readonly List<string> _commandLog = new List<string>();
        private CommandBatch _pending = new CommandBatch();

        public void ExecuteCommand(object command, Action onComplete = null)
        {
            var sharedLogic = ContainerHolder.Container == null ? null : ContainerHolder.Container.Resolve<ISharedLogic>();
            if (sharedLogic == null)
            {
                throw new InvalidOperationException("CommandProcessor: no shared logic (ISharedLogic) is registered");
            }

            sharedLogic.Process(command);

            _commandLog.Add(command.GetType().Name + " " + JsonConvert.SerializeObject(command));
            var envelope = command as Command ?? Command.Wrap(command);
            if (envelope.Unwrap() != null)
            {
                envelope.SerialNumber = sharedLogic.CommandSerialNumber;
                envelope.Timestamp = DateTime.UtcNow.Ticks;
                _pending.commandsList.Add(envelope);
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }

        public string GetCommandLog()
        {
            return string.Join("\n", _commandLog);
        }

        private void Update()
        {
            if (_pending.commandsList.Count == 0 || ContainerHolder.Container == null)
            {
                return;
            }
            var requestQueue = ContainerHolder.Container.Resolve<RequestQueue>();
            var networkState = ContainerHolder.Container.Resolve<NetworkState>();
            if (requestQueue == null || (networkState != null && networkState.OfflineMode))
            {
                return;
            }
            var batch = _pending;
            _pending = new CommandBatch();
            requestQueue.SendRequest(new Request { CommandsBatch = batch }, (response, data) => { });
        }
    }
}
