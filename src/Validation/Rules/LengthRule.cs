using System;

namespace Samurai.Wakizashi.Validation.Rules
{
    /// <summary>
    /// Provides a range rule that focuses on length, such as of a string or array
    /// </summary>
    [Serializable]
    public abstract class LengthRule : RangeRule
    {
        /// <summary>
        /// Gets the minimum length.
        /// </summary>
        /// <value>The minimum length.</value>
        public int? MinimumLength
        {
            get
            {
                // An unset or empty MinimumAllowed means no lower bound, rather than a bound of
                // zero.
                if (String.IsNullOrEmpty(MinimumAllowed))
                {
                    return null;
                }
                
                int result;
                // The text is parsed again on every read. For example "abc" throws "Value could
                // not be converted to valid System.Int32: abc".
                if(!Int32.TryParse(MinimumAllowed, out result))
                {
                    throw new Exception(ErrorFormatter.FormatConversionErrorMessage<int>(MinimumAllowed));
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the maximum length.
        /// </summary>
        /// <value>The maximum length.</value>
        public int? MaximumLength
        {
            get
            {
                // An unset or empty MaximumAllowed means no upper bound.
                if (String.IsNullOrEmpty(MaximumAllowed))
                {
                    return null;
                }
                
                int result;
                // Bad text throws here on each read, at validation time rather than when the
                // attribute is declared.
                if(!Int32.TryParse(MaximumAllowed, out result))
                {
                    throw new Exception(ErrorFormatter.FormatConversionErrorMessage<int>(MaximumAllowed));
                }

                return result;
            }
        }
    }
}
