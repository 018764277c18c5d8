// Stand-in for the maker's framework (PestelLib.Utils.Timer): counts a duration on an UpdateProvider's updates and calls back on each update, each whole second left and at the end.
using System;
using UnityEngine;

namespace PestelLib.Utils
{
    public class Timer : IDisposable
    {
        private readonly UpdateProvider _updateProvider;
        private readonly float _duration;
        private Action _onComplete;
        private Action<float, float> _onUpdate;
        private Action<int> _onSecond;
        private bool _unscaled;
        private bool _running;
        private float _time;
        private int _lastSecond;

        public Timer(UpdateProvider updateProvider, float duration, Action onComplete = null)
        {
            _updateProvider = updateProvider;
            _duration = duration;
            _onComplete = onComplete;
            ResetTime();
        }

        public void SetCallbacks(Action onComplete, Action<float, float> onUpdate, Action<int> onSecond)
        {
            _onComplete = onComplete;
            _onUpdate = onUpdate;
            _onSecond = onSecond;
        }

        public void SetUnscaledTime(bool unscaled)
        {
            _unscaled = unscaled;
        }

        public void Run()
        {
            if (_running || _updateProvider == null)
            {
                return;
            }
            if (_time >= _duration)
            {
                ResetTime();
            }
            _running = true;
            _updateProvider.OnUpdate += Tick;
        }

        public void Stop()
        {
            if (!_running)
            {
                return;
            }
            _running = false;
            _updateProvider.OnUpdate -= Tick;
        }

        public void ResetTime()
        {
            _time = 0f;
            _lastSecond = Mathf.CeilToInt(_duration);
        }

        public void Dispose()
        {
            Stop();
            _onComplete = null;
            _onUpdate = null;
            _onSecond = null;
        }

        private void Tick()
        {
            _time += _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float time = Mathf.Min(_time, _duration);
            if (_onUpdate != null)
            {
                _onUpdate(time, _duration > 0f ? time / _duration : 1f);
            }
            int second = Mathf.CeilToInt(_duration - time);
            if (second != _lastSecond)
            {
                _lastSecond = second;
                if (_onSecond != null)
                {
                    _onSecond(second);
                }
            }
            if (_time >= _duration)
            {
                Stop();
                if (_onComplete != null)
                {
                    _onComplete();
                }
            }
        }
    }
}
