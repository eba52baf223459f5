using System;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// What the sequential and the parallel workflows share.
    /// </summary>
    public interface IWorkflow<T> where T : class, IWorkflowContext
    {
        /// <summary>
        /// Raised when the workflow has completed.
        /// </summary>
        event EventHandler<WorkflowCompletedEventArgs<T>> WorkflowCompleted;

        /// <summary>
        /// Raised when the workflow has failed.
        /// </summary>
        event EventHandler<WorkflowCompletedEventArgs<T>> WorkflowFailed;

        /// <summary>
        /// Starts the workflow.
        /// </summary>
        void Start();

        /// <summary>
        /// The number of registered items.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Removes every registered item.
        /// </summary>
        void Clear();
    }
}
