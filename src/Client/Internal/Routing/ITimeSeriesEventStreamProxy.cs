using System;
using EvteNex.ClientInterface.Client.Features.TimeSeries;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A stream proxy of a time series stream.
    /// </summary>
    internal interface ITimeSeriesEventStreamProxy : IStreamProxy
    {
        /// <summary>
        /// Gets the event value type.
        /// </summary>
        Type EventValueType { get; }
    }
}
