namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Class used to describe the options of the rule in use
    /// </summary>
    public class RuleOptions<T, TProperty> : IRuleOptions<T, TProperty> where T : class
    {
        /// <summary>
        /// Binding this rule belongs to
        /// </summary>
        public IRuleBinding<T, TProperty> Binding { get; set; }
    }
}
