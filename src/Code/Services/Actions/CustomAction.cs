/*
 * Wraps a callback as a queue step: Process runs the callback and then immediately asks the queue
 * for the next action, so the step finishes synchronously. The generic form passes a stored
 * argument and checks for a null callback itself. Dispose drops the callback in both forms.
 */
using System;
using SM.Core;

namespace Fencing.ActionService
{
    public class CustomAction : ActionBase
    {
        Action _onComplete;
        public CustomAction(Action onCompleteAction = null)
        {
            _onComplete = onCompleteAction;
        }

        public override void Process()
        {
            _onComplete.SafeInvoke();
            ActionQueueService.ProcessNextAction();
        }

        public override void Dispose() { _onComplete = null; }
    }

    public class CustomAction<T>:ActionBase
    {
        Action<T> _onComplete;
        T _obj;
        public CustomAction(Action<T> onCompleteAction, T obj)
        {
            _onComplete = onCompleteAction;
            _obj = obj;
        }

        public override void Process()
        {
            if (_onComplete != null)
            {
                _onComplete(_obj);
            }
            ActionQueueService.ProcessNextAction();
        }

        public override void Dispose() { _onComplete = null; }
    }
}
