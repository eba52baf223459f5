/*
 * Fails an enumerable property when any element appears more than once by Equals; a null value
 * passes, and a property type that is not enumerable fails outright.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.Wakizashi.Validation.Rules.Enumerable
{
    [Serializable]
    public class EnumerableDuplicateRule : Rule
    {
        public override void Validate()
        {
            EnsureTarget();
            IsValid = true;

            if (!typeof(IEnumerable).IsAssignableFrom(PropertyUnderValidation.PropertyInformation.PropertyType))
            {
                IsValid = false;
                if (string.IsNullOrEmpty(InvalidMessage))
                    InvalidMessage = "Target does not implement IEnumerable";

                return;
            }

            var value = PropertyUnderValidation.GetValue<IEnumerable>();

            if (value == null)
                return;

            // Elements are copied first so the source is walked only once before the counting.
            var list = new List<object>();
            foreach (var obj in value)
            {
                list.Add(obj);
            }

            foreach (var obj in list)
            {
				// Each element is counted against the whole list: for [1, 2, 1] the value 1 counts
				// 2, so the rule fails; static Equals treats two nulls as equal.
				if (list.Count(i => Equals(i, obj)) > 1)
				{
                    IsValid = false;
                    if (string.IsNullOrEmpty(InvalidMessage))
                        InvalidMessage = "At least one duplicate found";

				}
            }
        }
    }
}
