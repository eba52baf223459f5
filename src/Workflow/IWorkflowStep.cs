using System;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// A step of a workflow.
    /// </summary>
    public interface IWorkflowStep<T> where T : class, IWorkflowContext
    {
        /// <summary>
        /// Event raised when a step has completed its work
        /// </summary>
        event EventHandler<WorkflowStepCompletedEventArgs<T>> Completed;

        /// <summary>
        /// Event raised when a step has failed
        /// </summary>
        event EventHandler<WorkflowStepCompletedEventArgs<T>> Failed;

        /// <summary>
        /// Indicates the thread type that this step should run on
        /// </summary>
        ThreadType Thread { get; set; }

        /// <summary>
        /// Indicates whether a failure of this step halts the workflow.
        /// </summary>
        bool IsCritical { get; set; }

        /// <summary>
        /// Reference to the workflow this step belongs to
        /// </summary>
        IWorkflow<T> Workflow { get; set; }

        /// <summary>
        /// Reference to the Context associated with this step
        /// </summary>
        T Context { get; set; }

        /// <summary>
        /// Indicates that the step has completed.
        /// </summary>
        bool HasCompleted { get; }

        /// <summary>
        /// Resets the completed flag.
        /// </summary>
        void ResetCompletedFlag();

        /// <summary>
        /// Runs the internal processing for the step
        /// </summary>
        void ExecuteStep();
    }
}
