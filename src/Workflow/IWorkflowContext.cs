namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// Marks the context type that a workflow and its steps share.
    /// </summary>
    public interface IWorkflowContext
    {
    }
}
