namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// A workflow that runs sequential workflows at the same time.
    /// </summary>
    public interface IParallelWorkflow<T> : IWorkflow<T> where T : class, IWorkflowContext
    {
        /// <summary>
        /// Registers a sequential workflow to run in parallel
        /// </summary>
        void RegisterWorkflow(ISequentialWorkflow<T> sequentialWorkflow);
    }
}
