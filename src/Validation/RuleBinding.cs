using System;
using System.Linq.Expressions;
using System.Reflection;
using Samurai.Wakizashi.Validation.Rules;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// A fluent means to describe the requirements for a property belonging to a
    /// Validator
    /// </summary>
    public class RuleBinding<T, TProperty> : IRuleBinding<T, TProperty>, IFluent where T : class
    {
        /// <summary>
        /// Internal reference to the descibed property
        /// </summary>
        private readonly PropertyInfo _property;

        /// <summary>
        /// Binds a given expression to a property on the current object. It will ensure
        /// that the property described is a member of the class that deferred to the
        /// Bind method call.
        /// </summary>
        /// <param name="expression">The expression.</param>
        public RuleBinding(Expression<Func<T, TProperty>> expression)
        {
            // The name taken from the expression is looked up again on T itself, so the
            // PropertyInfo belongs to T even when the expression reaches the property through a
            // base type.
            _property = typeof(T).GetProperty(expression.GetProperty().Name);
        }

        /// <summary>
        /// Starts the binding process
        /// </summary>
        /// <returns>A set of rule options that can be acted upon</returns>
        public IRuleOptions<T, TProperty> Ensure()
        {
            // Each call replaces Options with a new instance; any earlier options object still
            // points back to this binding.
            Options = new RuleOptions<T, TProperty>
                {
                    Binding = this
                };
            
            return Options;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public ValidationResult Validate()
        {
            return EncompassingValidator.Validate(_property.Name);
        }

        /// <summary>
        /// Attaches a message to the this instances rule.
        /// </summary>
        /// <param name="message">The message.</param>
        public void WithMessage(string message)
        {
            // Rule has to be assigned first; the message is written straight onto the rule
            // instance, so every holder of that rule sees it.
            _rule.InvalidMessage = message;
        }

        /// <summary>
        /// Gets or sets the rule this instance is bound on.
        /// </summary>
        /// <value>The rule.</value>
        public IRule Rule
        {
            get
            {
                return _rule;
            }
            set
            {
                _rule = value;
                // EncompassingValidator has to be set before Rule is assigned, because its Target
                // becomes the owner the rule reads from.
                _rule.PropertyUnderValidation = new ValidatedProperty(_property,
                                                               EncompassingValidator.Target);
                //Force reset of property validation by initializing.
                EncompassingValidator.Apply( _rule ).To( _property );
            }
        }

        /// <summary>
        /// Gets or sets the encompassing validator.
        /// </summary>
        /// <value>The encompassing validator.</value>
        public Validator<T> EncompassingValidator { get; set; }

        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        /// <value>The options.</value>
        public IRuleOptions<T, TProperty> Options { get; set; }

        /// <summary>
        /// Holds internal reference to the rule we are building
        /// </summary>
        private IRule _rule;

        #region Implementation of IFluent

        /// <summary>
        /// The explicit implementation only passes through to the object's own GetType, so callers
        /// that see the IFluent interface get the runtime type.
        /// </summary>
        Type IFluent.GetType()
        {
            return GetType();
        }

        #endregion
    }
}
