/*
 * Wraps a plain delegate as a queue step that runs it and completes synchronously inside Process,
 * so it never holds the queue.
 */
using System;

namespace Fencing.ActionQueue
{
    public class CustomAction : ActionBase
    {
        private readonly Action _action;

        public CustomAction(Action action)
        {
            _action = action;
        }

        public override void Process()
        {
            base.Process();
            _action();
            OnComplete();
        }

        public override void Dispose()
        {

        }
    }
}
