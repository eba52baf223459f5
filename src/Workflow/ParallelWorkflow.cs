using System;
using System.Collections.Generic;
using System.Threading;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// A workflow object which can run multiple workflows at the same time.
    /// </summary>
    public class ParallelWorkflow<T> : IParallelWorkflow<T>
        where T : class, IWorkflowContext
    {
        #region Private Members

        /// <summary>
        /// Each workflow is tied to one thread, created when it is registered; a Thread can be
        /// started only once, so calling Start a second time throws.
        /// </summary>
        private Dictionary<ISequentialWorkflow<T>, Thread> _workflows;

        #endregion

        #region Ctors

        public ParallelWorkflow()
        {
            // The dictionary is keyed by workflow, so registering the same instance twice throws
            // from Add.
            _workflows = new Dictionary<ISequentialWorkflow<T>, Thread>();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// These events are declared but nothing in this class raises them.
        /// </summary>
        public event EventHandler<WorkflowCompletedEventArgs<T>> WorkflowCompleted;

        public event EventHandler<WorkflowCompletedEventArgs<T>> WorkflowFailed;

        #endregion

        #region IParallelWorkflow<T> Members

        /// <summary>
        /// Starts all registered workflows, each on its own thread.
        /// </summary>
        public void Start()
        {
            // Threads start in dictionary order and Start does not wait for them to finish.
            foreach (var kvp in _workflows)
                kvp.Value.Start();
        }

        /// <summary>
        /// Number of registered workflows
        /// </summary>
        public int Count
        {
            get { return _workflows.Count; }
        }

        /// <summary>
        /// Registers a sequential workflow to run in parallel
        /// </summary>
        public void RegisterWorkflow(ISequentialWorkflow<T> sequentialWorkflow)
        {
            if (sequentialWorkflow == null)
                throw new ArgumentNullException("sequentialWorkflow");

            // The constructor always creates the dictionary, so this only matters if it was reset
            // elsewhere.
            if (_workflows == null)
                _workflows = new Dictionary<ISequentialWorkflow<T>, Thread>();

            // The thread runs the workflow's Start method; it is not started until Start is called
            // here.
            _workflows.Add(sequentialWorkflow, new Thread(sequentialWorkflow.Start));
        }

        /// <summary>
        /// Unregisters all sequential workflows.
        /// </summary>
        public void Clear()
        {
            // Threads that are already running keep running; they are only dropped from the
            // dictionary.
            _workflows.Clear();
        }

        #endregion
    }
}
