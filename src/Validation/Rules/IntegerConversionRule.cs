/*
 * Passes only when the string value parses as a 32-bit int.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
	[Serializable]
	public class IntegerConversionRule : Rule
	{
		#region overriden methods
		public override void Validate()
		{
			EnsureTarget();
			IsValid = true;

			var convertedValue = PropertyUnderValidation.GetValue<string>();
			if (string.IsNullOrEmpty(convertedValue))
			{
				IsValid = false;
				if (string.IsNullOrEmpty(InvalidMessage))
				{
					InvalidMessage = string.Format("No value provided");
				}
			}

			int result;
			// An empty value also fails here, and its first message is kept. For example, "-5"
			// passes, while "12a" and "3000000000" fail.
			if (!int.TryParse(convertedValue, out result))
			{
				IsValid = false;
				if (string.IsNullOrEmpty(InvalidMessage))
				{
					InvalidMessage = string.Format("Could not convert to integer");
				}
			}
		}
		#endregion
	}
}
