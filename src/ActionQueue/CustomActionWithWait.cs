/*
 * Queue step that hands its own OnComplete to the wrapped delegate, so the step completes only
 * when that delegate calls it.
 */
using System;

namespace Fencing.ActionQueue
{
    internal class CustomActionWithWait : ActionBase
    {
        private Action<Action> _customAction;

        public CustomActionWithWait(Action<Action> customAction)
        {
            _customAction = customAction;
        }

        public override void Process()
        {
            base.Process();
            _customAction(OnComplete);
        }

        public override void Dispose()
        {

        }
    }
}
