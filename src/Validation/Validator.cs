using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Samurai.Wakizashi.Validation.Reflection;
using Samurai.Wakizashi.Validation.Rules;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Validates a target by the rule attributes on its type and the fluent rules bound to it.
    /// </summary>
    public class Validator<T> : IValidator<T> where T : class
    {
        /// <summary>
        /// The rules to run, by property name.
        /// </summary>
        private readonly Dictionary<string, IList<IRule>> _rules;

        private Validator(T target)
        {
            Target = target;
            _rules = ReflectionRegistry.Instance.GetAllRulesAppliedToType(target.GetType());

            // The registry hands out clones with no owner; each is bound to this target.
            foreach (var rules in _rules.Values)
            {
                foreach (var rule in rules)
                {
                    rule.PropertyUnderValidation.Owner = target;
                }
            }
        }

        /// <summary>
        /// Creates a validator of the given target, holding the rule attributes of its type.
        /// </summary>
        public static Validator<T> Create(T target)
        {
            return new Validator<T>(target);
        }

        /// <summary>
        /// The object being validated.
        /// </summary>
        public T Target { get; private set; }

        /// <summary>
        /// Starts a fluent rule on the property the expression reads.
        /// </summary>
        public IRuleOptions<T, TProperty> That<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            return new RuleBinding<T, TProperty>(expression) { EncompassingValidator = this }.Ensure();
        }

        /// <summary>
        /// Starts adding a rule to the rules of a property.
        /// </summary>
        public RuleApplication Apply(IRule rule)
        {
            return new RuleApplication(this, rule);
        }

        /// <summary>
        /// Runs every rule of every property.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            foreach (var propertyName in _rules.Keys)
            {
                ValidateProperty(propertyName, result);
            }
            return result;
        }

        /// <summary>
        /// Runs the rules of one property.
        /// </summary>
        public ValidationResult Validate(string propertyName)
        {
            var result = new ValidationResult();
            if (_rules.ContainsKey(propertyName))
            {
                ValidateProperty(propertyName, result);
            }
            return result;
        }

        private void ValidateProperty(string propertyName, ValidationResult result)
        {
            var messages = new List<string>();
            foreach (var rule in _rules[propertyName])
            {
                rule.Validate();
                if (!rule.IsValid)
                {
                    messages.Add(rule.InvalidMessage);
                }
            }

            if (messages.Count > 0)
            {
                result.IsValid = false;
                result.InvalidProperties[propertyName] = messages.ToArray();
            }
        }

        /// <summary>
        /// A rule waiting for the property it is applied to.
        /// </summary>
        public class RuleApplication
        {
            private readonly Validator<T> _validator;
            private readonly IRule _rule;

            internal RuleApplication(Validator<T> validator, IRule rule)
            {
                _validator = validator;
                _rule = rule;
            }

            /// <summary>
            /// Adds the rule to the rules validated for the property.
            /// </summary>
            public void To(PropertyInfo property)
            {
                if (!_validator._rules.ContainsKey(property.Name))
                {
                    _validator._rules.Add(property.Name, new List<IRule>());
                }
                _validator._rules[property.Name].Add(_rule);
            }
        }
    }
}
