using System;
using System.Reflection;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Represents a property that has rules that need to be ran over it to validate
    /// its state. Simply a placeholder object to store the reference to the property
    /// information and owner of the property.
    /// </summary>
    [Serializable]
    public class ValidatedProperty
    {
        public ValidatedProperty(PropertyInfo propertyInfo, object owner)
        {
            PropertyInformation = propertyInfo;
            Owner = owner;
        }

        /// <summary>
        /// Gets or sets the property information.
        /// </summary>
        /// <value>The property information.</value>
        public PropertyInfo PropertyInformation { get; set; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public object Owner { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public T GetValue<T>()
        {
            // The getter is read through reflection on every call, so every call sees the current
            // value of the owner.
            var value = PropertyInformation.GetValue(Owner,null);

            // A null value turns into default(T): null for reference types and 0 or MinValue for
            // value types.
            if (value == null)
            {
                return default(T);
            }

            // This is a direct unbox or cast, so T has to match the property type exactly; an int
            // property read as long throws InvalidCastException.
            return (T)value;
        }
    }
}
