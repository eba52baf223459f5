/*
 * Tests the validator's attribute rules and fluent rules, its results and first messages, the
 * independence of validators over two objects of one type, the domain validator, and date and
 * enumerable rules. Every test class in the shared collection runs one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Samurai.Wakizashi.Validation;
using Samurai.Wakizashi.Validation.Rules;
using Samurai.Wakizashi.Validation.Validators;
using Xunit;

namespace Samurai.Wakizashi.Tests
{
    /// <summary>
    /// Every test that creates a validator shares the static ReflectionRegistry, so they run in one collection.
    /// </summary>
    [CollectionDefinition("ReflectionRegistry")]
    public class ReflectionRegistryCollection
    {
    }

    [Collection("ReflectionRegistry")]
    public class ValidationTests
    {
        /// <summary>
        /// Only Name and Age carry rule attributes. Age has a minimum of 18 and its own message.
        /// The other properties are checked only when a test binds a fluent rule to them with That.
        /// </summary>
        public class Signup
        {
            [RequiredRule]
            public string Name { get; set; }

            [IntegerRangeRule(MinimumAllowed = "18", InvalidMessage = "Too young")]
            public int Age { get; set; }

            public long Score { get; set; }

            public DateTime When { get; set; }

            public IEnumerable Items { get; set; }

            public List<string> Tags { get; set; }
        }

        [Fact]
        public void RuleAttributesGiveTheInvalidPropertiesAndTheirMessages()
        {
            // Age 20 meets the minimum of 18, so the empty Name is the only failure.
            var result = Validator<Signup>.Create(new Signup { Name = "", Age = 20 }).Validate();

            Assert.False(result.IsValid);
            Assert.Equal(new[] { "Name" }, result.InvalidProperties.Keys);
            Assert.Equal(new[] { "Value is required" }, result.InvalidProperties["Name"]);
            Assert.Equal("Value is required", result.GetFirstMessage());
        }

        [Fact]
        public void FluentRuleIsValidatedWithItsMessageBesideTheAttributeRules()
        {
            // Name is valid, Age 10 is below 18, and Score 11 is outside 1 to 10. Tags is left
            // null, which gives exactly three invalid properties.
            var validator = Validator<Signup>.Create(new Signup { Name = "Ann", Age = 10, Score = 11 });
            validator.That(x => x.Score).IsBetween(1, 10).WithMessage("Score out of range");
            validator.That(x => x.Tags).IsNotEmpty();

            var result = validator.Validate();

            Assert.Equal(new[] { "Score out of range" }, result.InvalidProperties["Score"]);
            Assert.Equal(new[] { "Too young" }, result.InvalidProperties["Age"]);
            Assert.Equal(new[] { "Enumerable is null" }, result.InvalidProperties["Tags"]);
            Assert.Equal(3, result.InvalidProperties.Count);
        }

        [Fact]
        public void ValidatorsOfTwoObjectsOfOneTypeKeepTheirOwnRules()
        {
            // The validator constructor sets each registry rule's Owner to its own target, so the
            // null Name here must not show up in the other validator's result.
            var bad = Validator<Signup>.Create(new Signup { Name = null, Age = 20 });
            var good = Validator<Signup>.Create(new Signup { Name = "Bo", Age = 20 });

            Assert.Equal("Value is required", bad.Validate().GetFirstMessage());
            var result = good.Validate();
            Assert.True(result.IsValid);
            // A valid result gives an empty string, not null, as its first message.
            Assert.Equal(string.Empty, result.GetFirstMessage());
        }

        [Fact]
        public void RuleBindingValidatesItsOwnPropertyOnly()
        {
            var validator = Validator<Signup>.Create(new Signup { Name = "", Age = 20, Score = 11 });

            // Validating through the binding checks Score alone, so the empty Name, which would
            // fail its attribute rule, is left out.
            var result = validator.That(x => x.Score).IsBetween(1, 10).Validate();

            Assert.Equal(new[] { "Score" }, result.InvalidProperties.Keys);
        }

        [Fact]
        public void DomainValidatorRecordsWhatItsLogicFinds()
        {
            var validator = new DomainValidator<int>();
            // The logic only ever sets IsValid to false, so the valid result after Validate(1)
            // shows that each call starts with a fresh result.
            validator.SetValidationLogic(n =>
            {
                if (n < 0)
                {
                    validator.Result.IsValid = false;
                }
            });

            validator.Validate(-1);
            Assert.False(validator.Result.IsValid);
            validator.Validate(1);
            Assert.True(validator.Result.IsValid);
        }

        /// <summary>
        /// The theory runs under two cultures, so the outcome must not depend on the current
        /// culture. The finally block restores the culture for later tests.
        /// </summary>
        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void DateBoundsKeepTheFractionOfASecond(string culture)
        {
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                // Each value lies within a second of its bounds, so the milliseconds decide the
                // outcome. When equals noon, so it fails IsLaterThan(noon). A value 500 ms before
                // noon passes IsEarlierThan(noon). A value 200 ms after noon lies between the
                // bounds at 100 ms and 300 ms.
                var noon = new DateTime(2026, 1, 1, 12, 0, 0);
                var atNoon = Validator<Signup>.Create(new Signup { Name = "A", Age = 20, When = noon });
                atNoon.That(x => x.When).IsLaterThan(noon);
                var beforeNoon = Validator<Signup>.Create(new Signup { Name = "A", Age = 20, When = noon.AddMilliseconds(-500) });
                beforeNoon.That(x => x.When).IsEarlierThan(noon);
                var between = Validator<Signup>.Create(new Signup { Name = "A", Age = 20, When = noon.AddMilliseconds(200) });
                between.That(x => x.When).FallsBetween(noon.AddMilliseconds(100), noon.AddMilliseconds(300));

                Assert.False(atNoon.Validate().IsValid);
                Assert.True(beforeNoon.Validate().IsValid);
                Assert.True(between.Validate().IsValid);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void EnumerableRulesAcceptAPropertyDeclaredAsIEnumerable()
        {
            var filled = Validator<Signup>.Create(new Signup { Name = "A", Age = 20, Items = new[] { 1 } });
            filled.That(x => x.Items).IsNotEmpty();
            var twice = Validator<Signup>.Create(new Signup { Name = "A", Age = 20, Items = new[] { 1, 1 } });
            twice.That(x => x.Items).DoesNotContainDuplicates();

            Assert.True(filled.Validate().IsValid);
            Assert.Equal("At least one duplicate found", twice.Validate().GetFirstMessage());
        }
    }
}
