using System;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// Represents event data for the WorkflowStepCompleted and WorkflowStepFailed events
    /// </summary>
	public class WorkflowStepCompletedEventArgs<T> : EventArgs where T : class, IWorkflowContext
	{
		#region properties
		/// <summary>
		/// Only FailedWorkflowStep and Exception are read by the workflow's failure handler; it
		/// must set FailedWorkflowStep.
		/// </summary>
		public T Context { get; set; }
		public Exception Exception { get; set; }
		public IWorkflowStep<T> FailedWorkflowStep { get; set; }
		#endregion
	}
}
