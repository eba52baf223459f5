/*
 * Checks that a string property contains the search text, failing null, empty or non-matching
 * values and keeping any message already set.
 */
using System;
using System.Linq;

namespace Samurai.Wakizashi.Validation.Rules
{
    [Serializable]
    public class MustIncludeTextRule : TextSearchRule
    {
        public override void Validate()
        {
            EnsureTarget();

            // A missing search text is a setup error, so it throws before IsValid is touched.
            if (String.IsNullOrEmpty(SearchText))
            {
                throw new MissingMemberException("MustIncludeTextRule", "SearchText");
            }

            IsValid = true;

            var searchProperty = PropertyUnderValidation.GetValue<string>();

            if (String.IsNullOrEmpty(searchProperty))
            {
                IsValid = false;
                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = string.Format("Could not match text: {0}", SearchText);
                }
                return;
            }

            // Contains compares ordinally and case-sensitively: "abc" includes "b" but not "B".
            if(!searchProperty.Contains(SearchText))
            {
                IsValid = false;
                if (String.IsNullOrEmpty(InvalidMessage))
                {
                    // The failing value is echoed in the default message.
                    InvalidMessage = string.Format("Could not match text: {0} in string: {1}", SearchText, searchProperty);
                }
            }
        }
    }
}
