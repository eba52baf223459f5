/*
 * Runs registered steps one after another, each starting when the one before it reports back.
 * Registration queues a step with an optional Context predicate and hooks its Completed and Failed
 * events. Start snapshots the queue and runs the first runnable step; each Completed, or a Failed
 * from a non-critical step, dequeues the next one. A step whose predicate fails is dropped for
 * that pass. An empty queue raises WorkflowCompleted and the completed action, and with
 * LoopWorkflow set it re-queues the snapshot and starts again; a critical failure raises
 * WorkflowFailed and leaves the remaining steps queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using log4net;

namespace Samurai.Wakizashi.Workflow
{
	public class SequentialWorkflow<T> : ISequentialWorkflow<T> where T : class, IWorkflowContext
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof (SequentialWorkflow<T>));

		/// <summary>
		/// Holds the steps still to run in this pass, each paired with its predicate; a null
		/// predicate means the step always runs.
		/// </summary>
		private readonly Queue<KeyValuePair<IWorkflowStep<T>, Predicate<T>>> _underlyingQueue;
		/// <summary>
		/// The snapshot taken by Start, which Loop re-queues, so steps registered while a pass is
		/// running are not repeated in later passes.
		/// </summary>
		private KeyValuePair<IWorkflowStep<T>, Predicate<T>>[] _allSteps;
		/// <summary>
		/// Nothing in this class clears this flag, so once RequestStop is called every later
		/// advance, even after a new Start, reports completion at once.
		/// </summary>
		private bool _stopFlagSet;
		/// <summary>
		/// The thread whose Loop is restarting the workflow, and whether a pass that ended on its
		/// stack asked for another one.
		/// </summary>
		private Thread _loopingThread;
		private bool _loopRequested;

		private Validation.IValidator<T> _contextValidator;
		
		#region thread dispatcher stuff
		/// <summary>
		/// Static, so shared by every workflow of the same T; ResolveUiThreadDispatcher fills it.
		/// </summary>
		private static object _uiThreadDispatcher;
		private static MethodInfo _dispatcherBeginInvokeMethodInfo;
		#endregion

		#region action methods
		private Action<WorkflowCompletedEventArgs<T>> _completedAction;
		private Action<WorkflowCompletedEventArgs<T>> _failedAction;
		#endregion

		#region events
		public event EventHandler<WorkflowCompletedEventArgs<T>> WorkflowCompleted;
		public event EventHandler<WorkflowCompletedEventArgs<T>> WorkflowFailed;
		#endregion

		#region properties
		public T Context { get; set; }

		public Validation.IValidator<T> ContextValidator
		{
			get
			{
				// Built from Context on the first read that finds one set, then kept; assigning a
				// new Context afterwards does not rebuild it.
				if (_contextValidator == null && Context != null)
				{
					_contextValidator = Validation.Validator<T>.Create(Context);
				}

				return _contextValidator;
			}
			set { _contextValidator = value; }
		}

		public bool LoopWorkflow { get; set; }

		public IEnumerable<IWorkflowStep<T>> WorkflowSteps
		{
			get
			{
				// Lists only the steps not yet dequeued, not everything registered; Count does the
				// same.
				return _underlyingQueue.ToArray().Select(kvp => kvp.Key).ToArray();
			}
		}

		public int Count
		{
			get { return _underlyingQueue.Count; }
		}
		#endregion

		#region constructors
		public SequentialWorkflow() : this(null)
		{
		}

		public SequentialWorkflow(T context)
		{
			_underlyingQueue = new Queue<KeyValuePair<IWorkflowStep<T>, Predicate<T>>>();
			Context = context;
		}
		#endregion

		#region public methods

		public void Start()
		{
			_underlyingQueue.TrimExcess();
			// Calling Start again after a non-looping pass has finished snapshots an empty queue
			// and reports completion at once.
			_allSteps = _underlyingQueue.ToArray();

			if (Logger.IsDebugEnabled)
			{
				Logger.DebugFormat("Workflow starting with {0} steps registered", _underlyingQueue.Count);
			}

			AdvanceToNextExecutableStep();
		}

		#region register step methods

		public void RegisterStep(IWorkflowStep<T> step)
		{
			RegisterStep(step, ThreadType.Current);
		}

		public void RegisterStep(IWorkflowStep<T> step, Predicate<T> canExecute)
		{
			RegisterStep(step, ThreadType.Current, canExecute);
		}

		public void RegisterStep(IWorkflowStep<T> step, ThreadType thread)
		{
			RegisterStep(step, thread, null);
		}

		/// <summary>
		/// Every overload ends here. The step is handed the Context held at this moment and is not
		/// updated if Context is assigned later.
		/// </summary>
		public void RegisterStep(IWorkflowStep<T> step, ThreadType thread, Predicate<T> canExecute)
		{
			step.Workflow = this;
			step.Thread = thread;
			step.Context = Context;
			step.Completed += Step_Completed;
			step.Failed += Step_Failed;
			_underlyingQueue.Enqueue(new KeyValuePair<IWorkflowStep<T>, Predicate<T>>(step, canExecute));
		}

		public void RegisterStep(Action step)
		{
			RegisterStep(step, ThreadType.Current, null);
		}

		public void RegisterStep(Action step, ThreadType thread)
		{
			RegisterStep(step, thread, null);
		}

		public void RegisterStep(Action step, Predicate<T> canExecute)
		{
			RegisterStep(step, ThreadType.Current, canExecute);
		}

		public void RegisterStep(Action step, ThreadType thread, Predicate<T> canExecute)
		{
			var delegatedStep = new DelegatedWorkflowStep<T>(step) { Context = this.Context };
			RegisterStep(delegatedStep, thread, canExecute);
		}

		public void RegisterStep(Action<T> step)
		{
			RegisterStep(step, ThreadType.Current, null);
		}

		public void RegisterStep(Action<T> step, ThreadType thread)
		{
			RegisterStep(step, thread, null);
		}

		public void RegisterStep(Action<T> step, Predicate<T> canExecute)
		{
			RegisterStep(step, ThreadType.Current, canExecute);
		}

		public void RegisterStep(Action<T> step, ThreadType thread, Predicate<T> canExecute)
		{
			var delegatedStep = new DelegatedWorkflowStep<T>(step) { Context = this.Context };
			RegisterStep(delegatedStep, thread, canExecute);
		}
		#endregion

		public void Suspend(TimeSpan amountOfTimeToSuspend)
		{
			// The pause is queued behind every step already registered instead of taking effect at
			// once.
			var suspendStep = new SuspendWorkflowStep<T>(amountOfTimeToSuspend);
			RegisterStep(suspendStep, ThreadType.Current);
		}

		public void RequestStop()
		{
			_stopFlagSet = true;

			if (Logger.IsDebugEnabled)
			{
				Logger.Debug("Workflow forcibly stopped");
			}
		}

		public void Configure(Action<ISequentialWorkflow<T>> configAction)
		{
			if (configAction != null)
				configAction(this);
		}

		public void OnCompleted(Action<WorkflowCompletedEventArgs<T>> action)
		{
			// Only one action is kept, so a second call replaces the first, unlike the
			// WorkflowCompleted event.
			this._completedAction = action;
		}

		public void OnFailed(Action<WorkflowCompletedEventArgs<T>> action)
		{
			this._failedAction = action;
		}

		public void Clear()
		{
			// Drops only the steps not yet run and leaves the Start snapshot untouched, so a
			// looping workflow refills the queue on its next Loop.
			_underlyingQueue.Clear();
		}
		#endregion

		#region NotifyWorkflow{Failed, Completed} methods
		protected void NotifyWorkflowFailed(WorkflowCompletedEventArgs<T> eventArgs)
		{
			if (WorkflowFailed != null)
			{
				WorkflowFailed(this, eventArgs);
			}

			if (_failedAction != null)
			{
				_failedAction(eventArgs);
			}

			var failingStep = (eventArgs.FailedWorkflowStep != null) ? eventArgs.FailedWorkflowStep.GetType().FullName : "Unknown";
			var ex = (eventArgs.Exception != null) ? eventArgs.Exception.ToString() : "Unknown";
			Logger.Error(string.Format("Workflow failed on step: {0}\r\nException: {1}", failingStep, ex));
		}

		protected void NotifyWorkflowCompleted(WorkflowCompletedEventArgs<T> eventArgs)
		{
			if (WorkflowCompleted != null)
			{
				WorkflowCompleted(this, eventArgs);
			}

			if (_completedAction != null)
			{
				_completedAction(eventArgs);
			}

			if (Logger.IsInfoEnabled)
			{
				Logger.Info("Workflow completed.");
			}
		}
		#endregion
		
		#region step events
		/// <summary>
		/// Moves the workflow on by one step, on whichever thread raised Completed. Detaching when
		/// not looping means a later Completed from the same step no longer advances the workflow.
		/// </summary>
		protected virtual void Step_Completed(object sender, WorkflowStepCompletedEventArgs<T> e)
		{
			var completedStep = (IWorkflowStep<T>)sender;
			
			if (!LoopWorkflow)
			{
				DetachStepEvents(completedStep);
			}

			if (Logger.IsInfoEnabled)
			{
				Logger.InfoFormat("Step completed: {0}", sender.GetType().FullName);
			}

			AdvanceToNextExecutableStep();
		}

		protected virtual void Step_Failed(object sender, WorkflowStepCompletedEventArgs<T> e)
		{
			if (!LoopWorkflow)
			{
				DetachStepEvents(e.FailedWorkflowStep);
			}

			// Only a critical step ends the workflow: WorkflowFailed is raised, no completion is
			// reported and Loop is never reached. A non-critical failure is handled like a
			// completion.
			if (e.FailedWorkflowStep.IsCritical)
			{
				var args = new WorkflowCompletedEventArgs<T>
				           	{
				           		Context = this.Context,
				           		Exception = e.Exception,
				           		FailedWorkflowStep = e.FailedWorkflowStep
				           	};

				NotifyWorkflowFailed(args);
				return;
			}

			AdvanceToNextExecutableStep();
		}
		#endregion
		
		#region private/protected methods

		/// <summary>
		/// The stop check comes first, so RequestStop also ends a looping workflow before it
		/// re-queues. Each skipped step recurses once; for example, with steps A, B and C where B's
		/// predicate returns false, the call after A completes drops B and runs C.
		/// </summary>
		private void AdvanceToNextExecutableStep()
		{
			if (_stopFlagSet)
			{
				var args = new WorkflowCompletedEventArgs<T> { Context = this.Context };
				NotifyWorkflowCompleted(args);
				return;
			}
			
			if (_underlyingQueue.Count == 0)
			{
				var args = new WorkflowCompletedEventArgs<T> { Context = this.Context };
				NotifyWorkflowCompleted(args);

				if (LoopWorkflow)
				{
					Loop();
				}

				return;
			}
			
			var nextQueueItem = _underlyingQueue.Dequeue();
			
			if (nextQueueItem.Value == null)
			{
				ExecuteStep(nextQueueItem.Key);
				return;
			}
	
			// The predicate sees Context as it is now, after earlier steps have run.
			if (nextQueueItem.Value(Context))
			{
				ExecuteStep(nextQueueItem.Key);
				return;
			}
			
			AdvanceToNextExecutableStep();
		}

		private void Loop()
		{
			if (Logger.IsDebugEnabled)
			{
				Logger.Debug("LoopWorkflow is set to true. Workflow is restarting.");
			}

			if (_allSteps == null || _allSteps.Length == 0)
			{
				Logger.Warn("No steps saved for this workflow. Cannot re-queue original steps and loop the workflow.");
				return;
			}

			foreach (var kvp in _allSteps)
			{
				// Each step's completed flag is reset, and the step is re-queued in its original
				// order with its original predicate.
				kvp.Key.ResetCompletedFlag();
				_underlyingQueue.Enqueue(kvp);
			}

			// A pass of synchronous steps ends inside the Start of the pass before it; that Loop
			// restarts the workflow once the stack has unwound, so passes do not nest.
			if (_loopingThread == Thread.CurrentThread)
			{
				_loopRequested = true;
				return;
			}

			_loopingThread = Thread.CurrentThread;
			// For example, with three synchronous steps, the second pass ends in a nested Loop
			// that only sets _loopRequested; the stack unwinds to here, and the next Start begins
			// at the same depth as the first.
			do
			{
				_loopRequested = false;
				Start();
			} while (_loopRequested);
			_loopingThread = null;
		}

		/// <summary>
		/// Dispatches on the ThreadType chosen at registration. Current, and Ui without WPF, run
		/// before this returns; Task and ThreadPool hand the step to a background thread, and Ui
		/// posts it through the dispatcher's BeginInvoke.
		/// </summary>
		private static void ExecuteStep(IWorkflowStep<T> step)
		{
			switch (step.Thread)
			{
				case ThreadType.Current:
					step.ExecuteStep();
					break;

				case ThreadType.Task:
					System.Threading.Tasks.Task.Factory.StartNew(step.ExecuteStep);
					break;

				case ThreadType.ThreadPool:

					WaitCallback callback = x =>
					                            {
					                            	step.ExecuteStep();
					                            };
					ThreadPool.QueueUserWorkItem(callback);
					break;

				case ThreadType.Ui:
					ResolveUiThreadDispatcher();

					if (_dispatcherBeginInvokeMethodInfo == null)
					{
						// Without a running WPF Application, the step runs here on the calling
						// thread.
						System.Diagnostics.Trace.WriteLine("No WPF application present from which to use UI thread. Defaulting to ThreadType.Current.");
						step.ExecuteStep();
						break;
					}
					
					ThreadStart executeWorkflowStep = step.ExecuteStep;
					// BeginInvoke(Delegate, object[]) receives a null argument array, so
					// ExecuteStep is called with no arguments.
					object[] args = { executeWorkflowStep, null };
					_dispatcherBeginInvokeMethodInfo.Invoke(_uiThreadDispatcher, args);
					break;

				default:
					throw new InvalidOperationException("BeginWork(), firstItem.ThreadToExecuteOn");
			}
		}

		private static void ResolveUiThreadDispatcher()
		{
			// Only a successful lookup is cached; each early return below leaves the MethodInfo
			// null, so the next Ui step tries again.
			if (_dispatcherBeginInvokeMethodInfo != null)
				return;

			// Because throwOnError is false, a process without PresentationFramework gets null
			// here instead of an exception.
			var WPFApplicationType = Type.GetType(string.Format("{0}, {1}", "System.Windows.Application", "PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"), false, false);

			if (WPFApplicationType == null)
				return;

			var applicationCurrentPropInfo = WPFApplicationType.GetProperty("Current", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			var appInstance = applicationCurrentPropInfo.GetValue(null, null);

			if (appInstance == null)
				return;

			var dispatcherPropInfo = WPFApplicationType.GetProperty("Dispatcher");
			_uiThreadDispatcher = dispatcherPropInfo.GetValue(appInstance, null);

			if (_uiThreadDispatcher == null)
				return;

			_dispatcherBeginInvokeMethodInfo = _uiThreadDispatcher.GetType().GetMethod("BeginInvoke", new Type[] { typeof(Delegate), typeof(object[]) });
		}

		private void DetachStepEvents(IWorkflowStep<T> step)
		{
			step.Completed -= Step_Completed;
			step.Failed -= Step_Failed;
		}
		#endregion

	}
}
