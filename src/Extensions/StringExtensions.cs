using System;
using System.Globalization;
using System.Text;

namespace EvteNex.ClientInterface.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="string"/>.
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Escapes a string with JSON-style escapes, so that it can be placed between double quotes.
        /// </summary>
        /// <remarks>
        /// <para>
        /// A double quote and a backslash are preceded by a backslash; backspace, form feed, newline, carriage
        /// return and tab become <c>\b</c>, <c>\f</c>, <c>\n</c>, <c>\r</c> and <c>\t</c>, and every other
        /// control character becomes <c>\uXXXX</c>. All other characters are kept as they are. For example,
        /// <c>a"b\c</c> becomes <c>a\"b\\c</c>.
        /// </para>
        /// <para>
        /// Unless <paramref name="strict"/> is set, text that is already escaped is not escaped again: a
        /// backslash that starts one of the escape sequences above (or <c>\/</c>) is kept together with its
        /// sequence, so <c>a\"b</c> stays <c>a\"b</c>. With <paramref name="strict"/> set, every backslash is
        /// escaped, as a JSON string value needs, so <c>a\"b</c> becomes <c>a\\\"b</c>.
        /// </para>
        /// </remarks>
        /// <param name="value">The string to escape.</param>
        /// <param name="builder">
        /// The builder to append the escaped text to, or <c>null</c> to use a new one. Passing a cleared builder
        /// lets a caller that escapes many strings reuse one buffer.
        /// </param>
        /// <param name="strict">Whether a backslash is escaped even where it already starts an escape sequence.</param>
        /// <returns>The whole content of the builder, that is the escaped string if the builder was empty.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="value"/> is <c>null</c>.</exception>
        public static string Escape(this string value, StringBuilder builder = null, bool strict = false)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (builder == null)
            {
                builder = new StringBuilder(value.Length + 16);
            }

            // Runs of characters that need no escape are copied in one Append call.
            int runStart = 0;

            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                string escaped;

                switch (ch)
                {
                    case '"':
                        escaped = "\\\"";
                        break;
                    case '\\':
                        int length;
                        if (!strict && (length = EscapeSequenceLength(value, i)) > 0)
                        {
                            // Already escaped: the sequence stays in the run.
                            i += length - 1;
                            continue;
                        }

                        escaped = "\\\\";
                        break;
                    case '\b':
                        escaped = "\\b";
                        break;
                    case '\f':
                        escaped = "\\f";
                        break;
                    case '\n':
                        escaped = "\\n";
                        break;
                    case '\r':
                        escaped = "\\r";
                        break;
                    case '\t':
                        escaped = "\\t";
                        break;
                    default:
                        if (!char.IsControl(ch))
                        {
                            continue;
                        }

                        escaped = "\\u" + ((int)ch).ToString("x4", CultureInfo.InvariantCulture);
                        break;
                }

                builder.Append(value, runStart, i - runStart).Append(escaped);
                runStart = i + 1;
            }

            return builder.Append(value, runStart, value.Length - runStart).ToString();
        }

        /// <summary>
        /// Gets the length of the escape sequence that starts with the backslash at <paramref name="index"/>, or
        /// 0 if the backslash starts none.
        /// </summary>
        private static int EscapeSequenceLength(string value, int index)
        {
            if (index + 1 >= value.Length)
            {
                return 0;
            }

            switch (value[index + 1])
            {
                case '"':
                case '\\':
                case '/':
                case 'b':
                case 'f':
                case 'n':
                case 'r':
                case 't':
                    return 2;
                case 'u':
                    // Four hexadecimal digits must follow.
                    if (index + 6 > value.Length)
                    {
                        return 0;
                    }

                    for (int i = index + 2; i < index + 6; i++)
                    {
                        if (!Uri.IsHexDigit(value[i]))
                        {
                            return 0;
                        }
                    }

                    return 6;
                default:
                    return 0;
            }
        }
    }
}
