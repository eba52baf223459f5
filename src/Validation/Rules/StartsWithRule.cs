/*
 * Checks that a string property begins with the search text, failing null, empty or non-matching
 * values and keeping any message already set.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    [Serializable]
    public class StartsWithRule : TextSearchRule
    {
        public override void Validate()
        {
            EnsureTarget();

            // A missing search text is a setup error, so it throws rather than marking the value
            // invalid.
            if (String.IsNullOrEmpty(SearchText))
            {
                throw new MissingMemberException("StartsWithRule", "SearchText");
            }

            // Reset on every run so an earlier failure does not stick.
            IsValid = true;

            var searchProperty = PropertyUnderValidation.GetValue<string>();

            if (String.IsNullOrEmpty(searchProperty))
            {
                IsValid = false;
                if (String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = string.Format("Does not start with: {0}", SearchText);
                }
                return;
            }

            // Search text "pre" passes "prefix" and fails "suffix"; this overload compares by the
            // current culture.
            if (!searchProperty.StartsWith(SearchText))
            {
                IsValid = false;
                if (String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = string.Format("Value: {0} does not start with: {1}", searchProperty, SearchText);
                }
            }
        }
    }
}
