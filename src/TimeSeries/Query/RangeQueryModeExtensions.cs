using EvteNex.ClientInterface.Client.Features.TimeSeries;
using System;

namespace EvteNex.ClientInterface.TimeSeries.Query {

    /// <summary>
    /// Utility functions for <see cref="RangeQueryMode"/>.
    /// </summary>
    internal static class RangeQueryModeExtensions {

        /// <summary>
        /// Returns a new <see cref="RangeQueryParameters"/> based on the original
        /// with the view range or edit range modified by the given mode.
        /// </summary>
        /// <param name="mode">The range query mode</param>
        /// <param name="original">The unmodified <see cref="RangeQueryParameters"/></param>
        /// <param name="rangeSelector">Function to select the range</param>
        /// <returns>The modified <see cref="RangeQueryParameters"/>.</returns>
        public static RangeQueryParameters ChangeCurrentRange(
            this RangeQueryMode mode, RangeQueryParameters original, Func<Range, Range> rangeSelector) {
            // Only view and edit modes are known; any other value, such as an unchecked enum cast,
            // throws rather than leaving the parameters as they were.
            switch (mode) {
                case RangeQueryMode.VIEW_RANGE:
                    return original.WithViewRange(rangeSelector(original.ViewRange));
                case RangeQueryMode.EDIT_RANGE:
                    return original.WithEditRange(rangeSelector(original.EditRange));
                default:
                    throw new ArgumentException(string.Format("Invalid range query mode {0}.", mode));
            }
        }
    }
}
