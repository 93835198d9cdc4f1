using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    /// <summary>
    /// The result of a time series query.
    /// </summary>
    /// <typeparam name="TValue">The type of the event values.</typeparam>
    public interface IQueryResult<TValue>
    {
        /// <summary>
        /// Gets the number of events the query selected, which can be more than the number of
        /// events returned when the query had a limit.
        /// </summary>
        long SelectedCount { get; }

        /// <summary>
        /// Gets the events that were returned.
        /// </summary>
        IEnumerable<IEvent<TValue>> Events { get; }

        /// <summary>
        /// Gets whether every selected event was returned.
        /// </summary>
        bool IsComplete { get; }

        /// <summary>
        /// Gets the structure of the event stream of the result.
        /// </summary>
        StreamStructure StreamStructure { get; }

        /// <summary>
        /// Merges this result with another result of the same time series. For each original event,
        /// only its latest edit is kept, in the order of the original events.
        /// </summary>
        /// <param name="other">The other result.</param>
        /// <returns>The merged result, which is complete and has the value event stream structure.</returns>
        /// <exception cref="ArgumentNullException"><c>other</c> is <c>null</c>.</exception>
        IQueryResult<TValue> Merge(IQueryResult<TValue> other);
    }
}
