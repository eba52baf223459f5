/*
 * Fails when the string value is null or empty.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
	[Serializable]
	public class StringRequiredRule : RequiredRule
	{
		#region overriden methods
		public override void Validate()
		{
			EnsureTarget();
			IsValid = true;

			var convertedValue = PropertyUnderValidation.GetValue<string>();
			// IsNullOrEmpty does not trim, so a value of only spaces passes.
			if (!string.IsNullOrEmpty(convertedValue))
			{
				return;
			}
			else
			{
				IsValid = false;
				if (string.IsNullOrEmpty(InvalidMessage))
				{
					InvalidMessage = "Value is missing";
				}
			}
		}
		#endregion
	}
}
