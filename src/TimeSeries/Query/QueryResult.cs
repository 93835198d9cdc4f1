using EvteNex.ClientInterface.Client.Features.TimeSeries;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EvteNex.ClientInterface.TimeSeries.Query {

    /// <summary>
    /// Result of a time series query.
    /// </summary>
    /// <typeparam name="TValue">Value type of the events.</typeparam>
    internal sealed class QueryResult<TValue> : IQueryResult<TValue> {
        private readonly long eventCount;

        /// <summary>
        /// Returns a query result backed by an event collection.
        /// </summary>
        /// <typeparam name="TEventValue">The event value type.</typeparam>
        /// <param name="selectedCount">The total number of selected events.</param>
        /// <param name="streamStructure">The structure of the event stream.</param>
        /// <param name="events">The collection of events.</param>
        /// <param name="readValue">Function to read the event values.</param>
        /// <returns>The query result.</returns>
        public static QueryResult<TValue> FromEvents<TEventValue>(
            long selectedCount,
            StreamStructure streamStructure,
            ReadOnlyCollection<IEvent<TEventValue>> events,
            Func<IEvent<TEventValue>, IEvent<TValue>> readValue) {

            // Null events are refused here, before Count and Select touch them.
            if (events == null) {
                throw new ArgumentNullException(nameof(events));
            }
            
            if (readValue == null) {
                throw new ArgumentNullException(nameof(readValue));
            }

            // Events.Select is lazy, so readValue runs each time Events is enumerated, not here.
            return new QueryResult<TValue>(selectedCount, events.Count, streamStructure, events.Select(readValue));
        }

        public long SelectedCount { get; }
        public IEnumerable<IEvent<TValue>> Events { get; }
        /// <summary>
        /// The result is complete only when every selected event came back; a count limit makes
        /// SelectedCount exceed the returned count.
        /// </summary>
        public bool IsComplete => this.SelectedCount == this.eventCount;
        public StreamStructure StreamStructure { get; }

        // Internals.

        private QueryResult(
            long selectedCount,
            long eventCount,
            StreamStructure streamStructure,
            IEnumerable<IEvent<TValue>> stream) {
            this.SelectedCount = selectedCount;
            this.eventCount = eventCount;
            this.StreamStructure = streamStructure;
            this.Events = stream;
        }

        /// <inheritdoc />
        public IQueryResult<TValue> Merge(IQueryResult<TValue> other) {
            if (other == null) {
                throw new ArgumentNullException(nameof(other));
            }

            // merge both event streams and create a new event stream from that
            var mergedEventCollection = Events.Concat(other.Events)
                .OrderBy(e => e.OriginalMetadata.Sequence)
                .ThenBy(e => e.Metadata.Sequence)
                .Select(ReplaceWithLatest(Events.Concat(other.Events)))
                .Where(e => e != null)
                .ToList().AsReadOnly();

            // Both counts are the merged size, so a merged result always reports itself complete
            // and is always a value stream.
            return new QueryResult<TValue>(
                mergedEventCollection.Count,
                mergedEventCollection.Count,
                StreamStructure.VALUE_EVENT_STREAM,
                mergedEventCollection);
        }

        /// <summary>
        /// The returned function changes its own dictionary, so it is only valid for one pass over
        /// the sorted sequence.
        /// </summary>
        private Func<IEvent<TValue>, IEvent<TValue>> ReplaceWithLatest(IEnumerable<IEvent<TValue>> allEvents) {
            // get the latest (most recent) edit event for each distinct original event sequence
            var latestByOriginalSequence = allEvents
                .GroupBy(e => e.OriginalMetadata.Sequence, e => e, (key, items) => new {
                    Key = key,
                    Value = items.OrderBy(e => e.Metadata.Sequence).Last()
                })
                .ToDictionary(e => e.Key, e => e.Value);

            // pick the latest edit events only
            return input => {
                long originalSequence = input.OriginalMetadata.Sequence;

                IEvent<TValue> latest;
                // Entries are removed once emitted, so later events with the same original
                // sequence, duplicates included, become null and are filtered out.
                if (!latestByOriginalSequence.TryGetValue(originalSequence, out latest) || latest == null) {
                    return null;
                }

                // An original event is replaced by the latest version of itself, keeping its place
                // in the order.
                if (!input.IsEditEvent) {
                    latestByOriginalSequence.Remove(originalSequence);
                    return latest;
                }

                // When the original is missing, the edit holding the latest sequence is emitted,
                // and the key is removed so a duplicate of it is dropped.
                if (input.Metadata.Sequence == latest.Metadata.Sequence) {
                    latestByOriginalSequence.Remove(originalSequence);
                    return input;
                }

                return null;
            };
        }

        public override string ToString() {
            return string.Format("QueryResult selected count={0} event count={1} structure={2}", SelectedCount, eventCount, StreamStructure);
        }
    }
}
