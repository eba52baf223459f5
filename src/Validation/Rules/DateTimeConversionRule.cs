using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Provides validation of a DateTime value, which is encapsulated as a string
    /// </summary>
    [Serializable]
    public class DateTimeConversionRule : Rule
    {
        /// <summary>
        /// Validates the string can convert to DateTime successfully
        /// </summary>
        public override void Validate()
        {
            EnsureTarget();

            IsValid = true;
            var text = PropertyUnderValidation.GetValue<string>();

            // There is no return here, so the parse below also runs. Because the message is only
            // set when empty, "No value provided" is the one kept.
            if (string.IsNullOrEmpty(text))
            {
                IsValid = false;

                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = String.Format("No value provided");
                }
            }

            var result = DateTime.MinValue;
            // Parsing follows the current culture, so the same text can pass on one machine and
            // fail on another.
            if(!DateTime.TryParse(text, out result))
            {
                IsValid = false;

                if(String.IsNullOrEmpty(InvalidMessage))
                {
                    InvalidMessage = String.Format("Could not convert to DateTime");
                }
            }
        }
    }
}
