using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Utils {
    /// <summary>
    /// A set of <see cref="IDictionary{TKey,TValue}"/> extension methods providing utility functionaly.
    /// </summary>
    static class DictionaryExtensions {
        /// <summary>
        /// Converts a <see cref="IDictionary{TKey,TValue}"/> to a more presentable format. For example:
        /// "key_1=val1, key_2=val2"
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="format">
        /// Expected token should contain key/value pair. Everything else in the format string should be shared (Optional).
        /// It can only contain token {0} for the key and token {1} for the value.
        /// </param>
        /// <param name="separator">The separator (optional).</param>
        /// <param name="valueType">Not used (Optional).
        /// </param>
        /// <returns>The string represention</returns>
        public static string ToFormattedString<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            string format,
            string separator,
            Type valueType = null) {
            // A null or empty separator becomes one space, and a null or empty format becomes
            // "{0}='{1}'". For example, {a:1, b:2} gives "a='1' b='2'". An empty dictionary gives
            // an empty string. A format that uses {2} or higher throws FormatException.
            return string.Join(string.IsNullOrEmpty(separator) ? " " : separator,
                dictionary.Select(p => string.Format(
                        string.IsNullOrEmpty(format)
                        ? "{0}='{1}'"
                        : format, p.Key, p.Value)));
        }

        /// <summary>
        /// Converts a <see cref="IReadOnlyDictionary{TKey, TValue}"/> to a more presentable format. For example:
        /// "key_1=val1, key_2=val2"
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="format">
        /// Expected token should contain key/value pair. Everything else in the format string should be shared (Optional).
        /// It can only contain token {0} for the key and token {1} for the value.
        /// </param>
        /// <param name="separator">The separator (optional).</param>
        /// <param name="valueType">Not used (Optional).
        /// </param>
        /// <returns>The string represention</returns>
        public static string ToFormattedStringReadOnly<TKey, TValue>(
            this IReadOnlyDictionary<TKey, TValue> dictionary,
            string format,
            string separator,
            Type valueType = null)
        {
            // Same rules as the IDictionary overload: space separator and "{0}='{1}'" by default,
            // and an empty string for an empty dictionary.
            return string.Join(string.IsNullOrEmpty(separator) ? " " : separator,
                dictionary.Select(p => string.Format(
                        string.IsNullOrEmpty(format)
                        ? "{0}='{1}'"
                        : format, p.Key, p.Value)));
        }

        /// <summary>
        /// Applies both defaults, so {x:5} gives "x='5'".
        /// </summary>
        public static string ToFormattedString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary) {
            return dictionary.ToFormattedString(null, null);
        }
    }
}
