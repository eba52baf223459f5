/*
 * Extension methods that put a collection rule on a binding for IEnumerable values, each returning
 * the same binding so calls can chain.
 */
using System.Collections;
using Samurai.Wakizashi.Validation.Rules;
using Samurai.Wakizashi.Validation.Rules.Enumerable;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Validation extensions for objects that are of type: <see cref="System.Collections.IEnumerable"/>
    /// </summary>
    public static class EnumerableValidationExtensions
    {
        public static IRuleBinding<T, IEnumerable> DoesNotContainDuplicates<T>(this IRuleOptions<T, IEnumerable> options)
            where T : class
        {
            // A null collection passes this rule.
            options.Binding.Rule = new EnumerableDuplicateRule();
            return options.Binding;
        }

        public static IRuleBinding<T, IEnumerable> IsNotEmpty<T>(this IRuleOptions<T, IEnumerable> options)
            where T : class
        {
            // Unlike the duplicate check, a null collection fails here, and only one element is
            // read.
            options.Binding.Rule = new EnumerableNotEmptyRule();
            return options.Binding;
        }
    }
}
