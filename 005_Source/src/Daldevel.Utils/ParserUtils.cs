using System;
using System.Globalization;

namespace Daldevel.Utils
{
    /// <summary>
    /// Reads values from texts, with a value to use when the text holds none.
    /// </summary>
    public static class ParserUtils
    {
        /// <summary>
        /// The empty text, the default of a text value.
        /// </summary>
        public static string Get()
        {
            return string.Empty;
        }

        /// <summary>
        /// The value written in the text (invariant culture), or <paramref name="defaultValue"/> when the text is
        /// empty or is not a <typeparamref name="TValue"/>.
        /// </summary>
        public static TValue Get<TValue>(string text, TValue defaultValue)
        {
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }

            if (text is TValue value)
            {
                return value;
            }

            try
            {
                var type = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
                return (TValue)(type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// The text, or <paramref name="fallback"/> when it is empty.
        /// </summary>
        public static string Ensure(string text, string fallback = "")
        {
            return string.IsNullOrEmpty(text) ? fallback ?? string.Empty : text;
        }
    }
}
