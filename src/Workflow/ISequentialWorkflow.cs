using System;
using System.Collections.Generic;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// A workflow that runs its steps one at a time, in registration order.
    /// </summary>
    public interface ISequentialWorkflow<T> : IWorkflow<T> where T : class, IWorkflowContext
    {
        /// <summary>
        /// The context the steps share.
        /// </summary>
        T Context { get; set; }

        /// <summary>
        /// The validator of the context.
        /// </summary>
        Validation.IValidator<T> ContextValidator { get; set; }

        /// <summary>
        /// Whether the steps run again once they have all run.
        /// </summary>
        bool LoopWorkflow { get; set; }

        /// <summary>
        /// The steps still queued.
        /// </summary>
        IEnumerable<IWorkflowStep<T>> WorkflowSteps { get; }

        /// <summary>
        /// Registers a step; the optional guard decides whether it runs.
        /// </summary>
        void RegisterStep(IWorkflowStep<T> step);
        void RegisterStep(IWorkflowStep<T> step, Predicate<T> canExecute);
        void RegisterStep(IWorkflowStep<T> step, ThreadType thread);
        void RegisterStep(IWorkflowStep<T> step, ThreadType thread, Predicate<T> canExecute);
        void RegisterStep(Action step);
        void RegisterStep(Action step, ThreadType thread);
        void RegisterStep(Action step, Predicate<T> canExecute);
        void RegisterStep(Action step, ThreadType thread, Predicate<T> canExecute);
        void RegisterStep(Action<T> step);
        void RegisterStep(Action<T> step, ThreadType thread);
        void RegisterStep(Action<T> step, Predicate<T> canExecute);
        void RegisterStep(Action<T> step, ThreadType thread, Predicate<T> canExecute);

        /// <summary>
        /// Queues a pause of the given length.
        /// </summary>
        void Suspend(TimeSpan amountOfTimeToSuspend);

        /// <summary>
        /// Ends the workflow, with completion, before its next step.
        /// </summary>
        void RequestStop();

        /// <summary>
        /// Hands the workflow to the action to configure it.
        /// </summary>
        void Configure(Action<ISequentialWorkflow<T>> configAction);

        /// <summary>
        /// Sets the action called when the workflow completes.
        /// </summary>
        void OnCompleted(Action<WorkflowCompletedEventArgs<T>> action);

        /// <summary>
        /// Sets the action called when the workflow fails.
        /// </summary>
        void OnFailed(Action<WorkflowCompletedEventArgs<T>> action);
    }
}
