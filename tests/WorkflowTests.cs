using System;
using System.Collections.Generic;
using System.Threading;
using Samurai.Wakizashi.Workflow;
using Xunit;

namespace Samurai.Wakizashi.Tests
{
    [Collection("ReflectionRegistry")]
    public class WorkflowTests
    {
        public class Context : IWorkflowContext
        {
            public readonly List<string> Ran = new List<string>();
            public int Thread;
        }

        [Fact]
        public void SequentialWorkflowRunsItsStepsInOrder()
        {
            var context = new Context();
            var workflow = new SequentialWorkflow<Context>(context);
            workflow.RegisterStep(() => context.Ran.Add("first"));
            workflow.RegisterStep(c => c.Ran.Add("second"));
            workflow.RegisterStep(new DelegatedWorkflowStep<Context>(c => c.Ran.Add("third")));
            WorkflowCompletedEventArgs<Context> completed = null;
            workflow.WorkflowCompleted += (s, e) => completed = e;

            workflow.Start();

            Assert.Equal(new[] { "first", "second", "third" }, context.Ran);
            Assert.Same(context, completed.Context);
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
            Assert.NotEqual(contexts[0].Thread, contexts[1].Thread);
            Assert.DoesNotContain(Environment.CurrentManagedThreadId, new[] { contexts[0].Thread, contexts[1].Thread });
        }
    }
}
