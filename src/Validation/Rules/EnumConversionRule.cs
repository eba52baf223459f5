/*
 * Passes when the string value names a member of the enumeration whose type name is in EnumType,
 * ignoring case. An empty value or a type that cannot be found fails and returns early.
 */
using System;

namespace Samurai.Wakizashi.Validation.Rules
{
	[Serializable]
	public class EnumConversionRule : Rule
	{
		#region properties
		public string EnumType { get; set; }
		#endregion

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
				return;
			}

			// The type name is also matched without regard to case, and because throwOnError is
			// false an unknown name yields null instead of an exception.
			var targetType = Type.GetType(EnumType, false, true);
			if (targetType == null)
			{
				IsValid = false;
				if (string.IsNullOrEmpty(InvalidMessage))
				{
					InvalidMessage = string.Format("Invalid EnumType provided: {0}", EnumType);
				}
				return;
			}

			try
			{
				Enum.Parse(targetType, convertedValue, true);
			}
			catch (ArgumentException)
			{
				IsValid = false;
				if (string.IsNullOrEmpty(InvalidMessage))
				{
					InvalidMessage = string.Format("Could not convert to member of enumeration: {0}", convertedValue);
				}
			}
		}
		#endregion
	}
}
