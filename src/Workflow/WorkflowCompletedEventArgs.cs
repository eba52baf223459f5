using System;
using System.Collections.Generic;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// Event arguments associated with sequential workflows
    /// </summary>
    public class WorkflowCompletedEventArgs<T> : EventArgs
        where T : class, IWorkflowContext
    {
        /// <summary>
        /// Gets or sets a references to the workflow context object
        /// associated with a workflow
        /// </summary>
        public T Context { get; set; }

        /// <summary>
        /// Gets or sets an exception related to a workflow failure
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Gets or sets additional information related to a workflow
        /// failure.
        /// </summary>
        public IList<string> AdditionalInformation { get; set; }

        /// <summary>
        /// Gets or sets a reference to a workflow step that has failed
        /// related to the workflow failure
        /// </summary>
        public IWorkflowStep<T> FailedWorkflowStep { get; set; }
    }
}
