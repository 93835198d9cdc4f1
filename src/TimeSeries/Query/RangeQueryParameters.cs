using System;
using System.Text;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Internal class that holds query parameters.
    /// </summary>
    internal sealed class RangeQueryParameters
    {
        /// <summary>
        /// <see cref="QueryType"/> type that should be applied for the query.
        /// </summary>
        public QueryType QueryType { get; }

        /// <summary>
        /// Specifies range of interest for returned values.
        /// </summary>
        public Range ViewRange { get; }

        /// <summary>
        /// Specifies range of interest for returned edits.
        /// </summary>
        public Range EditRange { get; }

        /// <summary>
        /// The maximum amount of events in range to be returned.
        /// </summary>
        public long Limit { get; }

        /// <summary>
        /// <c>true</c> if this query may have any historic element in result stream and thus should be started earlier than current moment;
        /// returns <c>false</c> if result stream won't contain any historic event and may be safely started from current moment.
        /// </summary>
        public bool IsHistoricQuery => QueryType != QueryType.VALUES || !EditRange.Equals(Range.DEFAULT_RANGE);

        /// <summary>
        /// Constructs a new instance of <see cref="RangeQueryParameters"/> with the specified properties.
        /// </summary>
        /// <param name="queryType">Query type.</param>
        /// <param name="valueRange">Value range.</param>
        /// <param name="editRange">Edit range.</param>
        /// <param name="limit">Limit.</param>
        /// <exception cref="ArgumentOutOfRangeException">If <code>limit</code> is negative.</exception>
        /// <exception cref="ArgumentNullException">If <code>valueRange</code> or <code>editRange</code> is null.</exception>
        public RangeQueryParameters(QueryType queryType, Range valueRange, Range editRange, long limit)
        {
            // Zero is a valid limit; only negative values are rejected, and the default query uses
            // long.MaxValue to mean no practical limit.
            if (limit < 0L) throw new ArgumentOutOfRangeException(nameof(limit), "Limit must be greater or equal 0.");

            // The null checks come after the limit check, so a call with both a negative limit and
            // a null range reports the limit first.
            ViewRange = valueRange ?? throw new ArgumentNullException(nameof(valueRange));
            EditRange = editRange ?? throw new ArgumentNullException(nameof(editRange));
            QueryType = queryType;
            Limit = limit;
        }

        /// <summary>
        /// Constructs a new instance of <see cref="RangeQueryParameters"/> from the current using the specified value <see cref="Range"/>.
        /// </summary>
        /// <param name="range">A start point type.</param>
        /// <returns>A new <see cref="RangeQueryParameters"/> instance.</returns>
        public RangeQueryParameters WithViewRange(Range range) {
            // Each With method builds a fresh instance through the constructor, so the same null
            // and range checks run again and the current instance is never changed.
            return new RangeQueryParameters(QueryType, range, EditRange, Limit);
        }

        /// <summary>
        /// Constructs a new instance of <see cref="RangeQueryParameters"/> from the current using the specified edit <see cref="Range"/>.
        /// </summary>
        /// <param name="range">A start point type.</param>
        /// <returns>A new <see cref="RangeQueryParameters"/> instance.</returns>
        public RangeQueryParameters WithEditRange(Range range)
        {
            return new RangeQueryParameters(QueryType, ViewRange, range, Limit);
        }

        /// <summary>
        /// Constructs a new instance of <see cref="RangeQueryParameters"/> from the current using the specified <see cref="Limit"/>.
        /// </summary>
        /// <param name="count">A query limit.</param>
        /// <returns>A new <see cref="RangeQueryParameters"/> instance.</returns>
        public RangeQueryParameters WithLimit(long count) {
            // This check repeats the constructor's check so the error names the count parameter
            // instead of the constructor's limit parameter.
            if (count < 0L) throw new ArgumentOutOfRangeException(nameof(count), "Count must be greater or equal 0.");

            return new RangeQueryParameters(QueryType, ViewRange, EditRange, count);
        }

        /// <summary>
        /// Constructs a new instance of <see cref="RangeQueryParameters"/> from the current using the specified <see cref="QueryType"/>.
        /// </summary>
        /// <param name="type">A query type.</param>
        /// <returns>A new <see cref="RangeQueryParameters"/> instance.</returns>
        public RangeQueryParameters WithQueryType(QueryType type) {
            return new RangeQueryParameters(type, ViewRange, EditRange, Limit);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            // Equality covers all four properties, matching the fields combined in GetHashCode, so
            // equal queries hash alike.
            if (ReferenceEquals(this, obj)) return true;

            return obj is RangeQueryParameters q &&
                Limit == q.Limit &&
                QueryType == q.QueryType &&
                ViewRange.Equals(q.ViewRange) &&
                EditRange.Equals(q.EditRange);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return HashCode.Combine(ViewRange.GetHashCode(), EditRange.GetHashCode(), QueryType.GetHashCode(), Limit.GetHashCode());
        }

        /// <inheritdoc />
        public override string ToString() {
            // The text omits any part that equals the default query, so the default parameters
            // render as just "rangeQuery()".
            StringBuilder str = new StringBuilder(256);

            str.Append("rangeQuery()");
            // VALUES is the default query type and adds no operator; both edit types render as
            // ".forEdits()".
            if (QueryType != QueryType.VALUES) str.Append(QueryType.ToPrimaryOperator());
            if (!ViewRange.Equals(DEFAULT_RANGE_QUERY.ViewRange)) str.Append(ViewRange);
            // A non-default edit range is preceded by the edit range operator for the query type,
            // for example ".allEdits()" followed by the range text.
            if (!EditRange.Equals(DEFAULT_RANGE_QUERY.EditRange)) str.Append(QueryType.ToEditRangeOperator()).Append(EditRange);
            else if (QueryType == QueryType.LATEST_EDITS) str.Append(QueryType.ToEditRangeOperator());
            // The limit appears only when it differs from long.MaxValue, for example ".limit(10)".
            if (Limit != DEFAULT_RANGE_QUERY.Limit) str.Append(".limit(").Append(Limit).Append(')');

            return str.ToString();
        }

        /// <summary>
        /// The default range query parameters.
        /// </summary>
        public static readonly RangeQueryParameters DEFAULT_RANGE_QUERY =
            new RangeQueryParameters(QueryType.VALUES, Range.DEFAULT_RANGE, Range.DEFAULT_RANGE, long.MaxValue);
    }
}
