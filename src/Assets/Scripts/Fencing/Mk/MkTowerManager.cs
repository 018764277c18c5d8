/*
 * Tracks a timed tower event. Awake injects dependencies, asks the server for the event's end date
 * and registers a lazy update tick. The reply stores the end date and timer flag, starts the event
 * through a command if its end is still ahead, raises EventDataRecived and marks the data as
 * received. After that, each lazy tick ends the event and shows notifications once the end date
 * passes while the event is still started. Dispose removes the tick.
 */
using System;
using PestelLib.ServerClientUtils;
using PestelLib.ServerShared;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.Utils;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{

    public class MkTowerManager : MonoBehaviour, IManager, IDisposable
    {
        [Dependency]
        private RequestQueue _requestQueue;
        [Dependency]
        private GameSessionData _sessionData;
        [Dependency]
        private SharedTime _sharedTime;
        [Dependency]
        private UpdateProvider _updateProvider;
        [Dependency]
        private CommandProcessor _commandProcessor;
        [Dependency]
        private SharedLogicCore _sharedLogicCore;
        [Dependency]
        private PestelLib.Localization.LocalizationData _localizationData;
        [Dependency]
        private FencingNotificationManager _fencingNotificationManager;
        
        private bool prevIsfillEnergy;

        public DateTime MkEndDateTime { get; private set; }

        public bool ShowTimer { get; private set; }

        public bool DataRecived { get; private set; }

        /// <summary>
        /// Before the reply, MkEndDateTime is default(DateTime), so the time left is negative and
        /// this reads true.
        /// </summary>
        public bool IsMkTowerEnd => TimeToMkEnd < TimeSpan.Zero;

        public string TimeToMkEndText
        {
            get
            {
                // Negative time is clamped to zero, so the text never counts below zero after the
                // end.
                var time = TimeToMkEnd >= TimeSpan.Zero ? TimeToMkEnd : TimeSpan.Zero;
                return TimeSpanUtils.ToDaysPrettyString(time, _localizationData.GetTimerContainer());
            }
        }

        public TimeSpan TimeToMkEnd => MkEndDateTime.Subtract(_sharedTime.GetNowDateTime(false));

        public bool IsMkTowerStarted => _sharedLogicCore.Context.MkTowerModule.IsStarted;

        public bool ShowMkTower => IsMkTowerStarted && !IsMkTowerEnd;
        /// <summary>
        /// True only after the reply arrives and while the event is started and not over.
        /// </summary>
        public bool IsTimerCloser => DataRecived && ShowMkTower;

        public event Action EventDataRecived;

        public void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            DataRecived = false;
            var request = new Request
            {
                MkTowerRequest = new MkTowerRequest()
            };
            _requestQueue.SendRequest(request, OnComplete);
            // Stays registered until Dispose removes it.
            _updateProvider.LazyUpdate.Add(LazyUpdate);
        }

        public void Dispose()
        {
            _updateProvider.LazyUpdate.Remove(LazyUpdate);
        }

        private void TryEndMkTower()
        {
            // The DataRecived guard stops the default end date from ending the event before the
            // server reply.
            if (IsMkTowerEnd && IsMkTowerStarted && DataRecived)
            {
                _commandProcessor.ExecuteCommand(new CommandEndTower());
                _fencingNotificationManager.ShowNotifications();
            }
        }

        private void LazyUpdate()
        {
            TryEndMkTower();
        }

        private void OnComplete(Response response, DataCollection dataCollection)
        {
            try
            {
                var data = CommonSerializer.Deserialize<MkTowerResponse>(dataCollection.Data);

                ShowTimer = data.ShowTimer;

                // EndDate is read as DateTime ticks, that is, 100-nanosecond units since
                // 0001-01-01.
                MkEndDateTime = new DateTime(data.EndDate);

                // DataRecived is still false here, so the TryEndMkTower call inside does nothing.
                // An already-expired event ends on the next lazy tick.
                UpdateMkTowerState();

                // Handlers run before DataRecived becomes true, so they still see IsTimerCloser as
                // false.
                OnEventDataRecived();
                DataRecived = true;
            }
            catch (Exception e)
            {
                // On any failure, including deserialization, DataRecived stays false, so the tick
                // never ends the event.
                Debug.LogError($"{e}" + $" response{response}" + $" Data {dataCollection}");
            }
        }

        private void UpdateMkTowerState()
        {
            // The event starts only while its end date is still ahead and it has not already
            // started.
            if (!IsMkTowerEnd && !_sharedLogicCore.Context.MkTowerModule.IsStarted)
            {
                _commandProcessor.ExecuteCommand(new CommandStartTower());
            }
            TryEndMkTower();
        }

        public void Run()
        {
        }

        protected virtual void OnEventDataRecived()
        {
            EventDataRecived?.Invoke();
        }
    }
}
