// The action queue's step (Fencing.ActionService): runs in Process, then hands on to the queue's next action.
using System;
using UnityDI;

namespace Fencing.ActionService
{
    public abstract class ActionBase : IDisposable
    {
        private ActionQueueService _actionQueueService;

        protected ActionQueueService ActionQueueService
        {
            get
            {
                if (_actionQueueService == null)
                {
                    _actionQueueService = ContainerHolder.Container.Resolve<ActionQueueService>();
                }
                return _actionQueueService;
            }
        }

        public abstract void Process();

        public abstract void Dispose();
    }
}
