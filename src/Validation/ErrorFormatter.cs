namespace Samurai.Wakizashi.Validation
{
    /// <summary>
    /// Provides a utility class for formatting error messages in Validation
    /// </summary>
    public static class ErrorFormatter
    {
        /// <summary>
        /// Provides a consistently formatted error message for conversion errors
        /// </summary>
        public const string ConversionErrorMessage = "Value could not be converted to valid {0}: {1}";

        /// <summary>
        /// Formats a conversion error message consistently
        /// </summary>
        public static string FormatConversionErrorMessage<T>(object value)
        {
            // typeof(T) formats as its full name, for example
            // FormatConversionErrorMessage<int>("x") gives "Value could not be converted to valid
            // System.Int32: x".
            return string.Format(ConversionErrorMessage, typeof(T), value);
        }
    }
}
