using System;

using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Features.Topics;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// Proxy for TimeSeries event stream.
    /// </summary>
    /// <typeparam name="TValue">Event value type</typeparam>
    internal sealed class TimeSeriesEventStreamProxy<TValue> : ValueStreamProxy<IEvent<TValue>>, ITimeSeriesEventStreamProxy
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stream">The underlying stream.</param>
        public TimeSeriesEventStreamProxy(IValueStream<IEvent<TValue>> stream) : base(stream)
        {
            // Captured here so that cache entries can check, without reflection on the generic
            // argument, whether a topic's event data type can be read as TValue.
            EventValueType = typeof(TValue);
        }

        /// <inheritdoc/>
        public Type EventValueType { get; }
    }
}
