using System;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// Base implementation for a workflow step
    /// </summary>
    public abstract class WorkflowStepBase<T> : IWorkflowStep<T> where T : class, IWorkflowContext
    {
        /// <summary>
        /// Denotes whether or not a failure in this step is critical to the workflow
        /// </summary>
        private bool _isCritical = true;

        #region Implementation of IWorkflowStep

        /// <summary>
        /// Event raised when a step has completed its work
        /// </summary>
        public event EventHandler<WorkflowStepCompletedEventArgs<T>> Completed;

        /// <summary>
        /// Event raised when a step has failed
        /// </summary>
        public event EventHandler<WorkflowStepCompletedEventArgs<T>> Failed;

        /// <summary>
        /// Indicates the thread type that this step should run on
        /// </summary>
        public ThreadType Thread { get; set; }

        /// <summary>
        /// Indicates whether or not this step is critical. If any critical steps fail, the
        /// workflow halts execution and does not continue.
        /// </summary>
        public bool IsCritical
        {
            get { return _isCritical; }
            set { _isCritical = value; }
        }

        /// <summary>
        /// Reference to the workflow this step belongs to
        /// </summary>
        public IWorkflow<T> Workflow { get; set; }

        /// <summary>
        /// Reference to the Context associated with this step
        /// </summary>
        public T Context { get; set; }

        /// <summary>
        /// Indicates that the step has completed. This is really an internal method, that
        /// is public in scope so that its accessible by things outside of the library, in
        /// the global application.
        /// </summary>
        public bool HasCompleted { get; protected set; }

        /// <summary>
        /// Resets the completed flag.
        /// </summary>
        public void ResetCompletedFlag()
        {
            HasCompleted = false;
        }

        /// <summary>
        /// Runs the internal processing for the step
        /// </summary>
        public abstract void ExecuteStep();

        #endregion

        /// <summary>
        /// Notifies interesed parties that the configured logic has completed 
        /// successfully
        /// </summary>
        public void NotifyStepCompleted()
        {
            // Set before the handlers run, whether or not anyone is subscribed, so a handler sees
            // this step as completed and a reset made inside a handler is kept.
            HasCompleted = true;

            if (Completed != null)
            {
                Completed(this, new WorkflowStepCompletedEventArgs<T>
                    {
                    Context = Context
                    });
            }
        }

        /// <summary>
        /// Notifies interested parties that the configured logic did not complete
        /// successfully, and resulted in an exception
        /// </summary>
        /// <param name="exception">Exception that was raised as a result of the error</param>
        public void NotifyStepFailed(Exception exception)
        {
            // Unlike completion, a failure leaves HasCompleted unchanged, so the step never shows
            // as completed after a failure.
            if (Failed != null)
            {
                // The failing step goes into the event args so a handler can tell which step
                // failed, for example to check IsCritical.
                Failed(this, new WorkflowStepCompletedEventArgs<T>
                    {
                    Context = Context,
                    Exception = exception,
                    FailedWorkflowStep = this
                    });
            }
        }
    }
}
