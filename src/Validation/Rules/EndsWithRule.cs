/*
 * Checks that a string property ends with the search text, failing null, empty or differently
 * ending values and keeping any message already set.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    [Serializable]
    public class EndsWithRule : TextSearchRule
    {
        public override void Validate()
        {
            EnsureTarget();

            // A missing search text is a setup error, so it throws rather than marking the value
            // invalid.
            if (String.IsNullOrEmpty(SearchText))
            {
                throw new MissingMemberException("EndsWithRule", "SearchText");
            }

            // Reset on every run so an earlier failure does not stick.
            IsValid = true;

            var searchProperty = PropertyUnderValidation.GetValue<string>();

            if (String.IsNullOrEmpty(searchProperty))
            {
                IsValid = false;
                if (String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = string.Format("Does not end with: {0}", SearchText);
                }
                return;
            }

            // Search text ".cs" passes "File.cs" and fails "File.txt"; this overload compares by
            // the current culture.
            if (!searchProperty.EndsWith(SearchText))
            {
                IsValid = false;
                if (String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = string.Format("Value: {0} does not end with: {1}", searchProperty, SearchText);
                }
            }
        }
    }
}
