/*
 * Runs a caller-supplied action against a target, starting each run with a fresh ValidationResult.
 */
using System;

namespace Samurai.Wakizashi.Validation.Validators
{
    public class DomainValidator<T> : IDomainValidator<T>
    {
        #region Private Members
        
        Action<T> _action;

        #endregion

        #region IDomainValidator<T> Members

        public virtual void SetValidationLogic(Action<T> validationAction)
        {
            _action = validationAction;
        }

        /// <summary>
        /// SetValidationLogic must be called first; with no action stored, the invoke fails on a
        /// null delegate.
        /// </summary>
        public virtual void Validate(T target)
        {
            // Replaced before the action runs, so an earlier call's result is dropped.
            Result = new ValidationResult();
            
            //
            // complete the validation
            //
            _action.Invoke(target);
        }

        public ValidationResult Result { get; private set; }
        
        #endregion
    }
}
