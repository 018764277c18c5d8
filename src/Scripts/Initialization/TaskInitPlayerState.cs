using System;
using System.Collections;
using System.Linq;
using PestelLib.ClientConfig;
using PestelLib.Log;
using PestelLib.Localization;
using PestelLib.MecanimTransitionStorage;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.TaskQueueLib;
using PestelLib.Utils;
using S;
using PestelLib.ServerClientUtils;
using PestelLib.ServerShared;
using PestelLib.UI;
using PestelLib.FencingSerialization;
using Fencing;
using UnityDI;
using UnityEngine;
using Debug = UnityEngine.Debug;


namespace Fencing
{
    public class TaskInitPlayerState : Task
    {
        #region Dependencies

        [Dependency]
        private NetworkState _networkState;

        [Dependency]
        private DefinitionsComponent _defs;

        [Dependency]
        private Config _config;

        [Dependency]
        private RequestQueue _requestQueue;

        [Dependency]
        private UpdateProvider _updateProvider;

        [Dependency]
        private UnityEventsProvider _unityEventsProvider;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private LocalizationData _localizationData;

        #endregion

        #region Private members

        private WWW _loader;

        private MessageBoxScreen _errorWindow;
        private SportsmanState localState;
        private byte[] remoteStateBytes;
        private SportsmanState remoteState;
        private SportsmanState actualState;
        private byte[] _localStateBytes;

        public const int SaveVersion = 45;

        #endregion

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            
            LoadLocalState();

            _requestQueue.OnConnectionProblem += OnConnectionProblem;

            if (_networkState.OfflineMode)
            {
                actualState = localState;
                InitSharedLogic();
            }
            else
            {
                LoadRemoteState();
            }
        }

        private void OnConnectionProblem(Response response, Exception exception)
        {
            actualState = localState;
            InitSharedLogic();
        }

        private void LoadLocalState()
        {
            if (SaveFileExist)
            {
                _localStateBytes = System.IO.File.ReadAllBytes(SavePath);
                uint localCRC = Crc32.Compute(_localStateBytes);
                var storedCRC = (uint) PlayerPrefsCached.GetInt("SaveCRC", 0);
                if ((storedCRC != 0) && (localCRC != storedCRC) && System.IO.File.Exists(SavePathBak))
                {
                    Debug.LogError(string.Format("Save corrupted: loaded CRC {0}; player prefs CRC {1}", localCRC, storedCRC));
                    _localStateBytes = System.IO.File.ReadAllBytes(SavePathBak);
                }

                localState = FencingSerializer.Deserialize<SportsmanState>(_localStateBytes);
            }
            else
            {
                //save version changed
                PlayerPrefs.DeleteAll();
                localState = DefaultState.CreateDefaultState(_defs.Defs, -1);
            }
        }

        public static string SavePathBak
        {
            get { return SavePath + ".bak"; }
        }

        public static string SavePath
        {
            get
            {
                var path =
#if !NET_4_6 && !UNITY_WINRT&& !UNITY_WP8 && !UNITY_IPHONE
 Application.persistentDataPath
#else
                 "."
#endif
 + "/saveRealtime.bin"
#if NET_4_6
                    + "4.6"
#endif
                    ;
                return path;
            }
        }

        public static bool SaveFileExist
        {
            get { return PlayerPrefsCached.GetInt("SaveVersion", 0) == SaveVersion && System.IO.File.Exists(SavePath); }
        }

		void LoadRemoteState()
        {
            SendInitRequest();
        }

        void SendInitRequest()
        {
            _requestQueue.SendRequest(new Request { InitRequest = new InitRequest { State = _localStateBytes } },
                OnRemoteStateLoaded, null, null, null);
        }

        void OnRemoteStateLoaded(Response r, DataCollection container)
        {
            remoteStateBytes = container.Data;
            remoteState = FencingSerializer.Deserialize<SportsmanState>(remoteStateBytes);
            long valueL = CalculateStateValue(localState);
            long valueS = CalculateStateValue(remoteState);
            if (localState.CommandSerialNumber == remoteState.CommandSerialNumber)
            {
                actualState = remoteState;
                InitSharedLogic();
            }
            else if ((localState.CommandSerialNumber != remoteState.CommandSerialNumber) && (valueL == valueS))
            {
                if (localState.CommandSerialNumber > remoteState.CommandSerialNumber)
                {
                    ForceLocalState();
                }
                else
                {
                    ForceRemoteState();
                }
            }
            else if (localState.CommandSerialNumber > remoteState.CommandSerialNumber)
            {
                ForceLocalState();
            }
            else if (localState.CommandSerialNumber < remoteState.CommandSerialNumber)
            {
                if (valueL < 0)
                {
                    valueL = 0;
                }
                if (valueS < 0)
                {
                    valueL = 0;
                }
                MessageBoxScreen.Show("init_progress_replace_caption", string.Format(_localizationData.Get("init_progress_replace_description"), valueS, valueL), "init_progress_replace_force_remote", "init_progress_replace_force_local", ForceRemoteState, ForceLocalState);
            }
        }

        public static long CalculateStateValue(SportsmanState sportsmanState)
        {
            if (sportsmanState.CommandSerialNumber == 0)
            {
                return -1L;
            }
            return sportsmanState.Levels.Count(x => x.EventState == EventState.Completed);
        }

        private void InitSharedLogic()
        {
            MakeSharedLogic(actualState);

            _updateProvider.StartCoroutine(SendOnComplete());
        }

        void ForceLocalState()
        {
            actualState = localState;
            _requestQueue.SendRequest(new Request { ReplaceStateRequest = new ReplaceStateRequest { State = FencingSerializer.Serialize(actualState) } },
                (resp, data) => { }, null, null, null);
            InitSharedLogic();
        }

        void ForceRemoteState()
        {
            actualState = remoteState;
            System.IO.File.WriteAllBytes(SavePath, remoteStateBytes);
            InitSharedLogic();
        }

        private void MakeSharedLogic(SportsmanState state)
        {
            _defs.Defs.PopulateOptimizedCollections();
            var sharedLogic = new SharedLogicCore(state, _defs.Defs);
            sharedLogic.OnLogMessage += m => { };
            ContainerHolder.Container.RegisterInstance<SharedLogicCore>(sharedLogic);
            ContainerHolder.Container.RegisterInstance<PestelLib.SharedLogicBase.ISharedLogic>(sharedLogic);
        }

        private IEnumerator SendOnComplete()
        {
            yield return new WaitForSeconds(0.1f);

            if (_errorWindow != null)
            {
                _gui.Close(_errorWindow.gameObject);
            }
            _requestQueue.OnConnectionProblem -= OnConnectionProblem;
            _networkState.BaseStateRecieved = true;

            OnComplete(this);
        }
    }
}
