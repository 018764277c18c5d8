/*
 * Queue step that waits a given number of seconds on a DOTween sequence, then runs its delegate
 * and completes. The time scale can be set before or during the wait; it is kept in a field and
 * copied to the sequence once the sequence exists.
 */
using System;
using DG.Tweening;

namespace Fencing.ActionQueue
{
    internal class CustomActionWithDelay : ActionBase, ITimeScalable
    {
        private readonly Action _action;
        private readonly float _delay;
        private Sequence _sequence;

        private float _timeScale = 1f;

        public CustomActionWithDelay(Action action, float delay)
        {
            _action = action;
            _delay = delay;
        }

        public override void Process()
        {
            base.Process();
            _sequence = DOTween.Sequence();
            _sequence.AppendInterval(_delay).OnComplete(() =>
                                                        {
                                                            _action();
                                                            OnComplete();
                                                        });
            // Applies a scale that was set before Process ran, when there was no sequence to
            // receive it.
            _sequence.timeScale = TimeScale;
            _sequence.Play();
        }

        public override void Dispose()
        {
            // Killing the sequence stops the pending callback, so neither the delegate nor the
            // completion runs.
            _sequence?.Kill();
        }

        public float TimeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; if (_sequence != null) _sequence.timeScale = value; }
        }
    }
}
