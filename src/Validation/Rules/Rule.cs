using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Serves as the base class for property level rules, using the 
    /// System.Attribute class
    /// </summary>
    [Serializable, AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public abstract class Rule : Attribute, IRule, ICloneable
    {
        /// <summary>
        /// Indicates the Valid state of the rule
        /// </summary>
        /// <value>true if valid, false otherwise</value>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets the invalid message.
        /// </summary>
        /// <value>The invalid message.</value>
        public string InvalidMessage { get; set; }

        /// <summary>
        /// Gets or sets the property under validation.
        /// </summary>
        /// <value>The property under validation.</value>
        public ValidatedProperty PropertyUnderValidation { get; set; }

        /// <summary>
        /// PropertyUnderValidation != null
        /// </summary>
        public void EnsureTarget()
        {
            // Every Validate override calls this first, so a rule used before a property is bound
            // fails with a MissingMemberException naming the rule type.
            if (PropertyUnderValidation == null)
            {
                throw new MissingMemberException(GetType().Name,
                    "PropertyUnderValidation");
            }
        }

        /// <summary>
        /// Makes a clone of this object to create a new set of flyweight rule instances
        /// </summary>
        /// <returns>A new object wrapped with System.Object</returns>
        public object Clone()
        {
            // MemberwiseClone is shallow: the strings and the flags are shared values, but the
            // reference to PropertyUnderValidation would be shared too.
            var objectClone = (Rule)MemberwiseClone();

            if (PropertyUnderValidation != null)
            {
                // A new ValidatedProperty is made so that the clone can be rebound to another
                // owner without moving the original rule. The PropertyInfo and the owner
                // themselves remain shared.
                objectClone.PropertyUnderValidation = new ValidatedProperty(
                    PropertyUnderValidation.PropertyInformation,
                    PropertyUnderValidation.Owner);
            }

            return objectClone;
        }

        /// <summary>
        /// Base implementation of the IRule interface Validate
        /// </summary>
        public abstract void Validate();
    }
}
