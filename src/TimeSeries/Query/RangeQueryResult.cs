using System;
using System.Collections.ObjectModel;
using System.Linq;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Immutable result of a query.
    /// </summary>
    internal sealed class RangeQueryResult
    {
        /// <summary>
        /// The event value data type.
        /// </summary>
        public IDataType ValueDataType { get; }

        /// <summary>
        /// A collection of events that have been selected by range query.
        /// </summary>
        public ReadOnlyCollection<IEvent<IBytes>> Events { get; }

        /// <summary>
        /// The number of events selected by the query.
        /// </summary>
        public long SelectedCount { get; }

        /// <summary>
        /// Creates new instance of <see cref="RangeQueryResult"/>.
        /// </summary>
        /// <param name="valueDataType">A result event type.</param>
        /// <param name="selectedCount">Selected count.</param>
        /// <param name="events">Selected events.</param>
        /// <exception cref="ArgumentNullException">If <code>valueDataType</code> or <code>events</code> is <code>null</code>.</exception>
        public RangeQueryResult(IDataType valueDataType, long selectedCount, ReadOnlyCollection<IEvent<IBytes>> events) {
            ValueDataType = valueDataType ?? throw new ArgumentNullException(nameof(valueDataType) );
            Events = events ?? throw new ArgumentNullException(nameof(events));
            // SelectedCount is stored as given and not compared with Events.Count, so it may be
            // larger than the number of events held.
            SelectedCount = selectedCount;
        }

        /// <summary>
        /// Converts instance of <see cref="RangeQueryResult"/> to <see cref="QueryResult{TValue}"/> using specified parameters.
        /// </summary>
        /// <typeparam name="TValue">The type of values of the time series topic that stream events are applied to.</typeparam>
        /// <param name="streamStructure">A stream structure.</param>
        /// <returns>Newly created <see cref="QueryResult{TValue}"/> instance.</returns>
        public QueryResult<TValue> ToQueryResult<TValue>(StreamStructure streamStructure) {
            Type valueType = typeof(TValue);

            // Compatibility is checked once up front, so an incompatible type fails before any
            // event is converted.
            if (!ValueDataType.CanReadAs(valueType)) {
                throw new IncompatibleTopicException($"Time series topic has an incompatible event data type: {ValueDataType}.");
            }

            // Convert events from IBytes values to TValue values.
            return QueryResult<TValue>.FromEvents(SelectedCount, streamStructure, Events, rawEvent => {
                // Each raw value is decoded lazily inside the converter that FromEvents invokes;
                // the cast assumes ReadAs returns a TValue once CanReadAs has passed.
                object deserialized = ValueDataType.ReadAs(valueType, rawEvent.Value);
                return rawEvent.WithValue<TValue>((TValue) deserialized);
            });
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) return true;

            return obj is RangeQueryResult r &&
                SelectedCount == r.SelectedCount &&
                ValueDataType.Equals(r.ValueDataType) &&
                Events.SequenceEqual(r.Events);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return HashCode.Combine(ValueDataType.GetHashCode(), HashCode.GetValueHashCode(Events), SelectedCount.GetHashCode());
        }

        /// <inheritdoc />
        public override string ToString() {
            return $"{nameof(RangeQueryResult)} event data type={ValueDataType} selected count={SelectedCount} event count={Events.Count}";
        }
    }
}
