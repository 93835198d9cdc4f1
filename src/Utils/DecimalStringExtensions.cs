using System;
using System.Globalization;

namespace EvteNex.ClientInterface.Utils {

    /// <summary>
    /// Adds decimal parsing to <see cref="string"/>.
    /// </summary>
    internal static class DecimalStringExtensions {

        /// <summary>
        /// Parse the text as a decimal number and write it back with exactly <paramref name="scale"/>
        /// decimal places, so that with a scale of 2 "1.5" becomes "1.50" and "1.255" becomes "1.26".
        /// </summary>
        /// <remarks>
        /// The text is read with the invariant culture: a period is the decimal point, and a leading
        /// sign and an exponent are allowed. A midpoint is rounded away from zero.
        /// </remarks>
        /// <param name="value">The text to parse.</param>
        /// <param name="scale">The number of decimal places, from 0 to 28.</param>
        /// <returns>The value with <paramref name="scale"/> decimal places.</returns>
        /// <exception cref="ArgumentNullException">The text is null.</exception>
        /// <exception cref="FormatException">The text is not a number.</exception>
        /// <exception cref="OverflowException">The number is outside the range of a decimal.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The scale is outside 0 to 28.</exception>
        public static string ParseDecimal(this string value, int scale) {
            var number = decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return decimal.Round(number, scale, MidpointRounding.AwayFromZero)
                .ToString("F" + scale.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }
    }
}
