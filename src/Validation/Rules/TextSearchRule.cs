using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Serves as the base class for rules focused on containment of specific text values
    /// within a string.
    /// </summary>
    [Serializable]
    public abstract class TextSearchRule : Rule
    {
        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>The search text.</value>
        public string SearchText { get; set; }
    }
}
