using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// A text search rule that ensures a given value does not contain specific text
    /// </summary>
    [Serializable]
    public class CannotIncludeTextRule : TextSearchRule
    {
        /// <summary>
        /// Validates that the text under test does not contain the search text.
        /// </summary>
        public override void Validate()
        {
            EnsureTarget();

            // An empty search text would match every string, so it is treated as a missing setting
            // rather than as a rule.
            if(String.IsNullOrEmpty(SearchText))
            {
                throw new MissingMemberException(GetType().Name, "SearchText");
            }

            IsValid = true;
            var text = PropertyUnderValidation.GetValue<string>();

            // The match is ordinal and case sensitive: with SearchText "abc", "xABCx" passes and
            // "xabcx" fails. A null value holds no text, so it passes.
            if(text == null || !text.Contains(SearchText))
            {
                return;
            }

            IsValid = false;
            if(String.IsNullOrEmpty(InvalidMessage))
            {
                InvalidMessage = String.Format("String cannot contain text: {0}", SearchText);
            }
        }
    }
}
