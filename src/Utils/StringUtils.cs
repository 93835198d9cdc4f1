namespace EvteNex.ClientInterface.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// General utilities for common string operations.
    /// </summary>
    internal static class StringUtils
    {
        /// <summary>
        /// An array of characters which, when found in a URL, signify the beginning
        /// of the query or fragment zones.
        /// </summary>
        private static readonly char[] QUERY_OR_FRAGMENT = {'?', '#'};

        /// <summary>
        /// A regular expression that matches user information within the authority section
        /// of a URL. The match will include the at (@) sign that follows the user information,
        /// so this should always be replaced with a literal.
        /// <para>
        /// The match must begin at the start of the text or directly after a '/', '?' or '#'.
        /// </para>
        /// </summary>
        private static readonly Regex USER_INFO = new Regex("(?<![^/?#])[^/?#]*@", RegexOptions.CultureInvariant);

        /// <summary>
        /// Masks query and user info components in a given text. User info portions are
        /// replaced with an HTTP-esque '***@', and anything following an HTTP-esque
        /// '?' or '#' is replaced with an entirely free-hand '***'.
        /// <para>
        /// This method assumes that the input string is a well-formed URI, unlike
        /// <see cref="Printable"/>, which cares not for the contents, only the
        /// printability of the string.
        /// </para>
        /// </summary>
        public static string MaskQueryAndUserInfo(string text)
        {
            int at = text.IndexOfAny(QUERY_OR_FRAGMENT);
            // Masking runs before Printable, so escaped output is never re-scanned. Any segment
            // containing '@' is masked up to its last '@', including path segments. The '?' or '#'
            // itself is kept, and a null text throws here.
            return Printable(USER_INFO.Replace(at == -1 ? text : text.Substring(0, at), "***@")) +
                (at == -1 ? "" : (text[at] + "***"));
        }

        /// <summary>
        /// Escapes backslashes and non-printable characters in the text. This means
        /// that the output should always fit on one line, is printable, and can be
        /// used in debug output without unintentionally garbling terminal output.
        /// <para>
        /// All characters outside the printable ASCII range are escaped as
        /// <c>\uXXXX</c> sequences.
        /// </para>
        /// </summary>
        public static string Printable(string text)
        {
            // The capacity is only a lower bound, because each escaped character grows to six
            // characters.
            StringBuilder printable = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c < ' ' || c > '~' || c == '\\')
                {
                    // The hex digits are lowercase and padded to four digits, regardless of
                    // culture.
                    printable.Append("\\u")
                        .Append(((int) c).ToString("x4", CultureInfo.InvariantCulture));
                }
                else
                {
                    printable.Append(c);
                }
            }
            return printable.ToString();
        }

        /// <summary>
        /// Outputs the elements within this enumerable as a string
        /// representation of the list surrounded by square braces.
        /// </summary>
        /// <param name="enumerable">
        /// An enumerable object.
        /// </param>
        /// <typeparam name="T">
        /// The type of elements within the enumerable.
        /// </typeparam>
        /// <returns>
        /// The string representation of this enumerable.
        /// </returns>
        public static String ToElementString<T>(this IEnumerable<T> enumerable)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append('[');
            // The separator goes before every element except the first. An empty enumerable gives
            // "[]", and {1, 2, 3} gives "[1, 2, 3]".
            bool isFirst = true;
            foreach (T element in enumerable)
            {
                if (!isFirst) {
                    builder.Append(", ");
                }
                else {
                    isFirst = false;
                }
                // A null element appends nothing, so it shows up as an empty slot such as "[a, ]".
                builder.Append(element);
            }
            builder.Append(']');
            return builder.ToString();
        }

        /// <summary>
        /// Outputs the elements within this enumerable as a string
        /// representation of the list surrounded by square braces.
        /// <para>
        /// For example, given the KeyValuePair &lt;"foo", "bar"> and the
        /// KeyValuePair &lt;"key", value>, output
        /// "[[foo, bar], [key, value]]".
        /// </para>
        /// </summary>
        /// <typeparam name="TKey">
        /// The type of the pair key.
        /// </typeparam>
        /// <typeparam name="TValue">
        /// The type of the pair value.
        /// </typeparam>
        /// <param name="enumerable">
        /// An enumerable object.
        /// </param>
        /// <returns>
        /// The string representation of this enumerable.
        /// </returns>
        public static String ToElementString<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> enumerable)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append('[');
            bool isFirst = true;
            foreach (var element in enumerable)
            {
                if (!isFirst) {
                    builder.Append(", ");
                }
                else {
                    isFirst = false;
                }
                // Each pair gets its own brackets, so a single pair ("k", 1) gives "[[k, 1]]".
                builder.Append('[');
                builder.Append(element.Key);
                builder.Append(", ");
                builder.Append(element.Value);
                builder.Append(']');
            }
            builder.Append(']');
            return builder.ToString();
        }
    }
}
