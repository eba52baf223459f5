namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// The thread a workflow step runs on.
    /// </summary>
    public enum ThreadType
    {
        /// <summary>
        /// The thread that advances the workflow.
        /// </summary>
        Current,

        /// <summary>
        /// A new task.
        /// </summary>
        Task,

        /// <summary>
        /// A thread pool thread.
        /// </summary>
        ThreadPool,

        /// <summary>
        /// The WPF application's UI thread, or the current thread where there is none.
        /// </summary>
        Ui
    }
}
