/*
 * Base for queued steps: Process marks the step started, and subclasses call OnComplete to raise
 * Complete when they finish.
 */
using System;

namespace Fencing.ActionQueue
{
    public abstract class ActionBase : IDisposable
    {
        public event Action Complete = () => { };
        protected bool _started;

        public virtual void Process()
        {
            _started = true;
        }

        protected virtual void OnComplete()
        {
            Complete();
        }

        public abstract void Dispose();
    }
}
