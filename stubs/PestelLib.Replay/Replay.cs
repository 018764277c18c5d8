// Stand-in for the maker's framework (PestelLib.Replay): the events queue records what happens in a fight (sounds, effects);
// the replay manager plays the last seconds of them again.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PestelLib.Replay
{
    // One recorded event: Execute runs it (now and in the replay), Rollback undoes it before a replay,
    // Cleanup clears it after a replay, OnReplay adds what only the replay does.
    public class ReplayableEvent
    {
        public float Time;
        public Action Execute;
        public Action Rollback;
        public Action Cleanup;
        public Action OnReplay;
    }

    public class ReplayableEventsQueue : MonoBehaviour
    {
        // How long events are kept, in seconds of game time.
        public float KeepTime = 30f;

        private readonly List<ReplayableEvent> _events = new List<ReplayableEvent>();

        internal bool IsReplaying { get; set; }

        public ReplayableEvent ProcessEvent(Action execute, Action rollback, Action cleanup, Action onReplay = null)
        {
            ReplayableEvent evt = new ReplayableEvent
            {
                Time = UnityEngine.Time.time,
                Execute = execute,
                Rollback = rollback,
                Cleanup = cleanup,
                OnReplay = onReplay
            };
            if (!IsReplaying)
            {
                _events.RemoveAll(e => e.Time < evt.Time - KeepTime);
                _events.Add(evt);
            }
            Call(execute);
            return evt;
        }

        public void RemoveEvent(ReplayableEvent evt)
        {
            _events.Remove(evt);
        }

        internal List<ReplayableEvent> EventsSince(float time)
        {
            return _events.FindAll(e => e.Time >= time);
        }

        internal static void Call(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }

    public class ReplayManager : MonoBehaviour
    {
        // The length of a replay: the last seconds before it was asked for.
        public float ReplayLength = 3f;

        private ReplayableEventsQueue _queue;
        private List<ReplayableEvent> _replayEvents = new List<ReplayableEvent>();
        private bool _scheduled;
        private float _startAt;
        private float _windowStart;
        private float _replayStart;
        private int _next;

        public event Action OnReplayBegin;
        public event Action OnReplayEnd;

        public bool IsPlaying { get; private set; }

        public float TimeToFinishReplay
        {
            get { return IsPlaying ? Mathf.Max(0f, _replayStart + ReplayLength - Time.time) : 0f; }
        }

        public void DelayedReplay(float delay)
        {
            _scheduled = true;
            _windowStart = Time.time - ReplayLength;
            _startAt = Time.time + delay;
        }

        public void StopReplay()
        {
            _scheduled = false;
            if (IsPlaying)
            {
                EndReplay();
            }
        }

        private void Update()
        {
            if (_scheduled && Time.time >= _startAt)
            {
                _scheduled = false;
                BeginReplay();
            }
            if (!IsPlaying)
            {
                return;
            }
            float played = Time.time - _replayStart;
            while (_next < _replayEvents.Count && _replayEvents[_next].Time - _windowStart <= played)
            {
                ReplayableEvent evt = _replayEvents[_next++];
                ReplayableEventsQueue.Call(evt.Execute);
                ReplayableEventsQueue.Call(evt.OnReplay);
            }
            if (played >= ReplayLength)
            {
                EndReplay();
            }
        }

        private void BeginReplay()
        {
            if (_queue == null)
            {
                _queue = FindObjectOfType<ReplayableEventsQueue>();
            }
            _replayEvents = _queue != null ? _queue.EventsSince(_windowStart) : new List<ReplayableEvent>();
            for (int i = _replayEvents.Count - 1; i >= 0; i--)
            {
                ReplayableEventsQueue.Call(_replayEvents[i].Rollback);
            }
            _next = 0;
            _replayStart = Time.time;
            IsPlaying = true;
            if (_queue != null)
            {
                _queue.IsReplaying = true;
            }
            if (OnReplayBegin != null)
            {
                OnReplayBegin();
            }
        }

        private void EndReplay()
        {
            foreach (ReplayableEvent evt in _replayEvents)
            {
                ReplayableEventsQueue.Call(evt.Cleanup);
            }
            _replayEvents = new List<ReplayableEvent>();
            IsPlaying = false;
            if (_queue != null)
            {
                _queue.IsReplaying = false;
            }
            if (OnReplayEnd != null)
            {
                OnReplayEnd();
            }
        }
    }
}
