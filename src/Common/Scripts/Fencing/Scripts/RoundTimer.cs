/*
 * Countdown driven by the injected UpdateProvider's per-frame event. While running, it subtracts
 * the scaled Time.deltaTime each frame, and once the remaining time drops to 0.9 or below it
 * stops, sets the value to 0 and raises OnTimerRunnedOut once. RunTimer and StopTimer pause and
 * resume without resetting, and Dispose detaches the timer from the update event.
 */
using System;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class RoundTimer : IDisposable
    {
        public event Action OnTimerRunnedOut = () => { };

        [Dependency]
        private UpdateProvider _updateProvider;

        private readonly float RoundTime;
        private bool _timerRunned;

        public RoundTimer(float time)
        {
            ContainerHolder.Container.BuildUp(this);
            RoundTime = time;
            RemainTime = RoundTime;
            _updateProvider.OnUpdate += UpdateProviderOnOnUpdate;
        }

        public float RemainTime { get; private set; }

        public void RunTimer()
        {
            _timerRunned = true;
        }

        public void StopTimer()
        {
            _timerRunned = false;
        }

        public bool IsRun
        {
            get { return _timerRunned; }
        }

        private void UpdateProviderOnOnUpdate()
        {
            if (!_timerRunned)
            {
                return;
            }

            RemainTime -= Time.deltaTime;
            // Example: with 30 seconds and 0.02 per frame, the event fires on the first frame that
            // brings RemainTime to 0.9 or less, after about 29.1 seconds of running time.
            if (RemainTime <= 0.9f)
            {
                _timerRunned = false;
                RemainTime = 0;
                OnTimerRunnedOut();
            }
        }

        public void Dispose()
        {
            if (_updateProvider != null)
            {
                _updateProvider.OnUpdate -= UpdateProviderOnOnUpdate;
            }
        }
    }
}
