using System;
using Samurai.Wakizashi.Validation;
using Samurai.Wakizashi.Validation.Rules;
using Xunit;

namespace Samurai.Wakizashi.Tests
{
    public class RuleTests
    {
        public class Holder<TValue>
        {
            public TValue Value { get; set; }
        }

        /// <summary>
        /// Binds the rule to a holder of the value, validates it and gives its message, or null when valid.
        /// </summary>
        private static string Message<TValue>(IRule rule, TValue value)
        {
            var holder = new Holder<TValue> { Value = value };
            rule.PropertyUnderValidation = new ValidatedProperty(holder.GetType().GetProperty("Value"), holder);
            rule.Validate();
            return rule.IsValid ? null : rule.InvalidMessage;
        }

        [Fact]
        public void EnumConversionRuleNamesTheUnknownEnumType()
        {
            Assert.Equal("Invalid EnumType provided: No.Such.Type", Message(new EnumConversionRule { EnumType = "No.Such.Type" }, "Monday"));
        }

        [Fact]
        public void DirectoryPathExistsRuleKeepsAGivenMessageAndReportsAnEmptyValue()
        {
            Assert.Equal("No value provided", Message(new DirectoryPathExistsRule(), ""));
            Assert.Equal("Pick a folder", Message(new DirectoryPathExistsRule { InvalidMessage = "Pick a folder" }, "/no/such/folder"));
            Assert.Null(Message(new DirectoryPathExistsRule(), AppContext.BaseDirectory));
        }
    }
}
