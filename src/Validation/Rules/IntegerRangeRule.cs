/*
 * Checks an int property against optional lower and upper bounds stored as text in MinimumAllowed
 * and MaximumAllowed, parsed with Int32.TryParse on each read of Minimum or Maximum. Validate
 * requires PropertyUnderValidation, sets IsValid to true, and clears it for each bound the value
 * crosses. With bounds "1" and "10", 0 and 11 fail and 1 through 10 pass, ends included.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Provides a range rule that focuses on integers
    /// </summary>
    [Serializable]
    public class IntegerRangeRule : RangeRule
    {
        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        public int? Minimum
        {
            get
            {
                if (String.IsNullOrEmpty(MinimumAllowed))
                {
                    return null;
                }
                
                int result;
                // Text outside the Int32 range, such as "3000000000", fails to parse and throws,
                // as does blank text such as " ", which is not empty and so is not skipped.
                if(!Int32.TryParse(MinimumAllowed, out result))
                {
                    throw new Exception(ErrorFormatter.FormatConversionErrorMessage<int>(MinimumAllowed));
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        public int? Maximum
        {
            get
            {
                if (String.IsNullOrEmpty(MaximumAllowed))
                {
                    return null;
                }
                
                int result;
                if(!Int32.TryParse(MaximumAllowed, out result))
                {
                    throw new Exception(ErrorFormatter.FormatConversionErrorMessage<int>(MaximumAllowed));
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

            // A null int? reads as 0.
            var value = PropertyUnderValidation.GetValue<int>();

            if (Minimum.HasValue && value < Minimum)
            {
                IsValid = false;
                
                // When both bounds are crossed, which needs a minimum above the maximum, the first
                // message set is the one kept.
                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = "Integer is less than minimum required";
                }
            }
            
            if (Maximum.HasValue && value > Maximum)
            {
                IsValid = false;
                
                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = "Integer is more than maximum required";
                }
            }
        }
    }
}
