/*
 * Fails when the string value is empty or does not match RegularExpression.
 */
using System;
using System.Text.RegularExpressions;

namespace Samurai.Wakizashi.Validation.Rules
{
	[Serializable]
	public class RegexMatchRule : Rule
	{
		#region properties
		/// <summary>
		/// Gets or sets the regular expression to test against.
		/// </summary>
		public string RegularExpression { get; set; }
		#endregion

		#region overriden methods
		public override void Validate()
		{
			EnsureTarget();

			// This is checked before IsValid is reset, so a missing pattern throws and leaves the
			// previous result in place.
			if (string.IsNullOrEmpty(RegularExpression))
			{
				throw new MissingMemberException("RegexMatchRule", "RegularExpression");
			}

			IsValid = true;

			var convertedValue = PropertyUnderValidation.GetValue<string>();

			// IsMatch finds the pattern anywhere in the value unless the pattern is anchored; for
			// example, \d accepts "a1b".
			if (string.IsNullOrEmpty(convertedValue) || !Regex.IsMatch(convertedValue, RegularExpression))
			{
				IsValid = false;
				if (string.IsNullOrEmpty(InvalidMessage))
				{
					InvalidMessage = "Could not match expression";
				}
			}
		}
		#endregion
	}
}
