namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// The options of a rule binding; the validation extensions set its rule.
    /// </summary>
    public interface IRuleOptions<T, out TProperty> where T : class
    {
        /// <summary>
        /// Binding this rule belongs to
        /// </summary>
        IRuleBinding<T, TProperty> Binding { get; }
    }
}
