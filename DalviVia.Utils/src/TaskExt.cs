using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DalviVia.WF.Logging;

namespace DalviVia.Utils
{
    /// <summary>
    /// Starting created tasks on a named scheduler, and running an action after a task.
    /// </summary>
    public static class TaskExt
    {
        /// <summary>
        /// Starts a created (not yet started) task on the scheduler named by type and returns it.
        /// A task that is already started, or cancelled before it could start, is left as it is.
        /// </summary>
        public static Task Run(this Task task, TaskSchedulerType type)
        {
            if (task.Status == TaskStatus.Created)
            {
                task.Start(type == TaskSchedulerType.UI ? OwnThreadScheduler.Instance : TaskScheduler.Default);
            }

            return task;
        }

        /// <summary>
        /// Runs action on the thread pool once task has ended, whether it ran to completion,
        /// failed or was cancelled. The returned task ends with the action; a failure of the action
        /// is logged and fails it.
        /// </summary>
        public static Task Next(this Task task, Action action)
        {
            return task.ContinueWith(previous =>
            {
                // Looked at, so that a failure of the previous task is not reported as unobserved.
                _ = previous.Exception;
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    GlobalLogger.Instance.Exception(e);
                    throw;
                }
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Runs every task on a new background STA thread; never inline on the caller's thread.
        /// </summary>
        private sealed class OwnThreadScheduler : TaskScheduler
        {
            internal static readonly OwnThreadScheduler Instance = new OwnThreadScheduler();

            protected override void QueueTask(Task task)
            {
                var thread = new Thread(() => TryExecuteTask(task)) { IsBackground = true, Name = "UI task" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return false;
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                return Enumerable.Empty<Task>();
            }
        }
    }
}
