namespace DalviVia.Utils
{
    /// <summary>
    /// Where TaskExt.Run starts a task.
    /// </summary>
    public enum TaskSchedulerType
    {
        /// <summary>
        /// The thread pool.
        /// </summary>
        WorkItemPool,

        /// <summary>
        /// A new background STA thread of its own, for work that waits on or talks to a window
        /// (through its dispatcher) and so must never run on the window's thread.
        /// </summary>
        UI
    }
}
