using System;
using System.Globalization;
using Samurai.Wakizashi.Validation.Rules;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Validation extensions for objects of type: <see cref="DateTime"/>
    /// </summary>
    public static class DateTimeValidationExtensions
    {
        /// <summary>
        /// Bounds are stored in an ISO 8601 form with the full fraction of a second, which
        /// DateTime.TryParse reads back the same in any culture.
        /// </summary>
        private const string BoundFormat = "yyyy-MM-dd'T'HH:mm:ss.fffffff";

        /// <summary>
        /// Stores both bounds as strings that the rule parses back.
        /// </summary>
        public static IRuleBinding<T, DateTime> FallsBetween<T>(this IRuleOptions<T, DateTime> options, DateTime startDate, DateTime endDate)
            where T : class
        {
            options.Binding.Rule = new DateTimeRangeRule(){MinimumAllowed = ToBound(startDate), MaximumAllowed = ToBound(endDate)};
            return options.Binding;
        }

        /// <summary>
        /// The date passed in is excluded: the maximum is one millisecond before it, e.g.
        /// 12:00:00.000 allows up to 11:59:59.999.
        /// </summary>
        public static IRuleBinding<T, DateTime> IsEarlierThan<T>(this IRuleOptions<T, DateTime> options, DateTime dateToCompare)
            where T : class
        {        
            options.Binding.Rule = new DateTimeRangeRule(){MaximumAllowed = ToBound(dateToCompare.Subtract(new TimeSpan(0,0,0,0,1)))};
            return options.Binding;
        }

        /// <summary>
        /// The date passed in is excluded: the minimum is one millisecond after it.
        /// </summary>
        public static IRuleBinding<T, DateTime> IsLaterThan<T>(this IRuleOptions<T, DateTime> options, DateTime dateToCompare)
            where T : class
        {
            options.Binding.Rule = new DateTimeRangeRule() { MinimumAllowed = ToBound(dateToCompare.AddMilliseconds(1)) };
            return options.Binding;
        }

        private static string ToBound(DateTime date)
        {
            return date.ToString(BoundFormat, CultureInfo.InvariantCulture);
        }
    }
}
