/*
 * Checks the sequential and parallel workflow runners by registering small steps that append names
 * to a shared Context and asserting on that list after Start. Completion and failure are watched
 * both through the WorkflowCompleted and WorkflowFailed events and through the OnCompleted and
 * OnFailed callbacks. Tests that suspend, cross threads or run in parallel wait on an event with a
 * timeout before asserting.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Samurai.Wakizashi.Validation.Rules;
using Samurai.Wakizashi.Workflow;
using Xunit;

namespace Samurai.Wakizashi.Tests
{
    /// <summary>
    /// Putting the class in this xUnit collection keeps it from running at the same time as other
    /// classes in the same collection.
    /// </summary>
    [Collection("ReflectionRegistry")]
    public class WorkflowTests
    {
        public class Context : IWorkflowContext
        {
            public readonly List<string> Ran = new List<string>();
            public int Thread;

            /// <summary>
            /// No test sets Customer, so the context always fails this rule, which
            /// ContextValidatorValidatesTheContext relies on.
            /// </summary>
            [RequiredRule]
            public string Customer { get; set; }
        }

        private static SequentialWorkflow<Context> Workflow(params string[] steps)
        {
            var workflow = new SequentialWorkflow<Context>(new Context());
            foreach (var step in steps)
            {
                // Each name becomes a step that appends it to Ran, so Ran's order shows the order
                // in which steps ran. Since C# 5 a foreach variable is fresh on each pass, so
                // every lambda appends its own name.
                workflow.RegisterStep(c => c.Ran.Add(step));
            }
            return workflow;
        }

        [Fact]
        public void SequentialWorkflowRunsItsStepsInOrder()
        {
            var context = new Context();
            var workflow = new SequentialWorkflow<Context>(context);
            workflow.RegisterStep(() => context.Ran.Add("first"));
            workflow.RegisterStep(c => c.Ran.Add("second"));
            var third = new DelegatedWorkflowStep<Context>(c => c.Ran.Add("third"));
            workflow.RegisterStep(third);
            WorkflowCompletedEventArgs<Context> completed = null;
            var thirdCompleted = false;
            // HasCompleted is read inside the handler, which shows the last step is marked
            // complete before WorkflowCompleted is raised.
            workflow.WorkflowCompleted += (s, e) => { completed = e; thirdCompleted = third.HasCompleted; };

            workflow.Start();

            Assert.Equal(new[] { "first", "second", "third" }, context.Ran);
            Assert.Same(context, completed.Context);
            Assert.True(thirdCompleted);
        }

        [Fact]
        public void ParallelWorkflowRunsEachWorkflowOnItsOwnThread()
        {
            var done = new CountdownEvent(2);
            var parallel = new ParallelWorkflow<Context>();
            var contexts = new[] { new Context(), new Context() };
            foreach (var context in contexts)
            {
                var workflow = new SequentialWorkflow<Context>(context);
                workflow.RegisterStep(c => c.Thread = Environment.CurrentManagedThreadId);
                workflow.WorkflowCompleted += (s, e) => done.Signal();
                parallel.RegisterWorkflow(workflow);
            }

            parallel.Start();

            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(2, parallel.Count);
            // Different thread ids, neither equal to the test thread's, show that each workflow
            // ran on its own thread away from the caller.
            Assert.NotEqual(contexts[0].Thread, contexts[1].Thread);
            Assert.DoesNotContain(Environment.CurrentManagedThreadId, new[] { contexts[0].Thread, contexts[1].Thread });
        }
    
        [Fact]
        public void GuardThatReturnsFalseSkipsItsStep()
        {
            var workflow = Workflow("a");
            workflow.RegisterStep(c => c.Ran.Add("b"), c => false);
            // When this guard runs, "a" has run and "b" was skipped, so Count is 1 and "c" runs.
            workflow.RegisterStep(c => c.Ran.Add("c"), c => c.Ran.Count == 1);

            workflow.Start();

            Assert.Equal(new[] { "a", "c" }, workflow.Context.Ran);
        }

        [Fact]
        public void CriticalStepFailureStopsTheWorkflowAndCallsOnFailed()
        {
            var workflow = Workflow("a");
            var boom = new InvalidOperationException("boom");
            var failing = new DelegatedWorkflowStep<Context>(() => throw boom);
            workflow.RegisterStep(failing);
            // "b" must never run, because the critical step before it throws. OnFailed then gets
            // that step and the exact exception, and OnCompleted is not called.
            workflow.RegisterStep(c => c.Ran.Add("b"));
            WorkflowCompletedEventArgs<Context> failed = null;
            var completed = false;
            workflow.OnFailed(e => failed = e);
            workflow.OnCompleted(e => completed = true);

            workflow.Start();

            Assert.Same(failing, failed.FailedWorkflowStep);
            Assert.Same(boom, failed.Exception);
            Assert.Equal(new[] { "a" }, workflow.Context.Ran);
            Assert.False(completed);
        }

        [Fact]
        public void NonCriticalStepFailureLetsTheNextStepRun()
        {
            var workflow = Workflow("a");
            // With IsCritical false, the thrown exception is swallowed, the next step still runs,
            // and WorkflowFailed is not raised.
            workflow.RegisterStep(new DelegatedWorkflowStep<Context>(() => throw new InvalidOperationException()) { IsCritical = false });
            workflow.RegisterStep(c => c.Ran.Add("b"));
            var failed = false;
            workflow.WorkflowFailed += (s, e) => failed = true;

            workflow.Start();

            Assert.Equal(new[] { "a", "b" }, workflow.Context.Ran);
            Assert.False(failed);
        }

        [Fact]
        public void RequestStopFromAStepEndsTheWorkflowWithCompletion()
        {
            var workflow = Workflow("a");
            // RequestStop called inside a step keeps later steps from running but still ends in
            // completion, not failure.
            workflow.RegisterStep(() => workflow.RequestStop());
            workflow.RegisterStep(c => c.Ran.Add("b"));
            var completed = false;
            workflow.OnCompleted(e => completed = true);

            workflow.Start();

            Assert.Equal(new[] { "a" }, workflow.Context.Ran);
            Assert.True(completed);
        }

        [Fact]
        public void LoopWorkflowRunsTheStepsAgainUntilAStepStopsIt()
        {
            var workflow = Workflow("a");
            workflow.LoopWorkflow = true;
            var depths = new List<int>();
            workflow.RegisterStep(c =>
            {
                // Stack depth is recorded on each pass. Equal depths on the second and third
                // passes show that each loop pass does not nest deeper than the one before.
                depths.Add(new System.Diagnostics.StackTrace().FrameCount);
                // "a" is appended before this step, so on the third pass Ran holds three entries
                // and the loop stops. Completion is raised once per pass, three times in all.
                if (c.Ran.Count == 3)
                {
                    workflow.RequestStop();
                }
            });
            var completions = 0;
            workflow.WorkflowCompleted += (s, e) => completions++;

            workflow.Start();

            Assert.Equal(new[] { "a", "a", "a" }, workflow.Context.Ran);
            Assert.Equal(3, completions);
            Assert.Equal(depths[1], depths[2]);
        }

        [Theory]
        [InlineData(ThreadType.Task)]
        [InlineData(ThreadType.ThreadPool)]
        [InlineData(ThreadType.Ui)]
        public void StepRunsOnItsThreadTypeAfterASuspend(ThreadType thread)
        {
            var done = new ManualResetEventSlim();
            var workflow = Workflow();
            // The suspend is registered before the late step, so that step runs after the delay.
            // The test expects each ThreadType, Ui included, to finish within the timeout.
            workflow.Suspend(TimeSpan.FromMilliseconds(20));
            workflow.RegisterStep(c => c.Ran.Add("late"), thread);
            workflow.OnCompleted(e => done.Set());

            workflow.Start();

            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "late" }, workflow.Context.Ran);
        }

        [Fact]
        public void ContextValidatorValidatesTheContext()
        {
            Assert.Equal("Value is required", Workflow().ContextValidator.Validate().GetFirstMessage());
        }

        [Fact]
        public void ConfigureHandsTheWorkflowToItsAction()
        {
            var workflow = Workflow();
            ISequentialWorkflow<Context> configured = null;

            workflow.Configure(w => configured = w);

            Assert.Same(workflow, configured);
        }

        [Fact]
        public void MisusedStepsAndWorkflowsThrow()
        {
            // A zero suspend is rejected with InvalidOperationException. Null step delegates and a
            // null workflow are rejected with ArgumentNullException.
            Assert.Throws<InvalidOperationException>(() => Workflow().Suspend(TimeSpan.Zero));
            Assert.Throws<ArgumentNullException>(() => new DelegatedWorkflowStep<Context>((Action)null));
            Assert.Throws<ArgumentNullException>(() => new DelegatedWorkflowStep<Context>((Action<Context>)null));
            Assert.Throws<ArgumentNullException>(() => new ParallelWorkflow<Context>().RegisterWorkflow(null));
        }
    }
}
