/*
 * Checks that a DateTime property falls inside an optional range whose bounds are stored as text
 * in MinimumAllowed and MaximumAllowed and parsed again on each read by the Minimum and Maximum
 * getters. Validate needs PropertyUnderValidation set, resets IsValid to true, then tests the
 * lower bound and the upper bound in turn. An empty bound is skipped, and a bound that cannot be
 * parsed throws from within Validate.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Provides a range rule that focuses on DateTime properties
    /// </summary>
    [Serializable]
    public class DateTimeRangeRule : RangeRule
    {
        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        public DateTime? Minimum
        {
            get
            {
                if (String.IsNullOrEmpty(MinimumAllowed))
                {
                    return null;
                }

                var result = DateTime.MinValue;
                // DateTime.TryParse uses the current culture, so the same bound text can parse to
                // a different date, or fail, under another culture.
                if (!DateTime.TryParse(MinimumAllowed, out result))
                {
                    throw new Exception(ErrorFormatter.FormatConversionErrorMessage<DateTime>(MinimumAllowed));
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        public DateTime? Maximum
        {
            get
            {
                if (String.IsNullOrEmpty(MaximumAllowed))
                {
                    return null;
                }

                var result = DateTime.MinValue;
                if (!DateTime.TryParse(MaximumAllowed, out result))
                {
                    throw new Exception(ErrorFormatter.FormatConversionErrorMessage<DateTime>(MaximumAllowed));
                }

                return result;
            }
        }

        /// <summary>
        /// Validates the DateTime range as defined by the rule
        /// </summary>
        public override void Validate()
        {
            EnsureTarget();
            IsValid = true;

            // A null property value comes back as the default, DateTime.MinValue, so it fails any
            // set minimum.
            var value = PropertyUnderValidation.GetValue<DateTime>();

            if (Minimum.HasValue && value < Minimum)
            {
                IsValid = false;
                
                // Only an empty message is replaced, so a caller's message, or one left by an
                // earlier failing run, is kept.
                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = "DateTime is before minimum required";
                }
            }
            
            if (Maximum.HasValue && value > Maximum)
            {
                IsValid = false;
                
                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = "DateTime is after maximum required";
                }
            }
        }
    }
}
