/*
 * Replays a recorded command log against a freshly built shared logic when the scene starts. Start
 * builds a new dependency container, injects this component, registers a SharedLogicCore seeded
 * with a default state and asks the server to reset. The reset reply triggers an init request, and
 * the init reply stores the player id and starts the replay. The replay reads length-prefixed
 * command batches from a binary file. It writes each command's type and JSON to a readable log and
 * executes it through the CommandProcessor.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using S;
using Newtonsoft.Json;
using PestelLib.ClientConfig;
using PestelLib.FencingSerialization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using UnityDI;
using PestelLib.SharedLogicBase;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using PestelLib.Utils;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Fencing
{
    public class SharedLogicTest : MonoBehaviour
    {
        [Dependency] private DefinitionsComponent _defs;
        [Dependency] private Config _config;
        [Dependency] private RequestQueue _requestQueue;
        [Dependency] private UpdateProvider _updateProvider;

        private string CommandLogOutputPath
        {
            get { return Application.persistentDataPath + "/commandsReadable.txt"; }
        }

        /// <summary>
        /// Only the user id is taken from the server's state, stored under the PlayerId preference
        /// key, before commands start.
        /// </summary>
        private void OnInitDone(Response r, DataCollection container)
        {
            SportsmanState state = FencingSerializer.Deserialize<SportsmanState>(container.Data);
            PlayerPrefs.SetInt("PlayerId", state.UserId);
            StartCoroutine(ProcessCommands());
        }

        /// <summary>
        /// The reset must be acknowledged before init is sent, so the replay starts after the
        /// server has answered the reset.
        /// </summary>
        private void OnResetDone(Response r, DataCollection container)
        {
            _requestQueue.SendRequest(new Request {InitRequest = new InitRequest()}, OnInitDone);
        }

        /// <summary>
        /// The whole file is processed in one frame: the loop never yields, and the final yield
        /// break only makes this a coroutine.
        /// </summary>
        IEnumerator ProcessCommands()
        {
            int commandsCount = 0;
            // Append mode keeps the output of earlier runs in the readable log. Opening the
            // recording with FileMode.Open throws if the file does not exist.
            using (var writer = new BinaryWriter(File.Open(CommandLogOutputPath, FileMode.Append)))
            {
                using (var fs = File.Open(Application.persistentDataPath + "/recorded_commands.bin", FileMode.Open))
                {
                    using (var reader = new BinaryReader(fs))
                    {
                        // Each record is a 32-bit length followed by that many bytes. A record
                        // with length 40 therefore consumes 44 bytes, and the loop stops once the
                        // position reaches the file length.
                        while (fs.Length > fs.Position)
                        {
                            int byteCountToDeserialize = reader.ReadInt32();
                            var bArr = reader.ReadBytes(byteCountToDeserialize);

                            CommandBatch commands = FencingSerializer.Deserialize<CommandBatch>(bArr);
                            commandsCount += commands.commandsList.Count;

                            for (int j = 0; j < commands.commandsList.Count; j++)
                            {
                                Command command = commands.commandsList[j];
                                var p = command.GetType();
                                // A Command holds its payload in one of several properties, and
                                // the first non-null one is taken as the command to run.
                                var fields = p.GetProperties();
                                foreach (var fieldInfo in fields)
                                {
                                    // Properties of type long are never treated as a payload, even
                                    // when they are set.
                                    if (fieldInfo.PropertyType == typeof(long))
                                        continue;
                                    var field = fieldInfo.GetValue(command, null);
                                    if (field != null)
                                    {
                                        writer.Write(field.GetType() + " " + JsonConvert.SerializeObject(field) + "\n");
                                        ContainerHolder.Container.Resolve<CommandProcessor>()
                                            .ExecuteCommand(field, null);
                                        // Only one payload per command is logged and executed.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            yield break; 
        }

        void Start()
        {
            // The container must exist and hold its registrations before BuildUp fills the
            // Dependency fields.
            InitDependencyInjection();
            ContainerHolder.Container.BuildUp(this);
            InitSharedLogic();
            _requestQueue.SendRequest(new Request { ResetRequest = new ResetRequest() }, OnResetDone);
        }

        private void InitSharedLogic()
        {
            // The core starts from a default state, not from server data; the init reply is read
            // only for its user id.
            SportsmanState defaultState = DefaultState.CreateDefaultState(_defs.Defs, 305);
            _defs.Defs.PopulateOptimizedCollections();
            SharedLogicCore sharedLogicCore = new SharedLogicCore(defaultState, _defs.Defs);
            sharedLogicCore.OnLogMessage += m =>
            {
            };
            ContainerHolder.Container.RegisterInstance(sharedLogicCore);
            // The core is registered under both its own type and ISharedLogic, so resolving either
            // one gives the same instance.
            ContainerHolder.Container.RegisterInstance<ISharedLogic>(sharedLogicCore);
        }

        /// <summary>
        /// Config is registered as a ready-made instance and the other services by type, all on a
        /// new container that replaces the one in ContainerHolder.
        /// </summary>
        private static void InitDependencyInjection()
        {
            var container = new Container();
            ContainerHolder.Container = container;
            container.RegisterUnitySingleton<DefinitionsComponent>();
            var config = new Config("config");
            container.RegisterInstance(config);
            container.RegisterSingleton<RequestQueue>();
            container.RegisterUnitySingleton<SharedTime>();
            container.RegisterUnitySingleton<Gui>();
            container.RegisterUnitySingleton<UpdateProvider>();
            container.RegisterUnitySingleton<CommandProcessor>();
        }
    }
}
