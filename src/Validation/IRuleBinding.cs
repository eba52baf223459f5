using Samurai.Wakizashi.Validation.Rules;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Binds a rule to a property of the validator's target.
    /// </summary>
    public interface IRuleBinding<T, out TProperty> where T : class
    {
        /// <summary>
        /// Gets or sets the rule this instance is bound on.
        /// </summary>
        IRule Rule { get; set; }

        /// <summary>
        /// Starts the binding process
        /// </summary>
        IRuleOptions<T, TProperty> Ensure();

        /// <summary>
        /// Validates the bound property alone.
        /// </summary>
        ValidationResult Validate();

        /// <summary>
        /// Attaches a message to the rule.
        /// </summary>
        void WithMessage(string message);
    }
}
