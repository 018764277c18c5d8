// Stand-in for the maker's framework (PestelLib.SharedLogicClient.CommandProcessor): runs each command at once on the shared
// logic registered in the container (ISharedLogic, i.e. SharedLogicCore), keeps the command log and queues the command for
// the server; the queue goes to the server (RequestQueue) as one command batch on the next frame. After each command it
// saves the state locally, as TaskInitPlayerState.LoadLocalState reads it on the next start.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PestelLib.FencingSerialization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicBase;
using PestelLib.Utils;
using S;
using UnityDI;
using UnityEngine;

namespace PestelLib.SharedLogicClient
{
    public class CommandProcessor : MonoBehaviour
    {
        // As TaskInitPlayerState has them: SavePath (persistentDataPath + this), SavePathBak (+ ".bak") and SaveVersion.
        private const string SaveFileName = "/saveRealtime.bin";
        private const int SaveVersion = 45;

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
            SaveState(sharedLogic as SharedLogicCore);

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

        // The local save that TaskInitPlayerState.LoadLocalState reads: the state's bytes as FencingSerializer writes them, the
        // previous file kept as the .bak, PlayerPrefs "SaveVersion" and "SaveCRC" (the CRC-32 of the bytes).
        private static void SaveState(SharedLogicCore core)
        {
            if (core == null)
            {
                return;
            }
            var bytes = FencingSerializer.Serialize(core.State);
            var path = Application.persistentDataPath + SaveFileName;
            if (File.Exists(path))
            {
                File.Copy(path, path + ".bak", true);
            }
            File.WriteAllBytes(path, bytes);
            PlayerPrefsCached.SetInt("SaveVersion", SaveVersion);
            PlayerPrefsCached.SetInt("SaveCRC", (int)Crc32.Compute(bytes));
            PlayerPrefs.Save();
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
