using System;
using Samurai.Wakizashi.Validation.Rules;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Validation extensions for objects of type: <see cref="DateTime"/>
    /// </summary>
    public static class DateTimeValidationExtensions
    {
        /// <summary>
        /// Stores both bounds as strings made with the current culture's ToString, so the rule must
        /// parse them back the same way.
        /// </summary>
        public static IRuleBinding<T, DateTime> FallsBetween<T>(this IRuleOptions<T, DateTime> options, DateTime startDate, DateTime endDate)
            where T : class
        {
            options.Binding.Rule = new DateTimeRangeRule(){MinimumAllowed = startDate.ToString(), MaximumAllowed = endDate.ToString()};
            return options.Binding;
        }

        /// <summary>
        /// The date passed in is excluded: the maximum is one millisecond before it, e.g.
        /// 12:00:00.000 allows up to 11:59:59.999.
        /// </summary>
        public static IRuleBinding<T, DateTime> IsEarlierThan<T>(this IRuleOptions<T, DateTime> options, DateTime dateToCompare)
            where T : class
        {        
            options.Binding.Rule = new DateTimeRangeRule(){MaximumAllowed = dateToCompare.Subtract(new TimeSpan(0,0,0,0,1)).ToString()};
            return options.Binding;
        }

        /// <summary>
        /// The date passed in is excluded: the minimum is one millisecond after it.
        /// </summary>
        public static IRuleBinding<T, DateTime> IsLaterThan<T>(this IRuleOptions<T, DateTime> options, DateTime dateToCompare)
            where T : class
        {
            options.Binding.Rule = new DateTimeRangeRule() { MinimumAllowed = dateToCompare.AddMilliseconds(1).ToString() };
            return options.Binding;
        }
    }
}
