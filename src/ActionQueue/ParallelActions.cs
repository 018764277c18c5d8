/*
 * Groups steps into one step that starts all of them at once and completes after it has received
 * as many completions as it holds steps; an empty group completes immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fencing.ActionQueue
{
    public class ParallelActions : ActionBase
    {
        private List<ActionBase> _actions;
        private int _endedActionCount;

        /// <summary>
        /// Keeps the caller's list itself, so later changes the caller makes to that list also
        /// affect this group.
        /// </summary>
        public ParallelActions(List<ActionBase> actions)
        {
            _actions = actions;
        }

        public ParallelActions(IEnumerable<ActionBase> actions)
        {
            _actions = actions.ToList();
        }

        public void AddAction(ActionBase action)
        {
            // Steps added after Process has started are ignored.
            if (!_started)
            {
                _actions.Add(action);
            }
        }

        public override void Process()
        {
            base.Process();
            foreach (var act in _actions)
            {
                act.Complete += EndAction;
                act.Process();
            }
            if (_actions.Count == 0)
            {
                OnComplete();
            }
        }

        private void EndAction()
        {
            _endedActionCount++;
            // Counts completion events, not distinct steps; with two steps, the second event
            // raises OnComplete.
            if (_endedActionCount >= _actions.Count)
            {
                OnComplete();
            }
        }

        public override void Dispose()
        {

        }
    }
}
