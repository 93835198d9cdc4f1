using System;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// <see cref="QueryType"/> to string and serializable value converter.
    /// </summary>
    internal static class QueryTypeConverter
    {
        /// <summary>
        /// Converts specified <see cref="QueryType"/> to primary operator string representation.
        /// </summary>
        /// <param name="type">The instance that should be converted.</param>
        /// <returns>A valid <see cref="string"/> representation of <see cref="QueryType"/> value.</returns>
        public static string ToPrimaryOperator(this QueryType type) {
            // Both edit query types share the primary operator; ToEditRangeOperator is what tells
            // them apart in text.
            switch (type) {
                case QueryType.VALUES: return ".forValues()";
                case QueryType.ALL_EDITS:
                case QueryType.LATEST_EDITS: return ".forEdits()";
                // Values outside the declared members, for example from an unchecked cast, are
                // rejected instead of being rendered.
                default: throw new ArgumentException($"Invalid query type {type}.", nameof(type));
            }
        }

        /// <summary>
        /// Converts specified <see cref="QueryType"/> to edit range operator string representation.
        /// </summary>
        /// <param name="type">The instance that should be converted.</param>
        /// <returns>A valid <see cref="string"/> representation of <see cref="QueryType"/> value.</returns>
        public static string ToEditRangeOperator(this QueryType type) {
            switch (type) {
                case QueryType.VALUES: return ".editRange()";
                case QueryType.ALL_EDITS: return ".allEdits()";
                case QueryType.LATEST_EDITS: return ".latestEdits()";
                default: throw new ArgumentException($"Invalid query type {type}.", nameof(type));
            }
        }

        /// <summary>
        /// Converts specified <see cref="QueryType"/> to <see cref="Client.Features.TimeSeries.StreamStructure"/>.
        /// </summary>
        public static Client.Features.TimeSeries.StreamStructure ToStreamStructure(this QueryType type) {
            // ALL_EDITS and LATEST_EDITS both map to the edit event stream structure; only VALUES
            // maps to the value event stream.
            switch (type) {
                case QueryType.VALUES: return Client.Features.TimeSeries.StreamStructure.VALUE_EVENT_STREAM;
                case QueryType.ALL_EDITS:
                case QueryType.LATEST_EDITS: return Client.Features.TimeSeries.StreamStructure.EDIT_EVENT_STREAM;
                default: throw new ArgumentException($"Invalid query type {type}.", nameof(type));
            }
        }
        
        /// <summary>
        /// Converts <see cref="byte"/> value to <see cref="QueryType"/>.
        /// </summary>
        /// <param name="value">The <see cref="byte"/> representation of enum.</param>
        /// <returns>An <see cref="QueryType"/> instance obtained from <see cref="byte"/> value.</returns>
        public static QueryType FromByte(byte value) {
            // A byte cast to an enum never fails by itself, so the range check below is what
            // rejects bytes outside VALUES..LATEST_EDITS.
            QueryType type = (QueryType) value;
            // The check relies on the enum members being numbered contiguously from VALUES to
            // LATEST_EDITS; adding a member after LATEST_EDITS needs this bound changed.
            if (type > QueryType.LATEST_EDITS || type < QueryType.VALUES)
                throw new ArgumentException($"Invalid query type {value}.", nameof(value));
            return type;
        }
    }
}
