using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// A rule that validates one property of an object.
    /// </summary>
    public interface IRule : ICloneable
    {
        /// <summary>
        /// Indicates the Valid state of the rule after the last validation.
        /// </summary>
        bool IsValid { get; set; }

        /// <summary>
        /// The message given when the rule fails.
        /// </summary>
        string InvalidMessage { get; set; }

        /// <summary>
        /// The property, and its owner, that the rule validates.
        /// </summary>
        ValidatedProperty PropertyUnderValidation { get; set; }

        /// <summary>
        /// Validates the property and sets IsValid.
        /// </summary>
        void Validate();
    }
}
