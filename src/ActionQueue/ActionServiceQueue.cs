/*
 * Runs queued ActionBase steps one at a time. Add enqueues a step and tries to start the head of
 * the queue, and each step's Complete event clears the current slot and starts the next one. A
 * step starts only while ProcessNextAction is true and no step is current; PauseAfterCompleteOne
 * turns that flag off after each finished step, and setting it back to true resumes. The queue's
 * time scale is pushed to each ITimeScalable step when it starts and whenever the scale changes.
 * The extension methods wrap plain delegates into steps, and several delegates or steps passed
 * together run as one parallel step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fencing.ActionQueue
{
    public class ActionServiceQueue : IDisposable, ITimeScalable
    {
        public bool PauseAfterCompleteOne { get; set; }

        private ActionBase _current;
        private bool _processNextActoion;
        protected Queue<ActionBase> _action;
        private float _scale;

        public ActionServiceQueue()
        {
            _processNextActoion = true;
            _action = new Queue<ActionBase>();
            _scale = 1.0f;
        }

        public bool ProcessNextAction
        {
            get { return _processNextActoion; }
            set
            {
                // Only a change from false to true resumes processing; setting true while it is
                // already true starts nothing.
                bool wasDeactive = _processNextActoion == false && value;
                _processNextActoion = value;
                if (wasDeactive)
                {
                    TryProcessAction();
                }
            }
        }

        public bool Finished
        {
            get { return _action.Count == 0 && _current == null; }
        }

        public void Add(ActionBase action)
        {
            _action.Enqueue(action);
            TryProcessAction();
        }

        private bool TryProcessAction()
        {
            // Starts the next step only if one is waiting, none is running and processing is
            // allowed, and returns whether it started one.
            if (_action.Count > 0 && _current == null && _processNextActoion)
            {
                _current = _action.Dequeue();
                // Subscribing before Process matters because a step such as CustomAction completes
                // synchronously inside Process, and that completion would otherwise be missed.
                _current.Complete += OnCompleteAction;
                if (_current is ITimeScalable)
                {
                    ((ITimeScalable)_current).TimeScale = _scale;
                }

                _current.Process();

                return true;
            }

            return false;
        }

        private void OnCompleteAction()
        {
            // The current slot must be cleared before TryProcessAction, which refuses to start a
            // step while one is current.
            _current = null;
            if (PauseAfterCompleteOne)
            {
                _processNextActoion = false;
            }
            TryProcessAction();
        }

        public void Clear()
        {
            // Unhooking first means the cleared step can no longer advance the queue through
            // OnCompleteAction.
            if (_current != null) _current.Complete -= OnCompleteAction;
            _current?.Dispose();
            foreach (var act in _action)
            {
                act.Dispose();
            }
            _action.Clear();

            _current = null;
        }

        public void Dispose()
        {
            Clear();
        }

        public float TimeScale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                if (_current is ITimeScalable)
                {
                    ((ITimeScalable)_current).TimeScale = _scale;
                }
            }
        }
    }

    public static class ActionServiceQueueUtils
    {
        /// <summary>
        /// The delegate receives a done-callback, and the queue waits until that callback is
        /// invoked.
        /// </summary>
        public static void Add(this ActionServiceQueue queue, Action<Action> action)
        {
            queue.Add(new CustomActionWithWait(action));
        }

        public static void Add(this ActionServiceQueue queue, Action action)
        {
            queue.Add(new CustomAction(action));
        }

        /// <summary>
        /// All given delegates run together as one step, which completes once each of them has run.
        /// </summary>
        public static void Add(this ActionServiceQueue queue, params Action[] actions)
        {
            queue.Add(new ParallelActions(actions.Select(action => new CustomAction(action))));
        }

        public static void Add(this ActionServiceQueue queue, params ActionBase[] actions)
        {
            queue.Add(new ParallelActions(actions));
        }
    }
}
