/*
 * Holds a validation outcome: valid by default, with an empty map from string keys to message
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Samurai.Wakizashi.Extensions;

namespace Samurai.Wakizashi.Validation
{
    [Serializable]
    public class ValidationResult
    {
        public ValidationResult()
        {
            IsValid = true;
            InvalidProperties = new Dictionary<string, string[]>();
        }

        /// <summary>
        /// Returns the first message from the dictionary or an empty string
        /// if ValidationResult.IsValid == true
        /// </summary>
        public string GetFirstMessage()
        {
            // A valid result gives empty text even if entries remain in the map.
            if (IsValid)
                return string.Empty;

            // Returns on the first entry enumerated; if its array is empty the answer is empty
            // even when later entries hold messages.
            foreach (var msgs in InvalidProperties.Values)
                return msgs.Length > 0 ? msgs[0] : string.Empty;

            return string.Empty;
        }

        public bool IsValid { get; set; }

        public IDictionary<string, string[]> InvalidProperties { get; set; }
    }
}
