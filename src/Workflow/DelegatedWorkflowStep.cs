using System;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// A workflow step that provides the invocation of arbitrary code
    /// </summary>
    public class DelegatedWorkflowStep<T> : WorkflowStepBase<T> where T : class, IWorkflowContext
    {
        /// <summary>
        /// Internal reference to the action to be invoked for this step
        /// </summary>
        private readonly Action<T> _action;
        /// <summary>
        /// Each constructor sets exactly one of the two delegates, so exactly one of them is always
        /// set.
        /// </summary>
        private readonly Action _parameterlessAction;

        /// <summary>
        /// Creates a new DelegatedWorkflowStep with the specified action to invoke
        /// </summary>
        public DelegatedWorkflowStep(Action<T> action)
        {
            if(action == null)
            {
                throw new ArgumentNullException("action");
            }

            _action = action;
        }

        public DelegatedWorkflowStep(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            _parameterlessAction = action;
        }

        /// <summary>
        /// Runs the internal processing for the step
        /// </summary>
        public override void ExecuteStep()
        {
            try
            {
                // The parameterless action takes priority; the typed action receives whatever
                // Context holds at run time, which may be null.
                if (_parameterlessAction != null)
                {
                    _parameterlessAction.Invoke();
                }
                else
                {
                    _action(Context);
                }

                // This sits inside the try block, so an exception thrown by a Completed handler is
                // reported through NotifyStepFailed as though the action had failed.
                NotifyStepCompleted();
            }
            catch(Exception e)
            {
                // Every exception is caught and turned into the Failed event; nothing is rethrown
                // to the caller of ExecuteStep.
                NotifyStepFailed(e);
            }
        }
    }
}
