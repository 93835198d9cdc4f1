using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.TimeSeries.Data;

namespace EvteNex.ClientInterface.Topics.Fetch {

    /// <summary>
    /// Sealed implementation of the topic result returned by the fetch feature.
    /// </summary>
    /// <typeparam name="TValue">Type of value in the topic result.</typeparam>
    sealed internal class TopicResult<TValue> : ITopicResult<TValue>
    {
        /// <summary>
        /// Topic result size information for fetch requests.
        /// </summary>
        private readonly IFetchTopicSizeInfo topicSizeInfo;

        /// <summary>
        /// Gets the path of the topic.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Gets the type of the topic.
        /// </summary>
        public TopicType Type { get; }

        /// <summary>
        /// Gets the specification of the topic.
        /// </summary>
        public Client.Topics.Details.ITopicSpecification Specification { get; }

        /// <summary>
        /// Gets the topic value.
        /// </summary>
        public TValue Value { get; }

        /// <inheritdoc/>
        public int ValueSize => topicSizeInfo.ValueSize;

        /// <inheritdoc/>
        public int ValueCount => topicSizeInfo.ValueCount;

        /// <inheritdoc/>
        public long ValueTotalSize => topicSizeInfo.ValueTotalSize;

        /// <summary>
        /// Construct a topic result.
        /// </summary>
        /// <param name="path">Topic path.</param>
        /// <param name="topicType">Type of topic.</param>
        /// <param name="value">Value of the topic in the result.</param>
        /// <param name="properties">User provided topic properties.</param>
        /// <param name="topicSizeInfo">Topic result size information for fetch requests.</param>
        public TopicResult(
            string path,
            TopicType topicType,
            TValue value,
            IReadOnlyDictionary<string, string> properties,
            IFetchTopicSizeInfo topicSizeInfo)
        {
            // The path is the only argument checked for null here; the specification is built from
            // the type and the properties, and properties may be null (see Create).
            Path = path ?? throw new ArgumentNullException(nameof(path));
            Specification = new Client.Topics.Details.TopicSpecification(topicType, properties);
            Type = topicType;
            Value = value;
            this.topicSizeInfo = topicSizeInfo;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Equality includes the size information, so two results with the same path, type and
            // value but different sizes are not equal.
            var other = obj as TopicResult<TValue>;
            return other != null
                && Path == other.Path
                && Type == other.Type
                && Specification.Equals(other.Specification)
                && EqualityComparer<TValue>.Default.Equals(Value, other.Value)
                && Equals(topicSizeInfo, other.topicSizeInfo);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // This must combine the same fields that Equals compares, so that equal results hash
            // alike.
            return HashCode.Combine(
                Path.GetHashCode(),
                Type.GetHashCode(),
                Specification.GetHashCode(),
                EqualityComparer<TValue>.Default.GetHashCode(Value),
                topicSizeInfo.GetHashCode()
            );
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Doubled braces produce literal braces around each nested value.
            return string.Format("Path={0}, Type={1}, Value={{{2}}}, Specification={{{3}}}, topicSizeInfo={{{4}}}", Path, Type, Value, Specification, topicSizeInfo);
        }
    }

    /// <summary>
    /// Sealed implementation of the fetch result.
    /// </summary>
    /// <typeparam name="TValue">Type of values in the topics result.</typeparam>
    sealed internal class FetchResult<TValue> : IFetchResult<TValue>
    {
        /// <summary>
        /// Static time series data type for read event values.
        /// </summary>
        public static readonly TimeSeriesEventDataType<IBytes> TIME_SERIES_DATA_TYPE
            = new TimeSeriesEventDataType<IBytes>("event data type", IBytesDataType.Instance);

        /// <summary>
        /// Factory method for a a fetch result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="dataTypes">The data types registry.</param>
        /// <returns>A fetch result.</returns>
        public static IFetchResult<TValue> Create(FetchQueryResult result, IDataTypes dataTypes)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            if (dataTypes == null)
            {
                throw new ArgumentNullException(nameof(dataTypes));
            }

            var properties = result.Properties;
            // Sized up front to the number of topic results, since every entry produces exactly
            // one result.
            var topics = new List<ITopicResult<TValue>>(result.Results.Count);

