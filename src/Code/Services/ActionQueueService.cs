/*
 * Runs queued actions one after another. StartActions processes only the first action, and each
 * action shown calls ProcessNextAction itself when it finishes, which dequeues and starts the
 * next. ClearActions disposes and drops whatever is still waiting.
 */
using System.Collections.Generic;

namespace Fencing.ActionService
{
    
    
    public class ActionQueueService
    {
        readonly Queue<ActionBase> _actionQueue = new Queue<ActionBase>();

        public ActionQueueService()
        {
        }

        public void AddAction(ActionBase actionBase)
        {
            _actionQueue.Enqueue(actionBase);
        }

        public void StartActions()
        {
            ProcessNextAction();
        }

        public void ProcessNextAction()
        {
            if (_actionQueue.Count > 0)
            {
                ActionBase a = _actionQueue.Dequeue();
                a.Process();
            }
        }

        /// <summary>
        /// The action already dequeued and running is not in the queue, so it is not disposed here.
        /// </summary>
        public void ClearActions()
        {
            foreach (ActionBase a in _actionQueue)
            {
                a.Dispose();
            }
            _actionQueue.Clear();
        }
    }
}
