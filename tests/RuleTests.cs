/*
 * Drives every validation rule through one helper that puts a value in a typed property of a
 * throwaway Holder, binds the rule to that property, validates it and returns null or the rule's
 * message. Table-driven theories pair a rule and a value with the expected message, so a new case
 * is one more yield line. Separate tests cover rules left without their search member, a rule
 * validated before it is bound, and range bounds that cannot be parsed; the tests expect all three
 * to throw rather than report the value as invalid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.Wakizashi.Validation;
using Samurai.Wakizashi.Validation.Rules;
using Samurai.Wakizashi.Validation.Rules.Enumerable;
using Xunit;

namespace Samurai.Wakizashi.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Each kind of value has its own property, so a rule sees the real type: string for text
        /// rules, int and long for the integer ranges, DateTime for dates, IEnumerable for the
        /// enumerable rules, and object for anything else.
        /// </summary>
        public class Holder
        {
            public string Text { get; set; }
            public int Number { get; set; }
            public long Big { get; set; }
            public DateTime When { get; set; }
            public IEnumerable Items { get; set; }
            public object Thing { get; set; }
        }

        /// <summary>
        /// Binds the rule to a holder's property set to the value, validates it and gives its message, or null when valid.
        /// </summary>
        private static string Message(IRule rule, string property, object value)
        {
            var holder = new Holder();
            var info = typeof(Holder).GetProperty(property);
            info.SetValue(holder, value);
            // Binding happens before Validate. Without it, Validate throws, as
            // RuleValidatedBeforeItIsBoundThrowsMissingMember shows.
            rule.PropertyUnderValidation = new ValidatedProperty(info, holder);
            rule.Validate();
            // IsValid and InvalidMessage are read only after Validate has run, so the message
            // returned belongs to this value.
            return rule.IsValid ? null : rule.InvalidMessage;
        }

        public static IEnumerable<object[]> TextCases()
        {
            yield return new object[] { new StartsWithRule { SearchText = "ab" }, "abc", null };
            yield return new object[] { new StartsWithRule { SearchText = "ab" }, "xab", "Value: xab does not start with: ab" };
            // An empty value fails with a shorter message that leaves out the value, unlike the
            // non-empty failure above. The EndsWith case with null below follows the same pattern.
            yield return new object[] { new StartsWithRule { SearchText = "ab" }, "", "Does not start with: ab" };
            yield return new object[] { new EndsWithRule { SearchText = "yz" }, "xyz", null };
            yield return new object[] { new EndsWithRule { SearchText = "yz" }, "yzx", "Value: yzx does not end with: yz" };
            yield return new object[] { new EndsWithRule { SearchText = "yz" }, null, "Does not end with: yz" };
            yield return new object[] { new MustIncludeTextRule { SearchText = "b" }, "abc", null };
            // "B" is not found in "abc", so the search is case-sensitive.
            yield return new object[] { new MustIncludeTextRule { SearchText = "B" }, "abc", "Could not match text: B in string: abc" };
            yield return new object[] { new MustIncludeTextRule { SearchText = "b" }, "", "Could not match text: b" };
            // "xABCx" passes against "abc", so this rule also compares case-sensitively. A null
            // value passes too, because there is no text to contain the search.
            yield return new object[] { new CannotIncludeTextRule { SearchText = "abc" }, "xABCx", null };
            yield return new object[] { new CannotIncludeTextRule { SearchText = "abc" }, "xabcx", "String cannot contain text: abc" };
            yield return new object[] { new CannotIncludeTextRule { SearchText = "abc" }, null, null };
            yield return new object[] { new RegexMatchRule { RegularExpression = "^[0-9]+$" }, "42", null };
            yield return new object[] { new RegexMatchRule { RegularExpression = "^[0-9]+$" }, "4x", "Could not match expression" };
            // The pattern would match an empty string, yet the expected result is failure, so an
            // empty value fails this rule whatever the pattern is.
            yield return new object[] { new RegexMatchRule { RegularExpression = "^$|x" }, "", "Could not match expression" };
            yield return new object[] { new RequiredRule(), "", "Value is required" };
            yield return new object[] { new RequiredRule { InvalidMessage = "Name please" }, null, "Name please" };
            // A single space passes StringRequiredRule, so only an empty string counts as missing,
            // not whitespace.
            yield return new object[] { new StringRequiredRule(), " ", null };
            yield return new object[] { new StringRequiredRule(), "", "Value is missing" };
            yield return new object[] { new IntegerConversionRule(), "12", null };
            yield return new object[] { new IntegerConversionRule(), "", "No value provided" };
            // 2147483648 is one more than Int32.MaxValue, so it reads as a number but cannot fit
            // in an int and must fail conversion.
            yield return new object[] { new IntegerConversionRule(), "2147483648", "Could not convert to integer" };
            yield return new object[] { new DateTimeConversionRule(), "2026-12-14", null };
            yield return new object[] { new DateTimeConversionRule(), null, "No value provided" };
            yield return new object[] { new DateTimeConversionRule(), "soon", "Could not convert to DateTime" };
            // Lower-case "monday" passes, so member names are matched ignoring case. EnumType is a
            // type name as text, and a name that does not resolve gets its own message.
            yield return new object[] { new EnumConversionRule { EnumType = "System.DayOfWeek" }, "monday", null };
            yield return new object[] { new EnumConversionRule { EnumType = "System.DayOfWeek" }, "Funday", "Could not convert to member of enumeration: Funday" };
            yield return new object[] { new EnumConversionRule { EnumType = "System.DayOfWeek" }, "", "No value provided" };
            yield return new object[] { new EnumConversionRule { EnumType = "No.Such.Type" }, "Monday", "Invalid EnumType provided: No.Such.Type" };
            // With no bounds set, an empty string passes but null fails, so null is checked before
            // any length test.
            yield return new object[] { new StringLengthRule(), "", null };
            yield return new object[] { new StringLengthRule(), null, "Value cannot be null" };
            // Once a minimum is set, an empty string is measured as length 0 and falls below 3.
            // Both limits are inclusive: "abcde" (5) passes a maximum of 5, while "abcdef" (6)
            // fails.
            yield return new object[] { new StringLengthRule { MinimumAllowed = "3", MaximumAllowed = "5" }, "", "Value does not meet minimum length of: 3" };
            yield return new object[] { new StringLengthRule { MinimumAllowed = "3", MaximumAllowed = "5" }, "ab", "Value does not meet minimum length of: 3" };
            yield return new object[] { new StringLengthRule { MinimumAllowed = "3", MaximumAllowed = "5" }, "abcdef", "Value exceeds maximum length of: 5" };
            yield return new object[] { new StringLengthRule { MinimumAllowed = "3", MaximumAllowed = "5" }, "abcde", null };
        }

        [Theory]
        [MemberData(nameof(TextCases))]
        public void TextRulesPassOrGiveTheirMessage(IRule rule, string value, string expected)
        {
            Assert.Equal(expected, Message(rule, "Text", value));
        }

        public static IEnumerable<object[]> ValueCases()
        {
            // noon equals the bound text used below, so AddTicks(-1) and AddTicks(1) test one tick
            // on either side of the bound, and the value equal to the bound passes.
            var noon = new DateTime(2026, 1, 1, 12, 0, 0);
            // Integer bounds are inclusive: 10 passes a maximum of 10, while 0 and 11 fail with
            // their messages.
            yield return new object[] { new IntegerRangeRule { MinimumAllowed = "1", MaximumAllowed = "10" }, "Number", 10, null };
            yield return new object[] { new IntegerRangeRule { MinimumAllowed = "1", MaximumAllowed = "10" }, "Number", 0, "Integer is less than minimum required" };
            yield return new object[] { new IntegerRangeRule { MinimumAllowed = "1", MaximumAllowed = "10" }, "Number", 11, "Integer is more than maximum required" };
            yield return new object[] { new Int64RangeRule { MinimumAllowed = "1", MaximumAllowed = "10" }, "Big", 1L, null };
            yield return new object[] { new Int64RangeRule { MinimumAllowed = "1", MaximumAllowed = "10" }, "Big", 0L, "Value is less than minimum required" };
            // Only MaximumAllowed is set, so a minimum that is left unset puts no limit on the
            // value.
            yield return new object[] { new Int64RangeRule { MaximumAllowed = "10" }, "Big", 11L, "Value is more than maximum required" };
            yield return new object[] { new DateTimeRangeRule { MinimumAllowed = "2026-01-01T12:00:00" }, "When", noon, null };
            yield return new object[] { new DateTimeRangeRule { MinimumAllowed = "2026-01-01T12:00:00" }, "When", noon.AddTicks(-1), "DateTime is before minimum required" };
            yield return new object[] { new DateTimeRangeRule { MaximumAllowed = "2026-01-01T12:00:00" }, "When", noon.AddTicks(1), "DateTime is after maximum required" };
            yield return new object[] { new RequiredRule(), "Thing", null, "Value is required" };
            // An int property holding 0 passes RequiredRule, so a value type's default is not
            // treated as missing. A null object fails.
            yield return new object[] { new RequiredRule(), "Number", 0, null };
            yield return new object[] { new EnumerableNotEmptyRule(), "Items", new[] { 1 }, null };
            yield return new object[] { new EnumerableNotEmptyRule(), "Items", null, "Enumerable is null" };
            yield return new object[] { new EnumerableNotEmptyRule(), "Items", new int[0], "Enumerable is emtpy" };
            yield return new object[] { new EnumerableNotEmptyRule(), "Number", 1, "Target does not implement IEnumerable" };
            // A null enumerable passes the duplicate rule but fails the not-empty rule. Both rules
            // reject a target that is not enumerable with the same message.
            yield return new object[] { new EnumerableDuplicateRule(), "Items", null, null };
            yield return new object[] { new EnumerableDuplicateRule(), "Items", new[] { "a", "b" }, null };
            yield return new object[] { new EnumerableDuplicateRule(), "Items", new[] { "a", "b", "a" }, "At least one duplicate found" };
            yield return new object[] { new EnumerableDuplicateRule(), "Thing", 1, "Target does not implement IEnumerable" };
        }

        [Theory]
        [MemberData(nameof(ValueCases))]
        public void ValueRulesPassOrGiveTheirMessage(IRule rule, string property, object value, string expected)
        {
            Assert.Equal(expected, Message(rule, property, value));
        }

        /// <summary>
        /// Each rule is built without its search member. The test expects that member's name in the
        /// exception message.
        /// </summary>
        public static IEnumerable<object[]> MisconfiguredRules()
        {
            yield return new object[] { new StartsWithRule(), "SearchText" };
            yield return new object[] { new EndsWithRule(), "SearchText" };
            yield return new object[] { new MustIncludeTextRule(), "SearchText" };
            yield return new object[] { new CannotIncludeTextRule(), "SearchText" };
            yield return new object[] { new RegexMatchRule(), "RegularExpression" };
        }

        [Theory]
        [MemberData(nameof(MisconfiguredRules))]
        public void RuleWithoutItsSearchThrowsMissingMember(IRule rule, string member)
        {
            // Message binds the rule before calling Validate, so this exception comes from the
            // missing search member, not from binding.
            var e = Assert.Throws<MissingMemberException>(() => Message(rule, "Text", "abc"));
            Assert.Contains(member, e.Message);
        }

        [Fact]
        public void RuleValidatedBeforeItIsBoundThrowsMissingMember()
        {
            var e = Assert.Throws<MissingMemberException>(() => new RequiredRule().Validate());
            Assert.Contains("PropertyUnderValidation", e.Message);
        }

        public static IEnumerable<object[]> BadBounds()
        {
            yield return new object[] { new IntegerRangeRule { MinimumAllowed = "x" }, "Number", 1, "System.Int32: x" };
            yield return new object[] { new IntegerRangeRule { MaximumAllowed = "x" }, "Number", 1, "System.Int32: x" };
            yield return new object[] { new Int64RangeRule { MinimumAllowed = "x" }, "Big", 1L, "System.Int64: x" };
            yield return new object[] { new Int64RangeRule { MaximumAllowed = "x" }, "Big", 1L, "System.Int64: x" };
            yield return new object[] { new DateTimeRangeRule { MinimumAllowed = "x" }, "When", DateTime.Now, "System.DateTime: x" };
            yield return new object[] { new DateTimeRangeRule { MaximumAllowed = "x" }, "When", DateTime.Now, "System.DateTime: x" };
            // StringLengthRule parses its bounds as Int32, which is why the expected tail names
            // System.Int32.
            yield return new object[] { new StringLengthRule { MinimumAllowed = "x" }, "Text", "abc", "System.Int32: x" };
            yield return new object[] { new StringLengthRule { MaximumAllowed = "x" }, "Text", "abc", "System.Int32: x" };
        }

        [Theory]
        [MemberData(nameof(BadBounds))]
        public void BoundThatIsNotANumberOrDateThrowsTheConversionMessage(IRule rule, string property, object value, string tail)
        {
            // xUnit's Assert.Throws matches the exact type, so the rules must throw a plain
            // Exception, not a subclass such as FormatException. The tail is the full type name
            // followed by the bound text that failed to parse.
            var e = Assert.Throws<Exception>(() => Message(rule, property, value));
            Assert.Equal("Value could not be converted to valid " + tail, e.Message);
        }

        [Fact]
        public void DirectoryPathExistsRuleKeepsAGivenMessageAndReportsAnEmptyValue()
        {
            // An empty value gives "No value provided" even though a custom message exists. A
            // missing folder gives the custom InvalidMessage when one is set and "Directory not
            // found" otherwise. The test base directory exists, so it passes.
            Assert.Equal("No value provided", Message(new DirectoryPathExistsRule(), "Text", ""));
            Assert.Equal("Pick a folder", Message(new DirectoryPathExistsRule { InvalidMessage = "Pick a folder" }, "Text", "/no/such/folder"));
            Assert.Equal("Directory not found", Message(new DirectoryPathExistsRule(), "Text", "/no/such/folder"));
            Assert.Null(Message(new DirectoryPathExistsRule(), "Text", AppContext.BaseDirectory));
        }
    }
}
