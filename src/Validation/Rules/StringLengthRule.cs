/*
 * Checks a string property's length against optional bounds stored as text and parsed by
 * MinimumLength and MaximumLength from LengthRule. Validate requires PropertyUnderValidation and
 * stops at the first failing check: null, then empty with a positive minimum, then below the
 * minimum, then above the maximum.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Requires that a string exceeds, or meets a minimum length
    /// </summary>
    [Serializable]
    public class StringLengthRule : LengthRule
    {
        /// <summary>
        /// Validates the string length as defined by this rule.
        /// </summary>
        public override void Validate()
        {
            EnsureTarget();
            
            IsValid = true;

            var value = PropertyUnderValidation.GetValue<string>();

            // Null fails even when no bounds are set.
            if (value == null)
            {
                IsValid = false;
                
                if (String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = "Value cannot be null";
                }
                
                return;
            }

            // An empty string with a minimum of 0, or with no minimum, goes on to the later
            // checks.
            if((value == string.Empty) && (MinimumLength != null) && (MinimumLength.Value > 0))
            {
                IsValid = false;

                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = String.Format("Value does not meet minimum length of: {0}",
                                                   MinimumLength.Value);
                }
                return;
            }

            // With no bounds, any non-null string, the empty one included, passes.
            if((MinimumLength == null) && (MaximumLength == null))
            {
                return;
            }
            
            // Length counts UTF-16 code units. With bounds "3" and "5", "ab" fails the minimum
            // check, "abcdef" fails the maximum check, and "abc" through "abcde" pass.
            if (MinimumLength != null && value.Length < MinimumLength.Value)
            {
                IsValid = false;

                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = String.Format("Value does not meet minimum length of: {0}",
                                                   MinimumLength.Value);
                }
                return;
            }
            
            if(MaximumLength != null && value.Length > MaximumLength.Value)
            {
                IsValid = false;

                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = String.Format("Value exceeds maximum length of: {0}",
                                                   MaximumLength.Value);
                }
            }
        }
    }
}