            foreach (var resultTopic in result.Results)
            {
                var type = resultTopic.Type;
                var value = ReadAs(resultTopic.Value, type, dataTypes);
                // All topics share one properties list and each one picks its entry by index. For
                // example, properties [A, B] and PropertiesIndex 1 give B. When the list is empty
                // the index is never read, and the specification gets null properties.
                var props = properties.Count == 0 ? null : properties[resultTopic.PropertiesIndex];
                topics.Add(new TopicResult<TValue>(
                    resultTopic.Path,
                    type,
                    value,
                    props,
                    resultTopic.SizeInfo));
            }

            // Wrapped as read-only so callers cannot add or remove results.
            return new FetchResult<TValue>(topics.AsReadOnly(), result.HasMore);
        }

        /// <summary>
        /// Convenience readAs function to convert the value to the required output type.
        /// </summary>
        /// <param name="bytesValue">The value as unparsed bytes.</param>
        /// <param name="type">The type of the value.</param>
        /// <param name="dataTypes">The data types registry.</param>
        /// <returns>The typed value, or the default value if there is no value or no data type for the topic type.</returns>
        public static TValue ReadAs(IInternalBytes bytesValue, TopicType type, IDataTypes dataTypes)
        {
            var valueType = typeof(TValue);
            // A missing value, or a request for IVoidFetch, returns default(TValue) without
            // parsing any bytes; for reference types that is null.
            if (bytesValue == null || valueType == typeof(IVoidFetch))
            {
                return default(TValue);
            }

            // Time series values arrive as an event that wraps the bytes, so they are decoded as
            // an event first. Callers asking for object or IEvent<IBytes> get the event itself.
            // Any other type gets the event's inner value, converted through the data type
            // registry.
            if (type == TopicType.TIME_SERIES)
            {
                try
                {
                    var value = TIME_SERIES_DATA_TYPE.ReadValue((IBytes)bytesValue);
                    return (valueType == typeof(object)
                        || valueType == typeof(IEvent<IBytes>))
                            ? (TValue)(object)value
                            : (TValue)dataTypes.Get(valueType).ReadAs(valueType, value.Value);
                }
                catch (Exception)
                {
                    // Any failure while decoding, converting or casting is reported as an
                    // ArgumentException, and the original exception is not kept.
                    throw new ArgumentException(string.Format("Incompatible value of type {0}.", valueType), nameof(valueType));
                }
            }
            else
            {
                // Topic types with no mapped data type yield default(TValue) rather than an error.
                var dataType = new TopicTypeToDataType().Get(type);
                if (dataType == null)
                {
                    return default(TValue);
                }
                // Unlike the time series branch, failures here are not wrapped and reach the
                // caller as thrown.
                return (TValue)dataType.ReadAs(valueType, (IBytes)bytesValue);
            }
        }

        /// <inheritdoc/>
        public bool HasMore { get; }

        /// <inheritdoc/>
        public int Count => Results.Count;

        /// <inheritdoc/>
        public bool IsEmpty => Results.Count == 0;

        /// <inheritdoc/>
        public IReadOnlyCollection<ITopicResult<TValue>> Results { get; }

        /// <summary>
        /// Construct the fetch result.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="hasMore">A flag to indicate its a range query and there are more values to be fetched.</param>
        private FetchResult(IReadOnlyCollection<ITopicResult<TValue>> results, bool hasMore)
        {
            // The results must not be null; an empty collection is allowed and makes IsEmpty true.
            Results = results ?? throw new ArgumentNullException(nameof(results));
            HasMore = hasMore;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as FetchResult<TValue>;
            // SequenceEqual compares the results in order, so the same topics in a different order
            // are not equal.
            return other != null
                && HasMore == other.HasMore
                && Results.SequenceEqual(other.Results);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCode.Combine(HasMore.GetHashCode(), HashCode.GetValueHashCode(Results));
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format(
                "HasMore={0}, Results=[{1}]",
                HasMore,
                string.Join(", ", Results.Select(x => "{" + x.ToString() + "}")));
        }

        /// <inheritdoc/>
        IReadOnlyCollection<ITopicResult> IFetchResult.Results => Results;
    }
}
