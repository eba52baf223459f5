/*
 * Adds a range check for long properties.
 */
using Samurai.Wakizashi.Validation.Rules;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Validation extensions for objects of type: <see cref="System.Int64"/>
    /// </summary>
    public static class Int64ValidationExtensions
    {
        public static IRuleBinding<T, long> IsBetween<T>(this IRuleOptions<T, long> options, long min, long max)
            where T : class
        {
            // Both limits are passed to the rule as text from the parameterless ToString, so the
            // rule must parse them back.
            options.Binding.Rule = new Int64RangeRule() { MinimumAllowed = min.ToString(), MaximumAllowed = max.ToString()};
            return options.Binding;
        }
    }
}
