/*
 * Builds the topic cache entry for a time series topic. The base entry is given an event data type
 * created from the topic's value data type, and the initial stream proxies are filtered before the
 * base stores them. A time series event proxy is kept only when the topic is a time series and the
 * value data type can be read as that proxy's event value type. All other proxies are kept
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;

using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.TimeSeries.Data;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// Topic cache entry for a time series topic.
    /// </summary>
    internal sealed class TimeSeriesTopicCacheEntry : DataTypeTopicCacheEntry
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="topicSpecification">The topic specification.</param>
        /// <param name="dataType">Topic's data type.</param>
        /// <param name="dataTypes">Registered data types.</param>
        /// <param name="streamProxies">Initial stream proxies.</param>
        public TimeSeriesTopicCacheEntry(
            string topicPath,
            ITopicSpecification topicSpecification,
            IDataType dataType,
            IDataTypes dataTypes,
            IEnumerable<IStreamProxy> streamProxies)
            : base(
                topicPath,
                topicSpecification,
                TimeSeriesEventDataTypeFactory.Create(dataType),
                  dataTypes,
                streamProxies.Where(stream => IsCompatibleStream(stream, topicSpecification, dataType)))
        {
            // Keeps the plain value data type, not the event data type that wraps it and is passed
            // to the base.
            this.eventValueDataType = dataType;
        }

        /// <summary>
        /// Static because it runs while the base constructor's arguments are being built, before
        /// this instance's fields are set.
        /// </summary>
        private static bool IsCompatibleStream(IStreamProxy streamProxy, ITopicSpecification specification, IDataType eventValueDataType)
        {
            if (!(streamProxy is ITimeSeriesEventStreamProxy timeSeriesEventStreamProxy))
            {
                // Proxies that are not time series event proxies pass the filter unchanged.
                return true;
            }

            // For example, a proxy for events of string is kept only if the topic type is
            // TIME_SERIES and dataType.CanReadAs(typeof(string)) returns true.
            return specification.Type == TopicType.TIME_SERIES
                && eventValueDataType.CanReadAs(timeSeriesEventStreamProxy.EventValueType);
        }

        private readonly IDataType eventValueDataType;
    }
}
