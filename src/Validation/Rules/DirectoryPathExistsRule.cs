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

			// No early return, so an empty value also reaches the directory check; the first
			// message set is kept.
			if (string.IsNullOrEmpty(convertedValue))
			{
				IsValid = false;
				if (string.IsNullOrEmpty(InvalidMessage))
				{
					InvalidMessage = "No value provided";
				}
			}

			if (!Directory.Exists(convertedValue))
			{
				IsValid = false;
				if (string.IsNullOrEmpty(InvalidMessage))
				{
					InvalidMessage = "Directory not found";
				}
			}
		}
		#endregion
	}
}
