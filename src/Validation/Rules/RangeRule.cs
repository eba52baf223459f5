using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Provides a common set of properties for rules that are centered around comparisons
    /// between a minimum and a maximum value.
    /// </summary>
    [Serializable]
    public abstract class RangeRule : Rule
    {
        /// <summary>
        /// Gets or sets the minimum allowed value.
        /// </summary>
        public string MinimumAllowed { get; set; }

        /// <summary>
        /// Gets or sets the maximum allowed value.
        /// </summary>
        public string MaximumAllowed { get; set; }
    }
}
