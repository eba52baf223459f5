/*
 * Marks a property invalid when it holds null and, for a string property, when it holds the empty
 * string; any other value passes. Validate requires PropertyUnderValidation and starts from valid.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Ensures that an underlying property is in a set state
    /// </summary>
    [Serializable]
    public class RequiredRule : Rule
    {
        /// <summary>
        /// Default error message
        /// </summary>
        private const string DefaultInvalidMessage = "Value is required";

        /// <summary>
        /// Validates property using rules defined
        /// </summary>
        public override void Validate()
        {
            EnsureTarget();

            IsValid = true;

            // A value-type property such as int is boxed and never null, so it always passes; a
            // null int? fails.
            object value = PropertyUnderValidation.GetValue<object>();

            if (value == null)
            {
                IsValid = false;
                
                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = DefaultInvalidMessage;
                }

                return;
            }

            if(PropertyUnderValidation.PropertyInformation.PropertyType == typeof(string))
            {
                // The property getter is read a second time here.
                var stringValue = PropertyUnderValidation.GetValue<string>();

                // Whitespace such as " " is not empty, so it passes.
                if(string.IsNullOrEmpty(stringValue))
                {
                    IsValid = false;

                    if (String.IsNullOrEmpty(InvalidMessage))
                    {
                        InvalidMessage = DefaultInvalidMessage;
                    }
                }
            }
        }
    }
}
