using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    // Sits beside the Animator of a sportsman body: the clips' animation events are queued here with
    // the time they fired and handed on (OnAnimEvent) once due; queued events can be delayed or dropped.
    public class AnimEventProcessor : MonoBehaviour
    {
        public event Action<TimestampedAnimEvent> OnAnimEvent = e => { };

        private readonly List<TimestampedAnimEvent> _events = new List<TimestampedAnimEvent>();

        public void AddEvent(string animEvent)
        {
            _events.Add(new TimestampedAnimEvent(animEvent, Time.time));
        }

        public void RemoveEvents(string animEvent)
        {
            _events.RemoveAll(e => e.Event == animEvent);
        }

        public void OffsetAllEvents(float offset)
        {
            for (int i = 0; i < _events.Count; i++)
            {
                _events[i].Timestamp += offset;
            }
        }

        private void Update()
        {
            while (_events.Count > 0)
            {
                int due = -1;
                for (int i = 0; i < _events.Count; i++)
                {
                    if (_events[i].Timestamp <= Time.time && (due < 0 || _events[i].Timestamp < _events[due].Timestamp))
                    {
                        due = i;
                    }
                }

                if (due < 0)
                {
                    return;
                }

                TimestampedAnimEvent e = _events[due];
                _events.RemoveAt(due);
                OnAnimEvent(e);
            }
        }

        // Animation event receivers (the clips call them by name).
        private void HitStart() { AddEvent("HitStart"); }
        private void HitEnd() { AddEvent("HitEnd"); }
        private void BlockStart() { AddEvent("BlockStart"); }
        private void BlockEnd() { AddEvent("BlockEnd"); }
        private void BlockComplete() { AddEvent("BlockComplete"); }
        private void AttackComplete() { AddEvent("AttackComplete"); }
        private void DisableCancel() { AddEvent("DisableCancel"); }
        private void CanInterruptByAction() { AddEvent("CanInterruptByAction"); }
        private void FirstStep() { AddEvent("FirstStep"); }
        private void LungeHack() { AddEvent("LungeHack"); }
        private void StartSecondPartTimer() { AddEvent("StartSecondPartTimer"); }
    }
}
