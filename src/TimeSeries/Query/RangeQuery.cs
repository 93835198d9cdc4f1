/*
 * Builds time series range queries as immutable values: every builder method returns a new
 * RangeQuery carrying the same service reference, with changed parameters or mode. The mode
 * decides whether the range methods (From, To, Next, Previous and the rest) change the view range
 * or the edit range, through ChangeCurrentRange. ForValues and ForEdits set the query type, reset
 * the view range and return to view mode, while EditRange, AllEdits and LatestEdits switch to edit
 * mode, so range calls made after them change the edit range. SelectFromAsync sends the
 * accumulated parameters with a topic path to the service and converts the reply into a query
 * result.
 */
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

using apitypes = EvteNex.ClientInterface.Client.Features.TimeSeries;

namespace EvteNex.ClientInterface.TimeSeries.Query {

    /// <summary>
    /// Implements <see cref="IRangeQuery{TValue}"/>.
    /// </summary>
    /// <typeparam name="TValue">Value type of the events.</typeparam>
    internal sealed class RangeQuery<TValue>
        : apitypes.IRangeQuery<TValue> {
        /// <summary>
        /// Passed unchanged to every query derived from this one, including those made by As with a
        /// different value type.
        /// </summary>
        private readonly IServiceReference service;
        private readonly RangeQueryParameters parameters;
        /// <summary>
        /// Selects which range of the parameters the range methods change; Limit, As and the range
        /// methods keep it as it is.
        /// </summary>
        private readonly RangeQueryMode mode;

        /// <summary>
        /// Creates a default range query with the default parameters.
        /// </summary>
        /// <param name="service">The TIME_SERIES service reference</param>
        public static apitypes.IRangeQuery<TValue> CreateDefault(IServiceReference service) {
            if (service == null) {
                throw new ArgumentNullException(nameof(service));
            }

            // A new query starts in view mode, so range calls made straight after CreateDefault
            // change the view range.
            return new RangeQuery<TValue>(service, RangeQueryParameters.DEFAULT_RANGE_QUERY, RangeQueryMode.VIEW_RANGE);
        }

        private RangeQuery(
            IServiceReference service, RangeQueryParameters parameters, RangeQueryMode mode) {
            this.service = service;
            this.parameters = parameters;
            this.mode = mode;
        }

        // methods

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> ForValues() {
            // Resets the view range to its default and returns to view mode, so range calls made
            // before this are dropped from the view range. For example, FromLast(10).ForValues()
            // ends up with the default view range.
            return new RangeQuery<TValue>(this.service, this.parameters
                .WithQueryType(QueryType.VALUES)
                .WithViewRange(Range.DEFAULT_RANGE),
                RangeQueryMode.VIEW_RANGE);
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> ForEdits() {
            return new RangeQuery<TValue>(this.service, this.parameters
                .WithQueryType(QueryType.ALL_EDITS)
                .WithViewRange(Range.DEFAULT_RANGE),
                RangeQueryMode.VIEW_RANGE);
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> EditRange() {
            // Only a VALUES query can switch to edit mode here, and it keeps its parameters and
            // query type; only the mode changes.
            if (parameters.QueryType != QueryType.VALUES) {
                throw new InvalidOperationException(string.Format(".editRange() cannot be applied to this edit range query: {0}.", this));
            } else {
                return new RangeQuery<TValue>(this.service, this.parameters, RangeQueryMode.EDIT_RANGE);
            }
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> AllEdits() {
            // AllEdits and LatestEdits need a non-VALUES query type, such as the one ForEdits
            // sets, and they also switch to edit mode.
            if (this.parameters.QueryType == QueryType.VALUES) {
                throw new InvalidOperationException(string.Format(".allEdits() cannot be applied to this value range query: {0}.", this));
            } else {
                return new RangeQuery<TValue>(this.service, this.parameters
                    .WithQueryType(QueryType.ALL_EDITS),
                    RangeQueryMode.EDIT_RANGE);
            }
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> LatestEdits() {
            if (this.parameters.QueryType == QueryType.VALUES) {
                throw new InvalidOperationException(string.Format(".latestEdits() cannot be applied to this value range query: {0}.", this));
            } else {
                return new RangeQuery<TValue>(this.service, this.parameters
                    .WithQueryType(QueryType.LATEST_EDITS),
                    RangeQueryMode.EDIT_RANGE);
            }
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> From(long sequence) {
            // Goes through WithCurrentRange, so the mode picks the target. After EditRange(),
            // From(5) sets the start of the edit range, and the view range stays as it was.
            return WithCurrentRange(r => r.From(sequence));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> From(DateTimeOffset dateTimeOffset) {
            return WithCurrentRange(r => r.From(dateTimeOffset));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> FromStart() {
            return WithCurrentRange(r => r.FromStart());
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> FromLast(long count) {
            return WithCurrentRange(r => r.FromLast(count));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> FromLast(TimeSpan timeSpan) {
            return WithCurrentRange(r => r.FromLast(timeSpan));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> FromLastMilliseconds(long milliseconds) {
            return WithCurrentRange(r => r.FromLastMilliseconds(milliseconds));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> To(long sequence) {
            return WithCurrentRange(r => r.To(sequence));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> To(DateTimeOffset dateTimeOffset) {
            return WithCurrentRange(r => r.To(dateTimeOffset));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> ToStart() {
            return WithCurrentRange(r => r.ToStart());
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> UntilLast(long count) {
            return WithCurrentRange(r => r.UntilLast(count));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> UntilLast(TimeSpan timeSpan) {
            return WithCurrentRange(r => r.UntilLast(timeSpan));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> UntilLastMilliseconds(long milliseconds) {
            return WithCurrentRange(r => r.UntilLastMilliseconds(milliseconds));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> Next(long count) {
            return WithCurrentRange(r => r.Next(count));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> Next(TimeSpan timeSpan) {
            return WithCurrentRange(r => r.Next(timeSpan));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> NextMilliseconds(long milliseconds) {
            return WithCurrentRange(r => r.NextMilliseconds(milliseconds));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> Previous(long count) {
            return WithCurrentRange(r => r.Previous(count));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> Previous(TimeSpan timeSpan) {
            return WithCurrentRange(r => r.Previous(timeSpan));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> PreviousMilliseconds(long milliseconds) {
            return WithCurrentRange(r => r.PreviousMilliseconds(milliseconds));
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TValue> Limit(long count) {
            // The limit is stored in the parameters and is not tied to either range, so the mode
            // stays as it is.
            return new RangeQuery<TValue>(this.service, this.parameters.WithLimit(count), this.mode);
        }

        /// <inheritdoc />
        public apitypes.IRangeQuery<TNewValue> As<TNewValue>() {
            // Only the generic value type changes here; the parameters and mode are carried over
            // unchanged, so As can be called at any point in the chain.
            return new RangeQuery<TNewValue>(this.service, this.parameters, this.mode);
        }

        /// <inheritdoc />
        public Task<apitypes.IQueryResult<TValue>> SelectFromAsync(string topicPath) {
            return SelectFromAsync(topicPath, CancellationToken.None);
        }

        /// <inheritdoc />
        public async Task<IQueryResult<TValue>> SelectFromAsync(
            string topicPath,
            CancellationToken cancellationToken) {

            // Because the method is async, this exception is placed in the returned task rather
            // than thrown at the call site, and no request is sent.
            if (topicPath == null) {
                throw new ArgumentNullException(nameof(topicPath));
            }

            RangeQueryRequest request = new RangeQueryRequest(topicPath, this.parameters);
            var queryResultInternal = 
                await this.service.SendRequestAsync<RangeQueryResult>(request, cancellationToken).ConfigureAwait(false);
            // The stream structure comes from the query type of this query, not from the reply,
            // and the reply's ToQueryResult does the conversion to TValue.
            return queryResultInternal.ToQueryResult<TValue>(this.parameters.QueryType.ToStreamStructure());
        }

        // internal

        /// <summary>
        /// Returns a new <see cref="IRangeQuery{TValue}"/> based on this one
        /// with the specified <see cref="Range"/> for the <see cref="RangeQueryMode"/>.
        /// </summary>
        private apitypes.IRangeQuery<TValue> WithCurrentRange(Func<Range, Range> rangeSelector) {
            // The mode's extension method applies the selector to the view range or the edit range
            // and returns new parameters. It throws ArgumentException for any other mode value.
            var newParameters = this.mode.ChangeCurrentRange(this.parameters, rangeSelector);
            return new RangeQuery<TValue>(this.service, newParameters, this.mode);
        }

        /// <summary>
        /// The hash uses only the parameters, which matches Equals below.
        /// </summary>
        public override int GetHashCode() {
            return this.parameters.GetHashCode();
        }

        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }

            // Equality compares only the parameters and requires the same TValue; the service and
            // mode are not compared, so two queries that differ only in mode are equal.
            return obj is RangeQuery<TValue> that
                && this.parameters.Equals(that.parameters);
        }

        /// <summary>
        /// This text is also what the InvalidOperationException messages in EditRange, AllEdits and
        /// LatestEdits show.
        /// </summary>
        public override string ToString() {
            return this.parameters.ToString();
        }
    }
}
