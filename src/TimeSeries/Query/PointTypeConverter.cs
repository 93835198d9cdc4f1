using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// <see cref="PointType"/> to string and serializable value converter.
    /// </summary>
    internal static class PointTypeConverter
    {
        /// <summary>
        /// <see cref="PointType"/> -> (AnchorOperator, SpanOperator)
        /// </summary>
        private static readonly ReadOnlyDictionary<PointType, Tuple<string, string>> MAPPING = new ReadOnlyDictionary<PointType, Tuple<string, string>>(
            new Dictionary<PointType, Tuple<string, string>> {
                //                                        ToAnchorOperator   ToSpanOperator
                {PointType.ABSOLUTE_START,    Tuple.Create("fromStart",       "toStart"  )},
                {PointType.ABSOLUTE_SEQUENCE, Tuple.Create("from",            "to"       )},
                {PointType.ABSOLUTE_TIME,     Tuple.Create("from",            "to"       )},
                {PointType.OFFSET_SEQUENCE,   Tuple.Create("fromLast",        "untilLast")},
                {PointType.OFFSET_TIME,       Tuple.Create("fromLast",        "untilLast")},
                {PointType.NEXT_COUNT,        Tuple.Create(default(string),   "next"     )},
                {PointType.NEXT_TIME,         Tuple.Create(default(string),   "next"     )},
                {PointType.PREVIOUS_COUNT,    Tuple.Create(default(string),   "previous" )},
                {PointType.PREVIOUS_TIME,     Tuple.Create(default(string),   "previous" )},
            }
        );

        /// <summary>
        /// Convert <see cref="PointType"/> to anchor <see cref="string"/> representation.
        /// </summary>
        /// <param name="type">The instance that should be converted.</param>
        /// <returns>An anchor operator value or <code>null</code> if operator is missing.</returns>
        /// <exception cref="ArgumentException">If type is invalid.</exception>
        public static string ToAnchorOperator(this PointType type) {
            // Only types missing from the table throw; a mapped type with no operator returns
            // null.
            if (!MAPPING.TryGetValue(type, out Tuple<string, string> node)) throw new ArgumentException($"No anchor operator for {type}.", nameof(type));

            return node.Item1;
        }

        /// <summary>
        /// Convert <see cref="PointType"/> to span <see cref="string"/> representation.
        /// </summary>
        /// <param name="type">The instance that should be converted.</param>
        /// <returns>A span operator value or <code>null</code> if operator is missing.</returns>
        /// <exception cref="ArgumentException">If type is invalid.</exception>
        public static string ToSpanOperator(this PointType type) {
            if (!MAPPING.TryGetValue(type, out Tuple<string, string> node)) throw new ArgumentException($"No span operator for {type}.", nameof(type));

            return node.Item2;
        }

        /// <summary>
        /// Convert <see cref="PointType"/> to unit <see cref="string"/> representation.
        /// </summary>
        /// <param name="type">The instance that should be converted.</param>
        /// <returns>A time unit value, or an empty string for types without a unit.</returns>
        public static string ToUnitSuffix(this PointType type) {
            switch (type) {
                case PointType.ABSOLUTE_TIME:
                case PointType.OFFSET_TIME:
                case PointType.NEXT_TIME:
                // All time-based types are stored as milliseconds, so they share the "ms" suffix,
                // for example ".from(1500ms)".
                case PointType.PREVIOUS_TIME: return "ms";
                default: return string.Empty;
            }
        }
        
        /// <summary>
        /// Validates value for specified <see cref="PointType"/>.
        /// </summary>
        /// <param name="type">The instance that should be validated.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if value is valid for specified point type.</returns>
        public static bool Validate(this PointType type, long value) {
            // A start point ignores its value, and absolute times are Unix milliseconds that may
            // be before 1970 and so negative. Every other type needs a count or offset of zero or
            // more.
            if (type == PointType.ABSOLUTE_START || type == PointType.ABSOLUTE_TIME) return true;
            return value >= 0L;
        }

        /// <summary>
        /// Converts <see cref="byte"/> value to <see cref="PointType"/>.
        /// </summary>
        /// <param name="value">The <see cref="byte"/> representation of enum.</param>
        /// <returns>An <see cref="PointType"/> instance obtained from <see cref="byte"/> value.</returns>
        public static PointType FromByte(byte value) {
            PointType type = (PointType) value;
            // Only the upper bound is checked; the lower bound is assumed to be ABSOLUTE_START at
            // 0, because a byte cannot be negative.
            if (type > PointType.PREVIOUS_TIME) throw new ArgumentException($"Invalid point type {value}.", nameof(value));
            return type;
        }
    }
}
