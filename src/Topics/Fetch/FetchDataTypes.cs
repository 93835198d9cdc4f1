using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.TimeSeries.Data;

using static EvteNex.ClientInterface.Client.Topics.TopicType;

namespace EvteNex.ClientInterface.Topics.Fetch
{
    /// <summary>
    /// Data types for the fetch feature.
    /// </summary>
    internal static class FetchDataTypes
    {
        /// <summary>
        /// Returns <c>true</c> if the specified topic type's data type can be read as the specified type.
        /// </summary>
        /// <param name="topicType">The topic type.</param>
        /// <param name="dataTypes">The collection of supported data types.</param>
        /// <typeparam name="TValue">The type to check readability.</typeparam>
        /// <returns><c>true</c> if the topic's value can be read as the given type.</returns>
        public static bool CanReadAs<TValue>(TopicType topicType, IDataTypes dataTypes)
        {
            // A topic type with no data type yields null, and the null-coalescing turns that into
            // false instead of an exception.
            return GetDataType(topicType, dataTypes)?.CanReadAs(typeof(TValue)) ?? false;
        }

        /// <summary>
        /// Reads a topic value as a specified type.
        /// </summary>
        /// <param name="bytesValue">The topic value; may be <c>null</c>.</param>
        /// <param name="topicType">The topic type.</param>
        /// <param name="dataTypes">The collection of supported data types.</param>
        /// <typeparam name="TValue">The type to read as.</typeparam>
        /// <returns>The value as the specified type; may be <c>null</c>.</returns>
        /// <exception cref="System.IO.IOException">
        /// An I/O error occurs or the bytes cannot be converted to the specified type.
        /// </exception>
        public static TValue ReadAs<TValue>(IInternalBytes bytesValue, TopicType topicType, IDataTypes dataTypes)
        {
            Type requestedValueType = typeof(TValue);

            // A null value, or a request to read as IVoidFetch, returns default without touching
            // the data type, so value-only fetches cost no decoding.
            if (bytesValue == null || requestedValueType == typeof(IVoidFetch))
            {
                return default;
            }

            var dataType = GetDataType(topicType, dataTypes);
            // For a topic type without a data type this yields null cast to TValue, which throws
            // when TValue is a non-nullable value type.
            return (TValue)dataType?.ReadAs(requestedValueType, bytesValue);
        }

        /// <summary>
        /// Gets the data type corresponding to a topic type.
        /// </summary>
        /// <param name="topicType">The topic type.</param>
        /// <param name="dataTypes">The collection of supported data types.</param>
        /// <returns>The corresponding data type; <c>null</c> if the topic type does not have a data type.</returns>
        private static IDataType GetDataType(TopicType topicType, IDataTypes dataTypes)
        {
            // Time series is served by a fixed event data type rather than from dataTypes; any
            // other type not listed here has no data type.
            switch (topicType)
            {
                case TIME_SERIES:
                    return TIME_SERIES_DATA_TYPE.Value;

                case JSON:
                    return dataTypes.JSON;

                case BINARY:
                    return dataTypes.Binary;

                case RECORD_V2:
                    return dataTypes.RecordV2;

                case DOUBLE:
                    return dataTypes.DoubleFloat;

                case INT64:
                    return dataTypes.Int64;

                case STRING:
                    return dataTypes.String;

                // Topic types not listed, such as routing or slave, return null, which the callers
                // treat as not readable.
                default:
                    return null;
            }
        }

		/// <summary>
		/// The data type for time series events.
		/// </summary>
		public static readonly Lazy<IDataType> TIME_SERIES_DATA_TYPE = new Lazy<IDataType>(() =>
			new TimeSeriesEventDataType<IBytes>("event data type", x => x, x => Bytes.FromBytes(x)));

		/// <summary>
		/// A comprehensive list of all topic types.
		/// </summary>
		public static readonly Lazy<IReadOnlyCollection<TopicType>> ALL_TOPIC_TYPES = new Lazy<IReadOnlyCollection<TopicType>>(() => new List<TopicType> {
            JSON,
            BINARY,
            RECORD_V2,
            DOUBLE,
            INT64,
            STRING,
            TIME_SERIES
        }.AsReadOnly());
    }
}
