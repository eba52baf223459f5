using System;
using System.IO;

namespace Samurai.Wakizashi.Validation.Rules
{
	[Serializable]
	public class DirectoryPathExistsRule : Rule
	{
		#region overriden methods

		public override void Validate()
		{
			EnsureTarget();
			IsValid = true;

			var convertedValue = PropertyUnderValidation.GetValue<string>();

			// No early return, so an empty value also reaches the directory check and ends with
			// "Directory not found".
			if (string.IsNullOrEmpty(convertedValue))
			{
				IsValid = false;
				// Unlike the other rules, this one overwrites any custom InvalidMessage.
				InvalidMessage = "No value provided";
			}

			if (!Directory.Exists(convertedValue))
			{
				IsValid = false;
				InvalidMessage = "Directory not found";
			}
		}
		#endregion
	}
}
