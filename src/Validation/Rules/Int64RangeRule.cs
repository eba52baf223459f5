/*
 * Checks that a long property lies within optional bounds held as text in MinimumAllowed and
 * MaximumAllowed, which the Minimum and Maximum getters parse again on every read. Validate
 * requires PropertyUnderValidation, starts from valid and applies each bound that is set. For
 * bounds "10" and "", a value of 5 fails with the minimum message and 50 passes.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Provides a range rule that focuses on integers
    /// </summary>
    [Serializable]
    public class Int64RangeRule : RangeRule
    {
        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        public long? Minimum
        {
            get
            {
                if (String.IsNullOrEmpty(MinimumAllowed))
                {
                    return null;
                }
                
                long result;
                if(!long.TryParse(MinimumAllowed, out result))
                {
                    // For MinimumAllowed "abc" the message reads "Value could not be converted to
                    // valid System.Int64: abc".
                    throw new Exception(ErrorFormatter.FormatConversionErrorMessage<long>(MinimumAllowed));
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        public long? Maximum
        {
            get
            {
                if (String.IsNullOrEmpty(MaximumAllowed))
                {
                    return null;
                }

                long result;
                if (!long.TryParse(MaximumAllowed, out result))
                {
                    throw new Exception(ErrorFormatter.FormatConversionErrorMessage<long>(MaximumAllowed));
                }

                return result;
            }
        }

        /// <summary>
        /// Validates the integer range as defined by the rule
        /// </summary>
        public override void Validate()
        {
            EnsureTarget();
            IsValid = true;

            // The boxed value is cast straight to long, so the property must be a long or long?; a
            // boxed int would make the unboxing throw InvalidCastException. A null long? reads as
            // 0.
            var value = PropertyUnderValidation.GetValue<long>();

            if (Minimum.HasValue && value < Minimum)
            {
                IsValid = false;
                
                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = "Value is less than minimum required";
                }
            }
            
            if (Maximum.HasValue && value > Maximum)
            {
                IsValid = false;
                
                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = "Value is more than maximum required";
                }
            }
        }
    }
}
