using System;

namespace Samurai.Wakizashi.Validation.Validators
{
    /// <summary>
    /// Validates a target with logic supplied as a delegate.
    /// </summary>
    public interface IDomainValidator<T>
    {
        /// <summary>
        /// Sets the logic that validates a target.
        /// </summary>
        void SetValidationLogic(Action<T> validationAction);

        /// <summary>
        /// Validates the target with the logic set.
        /// </summary>
        void Validate(T target);

        /// <summary>
        /// The result of the last validation.
        /// </summary>
        ValidationResult Result { get; }
    }
}
