using Samurai.Wakizashi.Validation.Rules;

namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Validation extensions for objects of type: <see cref="System.Object"/>
    /// </summary>
    public static class ObjectValidationExtensions
    {
        /// <summary>
        /// Works for any property type, because the rule only checks for null.
        /// </summary>
        public static IRuleBinding<T, TX> IsNotNull<T, TX>(this IRuleOptions<T, TX> options)
            where T : class
        {
            options.Binding.Rule = new RequiredRule();
            return options.Binding;
        }
    }
}
