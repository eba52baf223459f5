/*
 * Runs each part of the library once and prints what comes back: a plain cache, an expiring cache,
 * XML and byte round trips, attribute and fluent validation, a delegate-driven domain validator,
 * and sequential and parallel workflows. The expiring cache and both workflows finish on other
 * threads, so each one signals a wait handle, and Main blocks on that handle for up to ten seconds
 * before moving on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Samurai.Wakizashi.Caching;
using Samurai.Wakizashi.Extensions;
using Samurai.Wakizashi.Validation;
using Samurai.Wakizashi.Validation.Rules;
using Samurai.Wakizashi.Validation.Validators;
using Samurai.Wakizashi.Workflow;

namespace Samurai.Wakizashi.Example
{
    /// <summary>
    /// A person to cache, serialize and validate.
    /// </summary>
    public class Person
    {
        [StringRequiredRule]
        public string Name { get; set; }

        [IntegerRangeRule(MinimumAllowed = "0", MaximumAllowed = "150")]
        public int Age { get; set; }

        public long Score { get; set; }
    }

    /// <summary>
    /// The context a workflow's steps share.
    /// </summary>
    public class Order : IWorkflowContext
    {
        public readonly List<string> Steps = new List<string>();
    }

    /// <summary>
    /// Uses each part of the library once and prints what came back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var cache = new CacheStore<string>();
            // The second "green" exercises the rule that cached items are unique by Equals.
            foreach (var item in new[] { "red", "green", "blue", "green" })
            {
                cache.CacheItem(item);
            }
            cache.EvictItem("red");
            Console.WriteLine("Cached after evicting red: " + string.Join(", ", cache.AllItems));

            var expired = new ManualResetEventSlim();
            // The expiry is set to 100 ms here; a zero or negative span would mean one minute
            // instead.
            var expiring = new ExpiringCacheStore<string> { ExpirationTimeSpan = TimeSpan.FromMilliseconds(100) };
            // The action sets the handle that Main waits on below, so the next section starts only
            // after the cache has emptied or ten seconds have passed.
            expiring.ExpireAction = store => { Console.WriteLine("Expiring cache emptied after " + store.ExpirationTimeSpan.TotalMilliseconds + " ms"); expired.Set(); };
            expiring.CacheItem("soon gone");
            expired.Wait(TimeSpan.FromSeconds(10));

            var ann = new Person { Name = "Ann", Age = 31, Score = 5 };
            var xml = ann.ToXml();
            Console.WriteLine("Read back from XML: " + ObjectExtensions.FromXml<Person>(xml).Name);
            var bytes = ann.ToBytes();
            Console.WriteLine("Read back from " + bytes.Length + " bytes: " + ObjectExtensions.FromBytes<Person>(bytes).Name);

            // Age 200 is outside the 0 to 150 attribute range, and the empty Name is checked by
            // its required rule. Score has no attribute, so 42 goes unchecked until the fluent
            // rule below binds 0 to 10 to it; after that, the second Validate also reports Score.
            var validator = Validator<Person>.Create(new Person { Name = "", Age = 200, Score = 42 });
            Print("Attribute rules", validator.Validate());
            validator.That(p => p.Score).IsBetween(0, 10).WithMessage("Score must be from 0 to 10");
            Print("With a fluent rule", validator.Validate());

            var domain = new DomainValidator<Person>();
            // The logic writes its finding into domain.Result itself, which the lambda captures,
            // and never sets the result to true.
            domain.SetValidationLogic(p => domain.Result.IsValid = p.Age >= 18);
            domain.Validate(new Person { Name = "Kid", Age = 9 });
            Console.WriteLine("Domain validator says a 9-year-old is valid: " + domain.Result.IsValid);

            var finished = new ManualResetEventSlim();
            var workflow = new SequentialWorkflow<Order>(new Order());
            workflow.RegisterStep(o => o.Steps.Add("checked"));
            // This guard always returns false, so the "gift wrapped" step is not meant to run.
            workflow.RegisterStep(o => o.Steps.Add("gift wrapped"), o => false);
            // The pause is queued between the steps registered before it and after it, because
            // steps run in registration order.
            workflow.Suspend(TimeSpan.FromMilliseconds(100));
            workflow.RegisterStep(o => o.Steps.Add("packed on a task"), ThreadType.Task);
            // This step always throws, but it is not critical, so its failure does not halt the
            // workflow and "shipped" is still meant to follow.
            workflow.RegisterStep(new DelegatedWorkflowStep<Order>(o => throw new InvalidOperationException("printer jam")) { IsCritical = false });
            workflow.RegisterStep(o => o.Steps.Add("shipped"));
            workflow.OnCompleted(e => { Console.WriteLine("Workflow ran: " + string.Join(", ", e.Context.Steps)); finished.Set(); });
            workflow.Start();
            finished.Wait(TimeSpan.FromSeconds(10));

            // The count of 2 matches the two branches; each branch signals once, from its
            // WorkflowCompleted handler.
            var done = new CountdownEvent(2);
            var parallel = new ParallelWorkflow<Order>();
            foreach (var name in new[] { "north", "south" })
            {
                var branch = new SequentialWorkflow<Order>(new Order());
                // Each foreach iteration has its own name variable, so each branch's lambda prints
                // its own direction.
                branch.RegisterStep(() => Console.WriteLine("Parallel branch " + name + " on thread " + Environment.CurrentManagedThreadId));
                branch.WorkflowCompleted += (s, e) => done.Signal();
                parallel.RegisterWorkflow(branch);
            }
            parallel.Start();
            done.Wait(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Prints one line for each invalid property, with all of that property's messages joined
        /// by semicolons.
        /// </summary>
        private static void Print(string title, ValidationResult result)
        {
            Console.WriteLine(title + ": valid = " + result.IsValid);
            foreach (var property in result.InvalidProperties)
            {
                Console.WriteLine("  " + property.Key + ": " + string.Join("; ", property.Value));
            }
        }
    }
}
