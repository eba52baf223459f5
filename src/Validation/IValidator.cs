using System;
using System.Linq.Expressions;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Validates the properties of a target against the rules applied to them.
    /// </summary>
    public interface IValidator<T> where T : class
    {
        /// <summary>
        /// The object being validated.
        /// </summary>
        T Target { get; }

        /// <summary>
        /// Starts a fluent rule on the property the expression reads.
        /// </summary>
        IRuleOptions<T, TProperty> That<TProperty>(Expression<Func<T, TProperty>> expression);

        /// <summary>
        /// Runs every rule of every property.
        /// </summary>
        ValidationResult Validate();

        /// <summary>
        /// Runs the rules of one property.
        /// </summary>
        ValidationResult Validate(string propertyName);
    }
}
