/*
 * Fails an enumerable property that is null or yields no element, after first failing any property
 * whose type is not enumerable; each failure keeps a message already set.
 */
using System;
using System.Collections;
using System.Linq;

namespace Samurai.Wakizashi.Validation.Rules.Enumerable
{
	/// <summary>
	/// Verifies that an Enumerable object is not empty
	/// </summary>
    [Serializable]
	public class EnumerableNotEmptyRule : Rule
	{
        public override void Validate()
        {
            EnsureTarget();
            IsValid = true;

            // A property declared as IEnumerable itself passes, as does one whose type implements it.
            if (!typeof(IEnumerable).IsAssignableFrom(PropertyUnderValidation.PropertyInformation.PropertyType))
            {
                IsValid = false;
                if (string.IsNullOrEmpty(InvalidMessage))
                    InvalidMessage = "Target does not implement IEnumerable";

                return;
            }

            var value = PropertyUnderValidation.GetValue<IEnumerable>();

            // Unlike the duplicate rule, a null value fails here instead of passing.
            if (value == null)
            {
                IsValid = false;
                if (string.IsNullOrEmpty(InvalidMessage))
                    InvalidMessage = "Enumerable is null";

                return;
            }

            int count = 0;
            // The loop stops after the first element, so count ends as 0 or 1 and long or endless
            // sequences are not walked.
            foreach (var o in value)
            {
                count++;
                break;
            }

            // Zero means the enumerator yielded nothing at all.
            if (count == 0)
            {
                IsValid = false;
                if (string.IsNullOrEmpty(InvalidMessage))
                    InvalidMessage = "Enumerable is emtpy";

            }
        }
	}
}
