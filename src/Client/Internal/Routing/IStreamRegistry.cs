using System;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A registry of streams.
    /// </summary>
    internal interface IStreamRegistry
    {
        /// <summary>
        /// Adds a value stream for the given topic selector.
        /// </summary>
        /// <typeparam name="TValue">The value type.</typeparam>
        /// <param name="topics">The topic selector.</param>
        /// <param name="stream">The value stream.</param>
        [Obsolete("INTERNAL: Will be removed in a future release.", false)]
        void AddStream<TValue>(ITopicSelector topics, IValueStream<TValue> stream);

        /// <summary>
        /// Adds a value stream for the given topic selector.
        /// </summary>
        /// <typeparam name="TValue">The event val type.</typeparam>
        /// <param name="selector">The topic selector.</param>
        /// <param name="stream">The event value stream.</param>
        [Obsolete("INTERNAL: Will be removed in a future release.", false)]
        void AddTimeSeriesStream<TValue>(ITopicSelector selector, IValueStream<IEvent<TValue>> stream);

        /// <summary>
        /// Adds a stream that receives all value updates.
        /// </summary>
        /// <typeparam name="TValue">The value type.</typeparam>
        /// <param name="stream">The fallback stream.</param>
        void AddFallbackStream<TValue>(IValueStream<TValue> stream);

        /// <summary>
        /// Removes the given stream.
        /// </summary>
        /// <param name="stream">The stream to be removed.</param>
        void RemoveStream(IStream stream);
    }
}
