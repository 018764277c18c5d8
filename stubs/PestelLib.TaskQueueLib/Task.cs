// Stand-in for the maker's PestelLib.TaskQueueLib Task: Run does the work and ends by calling OnComplete(this) or OnFailed(this, exception).
using System;

namespace PestelLib.TaskQueueLib
{
    public abstract class Task
    {
        public Action<Task> OnComplete = task => { };
        public Action<Task, Exception> OnFailed = (task, exception) => { };

        public abstract void Run();
    }
}
