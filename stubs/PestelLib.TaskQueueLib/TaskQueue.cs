// Stand-in for the maker's PestelLib.TaskQueueLib TaskQueue: runs its tasks one after the other, each when the one before completes.
using System;
using System.Collections.Generic;

namespace PestelLib.TaskQueueLib
{
    public class TaskQueue
    {
        private readonly Queue<Task> _tasks = new Queue<Task>();
        private Task _current;
        private bool _failed;

        public event Action OnQueueComplete = () => { };
        public event Action<Task, Exception> OnQueueFailed = (task, exception) => { };
        public event Action<Task, bool> OnTaskCompleted = (task, success) => { };

        public void AddTask(Task task)
        {
            _tasks.Enqueue(task);
        }

        public void RunQueue()
        {
            _failed = false;
            RunNext();
        }

        private void RunNext()
        {
            if (_tasks.Count == 0)
            {
                _current = null;
                OnQueueComplete();
                return;
            }
            var task = _tasks.Dequeue();
            _current = task;
            task.OnComplete = Completed;
            task.OnFailed = Failed;
            try
            {
                task.Run();
            }
            catch (Exception exception)
            {
                if (_current == task)
                {
                    Failed(task, exception);
                }
                else
                {
                    throw;
                }
            }
        }

        private void Completed(Task task)
        {
            if (task != _current || _failed)
            {
                return;
            }
            OnTaskCompleted(task, true);
            RunNext();
        }

        private void Failed(Task task, Exception exception)
        {
            if (task != _current || _failed)
            {
                return;
            }
            _failed = true;
            _current = null;
            OnTaskCompleted(task, false);
            OnQueueFailed(task, exception);
        }
    }
}
