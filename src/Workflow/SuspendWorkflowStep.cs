using System;
using System.Threading;
using log4net;

namespace Samurai.Wakizashi.Workflow
{
    /// <summary>
    /// Provides a step in a workflow that is responsible for pausing execution of a workflow
    /// </summary>
    public class SuspendWorkflowStep<T> : WorkflowStepBase<T> where T : class, IWorkflowContext
    {
        /// <summary>
        /// Internal timer used to delay the pausing of the workflow
        /// </summary>
        private Timer _pauseTimer;

        /// <summary>
        /// Length of time to pause the workflow
        /// </summary>
        private readonly TimeSpan _lengthOfTimeToPause;

        /// <summary>
        /// Log for this class
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(typeof(SuspendWorkflowStep<T>));

        /// <summary>
        /// Creates a new instance of a SuspendWorkflowStep
        /// </summary>
        /// <param name="lengthOfTimeToPause">Amount of time to pause the 
        /// currently executing workflow</param>
        public SuspendWorkflowStep(TimeSpan lengthOfTimeToPause)
        {
            // Only exactly zero is rejected here; any other length, including one under zero, is
            // passed on to the timer as is.
            if (lengthOfTimeToPause == TimeSpan.Zero)
            {
                throw new InvalidOperationException("Length of time to pause cannot be zero seconds");
            }

            _lengthOfTimeToPause = lengthOfTimeToPause;
        }

        /// <summary>
        /// Runs the internal processing for the step
        /// </summary>
        public override void ExecuteStep()
        {
            // The callback runs on a thread pool thread, so ExecuteStep returns at once and the
            // step reports completion later from another thread.
            _pauseTimer = new Timer(TimeElapsed);
            // An infinite period makes the timer fire once only, after the pause length, with no
            // repeat.
            _pauseTimer.Change(_lengthOfTimeToPause, Timeout.InfiniteTimeSpan);

            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Created suspend timer with interval of {0}.", _lengthOfTimeToPause);
            }
        }

        /// <summary>
        /// Fired when the pause timer has elapsed
        /// </summary>
        /// <param name="state">Not used</param>
        private void TimeElapsed(object state)
        {
            // Disposing here stops the timer and releases it; the field is cleared so a later
            // ExecuteStep starts a fresh timer.
            _pauseTimer.Dispose();
            _pauseTimer = null;

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Suspend interval elapsed");
            }

            // Completion is raised from the timer thread, so Completed handlers run off the thread
            // that called ExecuteStep.
            NotifyStepCompleted();
        }
    }
}
