/*
 * Builds fetch queries with an immutable fluent builder and runs them through a service reference.
 * Each modifier validates its input and returns a new FetchRequest holding a copy of all settings
 * with one changed. The shared FetchContext carries the data types, the topic-type lookup, the
 * service and the maximum message size into each copy. The type parameter sets how values are
 * read: IVoidFetch means no values, and any other type limits topic types to those readable as it.
 * FetchAsync packs the settings into a FetchQuery, awaits a FetchQueryResult from the service and
 * turns it into a typed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.TimeSeries.Data;

namespace EvteNex.ClientInterface.Topics.Fetch
{
    /// <summary>
    /// Groups the dependencies that stay the same across every request built from one root, so each
    /// modifier passes them on as one value.
    /// </summary>
    readonly struct FetchContext
    {
        public IDataTypes DataTypes { get; }
        public TopicTypeToDataType TopicTypeToDataType { get; }
        public IServiceReference Service { get; }
        /// <summary>
        /// The upper bound that MaximumResultSize clamps to, and the default result size of a root
        /// request.
        /// </summary>
        public int MaximumMessageSize { get; }

        public FetchContext(IDataTypes dataTypes, TopicTypeToDataType topicTypeToDataType, IServiceReference service,
            int maxMessageSize)
        {
            DataTypes = dataTypes;
            TopicTypeToDataType = topicTypeToDataType;
            Service = service;
            MaximumMessageSize = maxMessageSize;
        }
    }

    internal sealed class FetchRequest<TValue> : IFetchRequest<TValue>, IFetchRequest
    {
        /// <summary>
        /// Time series topics are checked against this event data type over raw bytes instead of
        /// through the per-type lookup.
        /// </summary>
        public static readonly TimeSeriesEventDataType<IBytes> TIME_SERIES_DATA_TYPE = GetTimeSeriesDataType();

        /// <summary>
        /// The default topic types of a new request; TopicTypes and WithValues narrow them from
        /// here.
        /// </summary>
        public static readonly IReadOnlyCollection<TopicType> ALL_TOPIC_TYPES =
            new List<TopicType>
            {
                TopicType.JSON,
                TopicType.BINARY,
                TopicType.RECORD_V2,
                TopicType.DOUBLE,
                TopicType.INT64,
                TopicType.STRING,
                TopicType.TIME_SERIES
            }.AsReadOnly();

        private readonly FetchContext context;
        private readonly FetchRange range;
        private readonly IReadOnlyCollection<TopicType> topicTypes;
        private readonly bool withProperties;
        /// <summary>
        /// A positive value keeps the first that many results and a negative one the last, as set
        /// by First and Last; the default is int.MaxValue.
        /// </summary>
        private readonly int limit;
        private readonly int maximumResultSize;
        private readonly int deepBranchDepth;
        private readonly int deepBranchLimit;
        private readonly bool withUnpublishedDelayedTopics;
        private readonly bool withSizes;
        
        /// <summary>
        /// Tells whether values of a topic type can be read as TNewValue. Time series go through
        /// the shared event type and other types through the lookup, and a type with no known data
        /// type gives false.
        /// </summary>
        public bool CanReadAs<TNewValue>(TopicType topicType)
        {
            if (topicType == TopicType.TIME_SERIES)
            {
                return TIME_SERIES_DATA_TYPE.CanReadAs(typeof(TNewValue));
            }

            var dataType = context.TopicTypeToDataType.Get(topicType);
            return dataType != null && dataType.CanReadAs(typeof(TNewValue));
        }

        private static TimeSeriesEventDataType<IBytes> GetTimeSeriesDataType()
        {
            var bytesDataType = IBytesDataType.Instance as IDataType<IBytes>;
            return new TimeSeriesEventDataType<IBytes>("event data type", bytesDataType);
        }

        #region Constructor and methods for legit non-type-constrainted requests

        /// <summary>
        /// Root request with no restrictions: unbounded range, all topic types, no properties, no
        /// count or depth limits, and a result size equal to the maximum message size.
        /// </summary>
        public FetchRequest(IDataTypes dataTypes, IServiceReference service, int maxMessageSize)
        {
            this.context = new FetchContext(dataTypes, new TopicTypeToDataType(), service, maxMessageSize);
            this.range = FetchRange.UNBOUNDED.Value;
            this.topicTypes = ALL_TOPIC_TYPES;
            this.withProperties = false;
            this.limit = int.MaxValue;
            this.maximumResultSize = maxMessageSize;
            this.deepBranchDepth = int.MaxValue;
            this.deepBranchLimit = int.MaxValue;
            this.withUnpublishedDelayedTopics = false;
            this.withSizes = false;
        }

        #endregion

        #region Other private constructor and core methods

        /// <summary>
        /// Every modifier uses this constructor; it stores each setting as given, so validation
        /// happens in the caller.
        /// </summary>
        private FetchRequest(FetchContext fetchContext,
            FetchRange range,
            IReadOnlyCollection<TopicType> topicTypes,
            bool withProperties,
            int limit,
            int maximumResultSize,
            int deepBranchDepth,
            int deepBranchLimit,
            bool withUnpublishedDelayedTopics,
            bool withSizes)
        {
            this.context = fetchContext;
            this.range = range;
            this.topicTypes = topicTypes;
            this.withProperties = withProperties;
            this.limit = limit;
            this.maximumResultSize = maximumResultSize;
            this.deepBranchDepth = deepBranchDepth;
            this.deepBranchLimit = deepBranchLimit;
            this.withUnpublishedDelayedTopics = withUnpublishedDelayedTopics;
            this.withSizes = withSizes;
        }
        
        #endregion

        #region Methods on which both IFetchRequest and IFetchRequest<TValue> depend

        /// <summary>
        /// Sets an inclusive start at the path and keeps the current end.
        /// </summary>
        public IFetchRequest<TValue> From(string topicPath)
        {
            if (topicPath == null)
                throw new ArgumentNullException(nameof(topicPath));

            return new FetchRequest<TValue>(context, 
                new FetchRange(new Limit(topicPath, true), range.To),
                topicTypes, 
                withProperties, 
                limit, 
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }

        public IFetchRequest<TValue> After(string topicPath)
        {
            if (topicPath == null)
                throw new ArgumentNullException(nameof(topicPath));

            // false makes the start exclusive, so the path itself is not fetched.
            return new FetchRequest<TValue>(context, 
                new FetchRange(new Limit(topicPath, false), range.To),
                topicTypes, 
                withProperties, 
                limit, 
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }

        /// <summary>
        /// Sets an inclusive end at the path and keeps the current start; Before differs only in
        /// making the end exclusive.
        /// </summary>
        public IFetchRequest<TValue> To(string topicPath)
        {
            if (topicPath == null)
                throw new ArgumentNullException(nameof(topicPath));

            return new FetchRequest<TValue>(context, 
                new FetchRange(range.From, new Limit(topicPath, true)),
                topicTypes, 
                withProperties, 
                limit, 
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }

        public IFetchRequest<TValue> Before(string topicPath)
        {
            if (topicPath == null)
                throw new ArgumentNullException(nameof(topicPath));

            return new FetchRequest<TValue>(context, 
                new FetchRange(range.From, new Limit(topicPath, false)),
                topicTypes, 
                withProperties, 
                limit, 
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }

        /// <summary>
        /// Replaces the topic types. Null or empty input is rejected, and a value-reading request
        /// also rejects any type that cannot be read as TValue.
        /// </summary>
        public IFetchRequest<TValue> TopicTypes(IEnumerable<TopicType> topicTypes)
        {
            if (topicTypes == null)
                throw new ArgumentNullException(nameof(topicTypes));
                
            if (!topicTypes.Any())
                throw new ArgumentException("Enumerable doesn't contain any items.", nameof(topicTypes));

            // Duplicates in the input collapse here.
            HashSet<TopicType> newTopicTypes = new HashSet<TopicType>(topicTypes);
            foreach (TopicType type in topicTypes)
            {
                // TIME_SERIES passes this check whatever TValue is, and IVoidFetch requests accept
                // every type because no values are read.
                if (typeof(TValue) != typeof(IVoidFetch) 
                    && !CanReadAs<TValue>(type) 
                    && type != TopicType.TIME_SERIES)
                    throw new ArgumentException($"Invalid topic type {type}.", nameof(topicTypes));
            }
            
            return new FetchRequest<TValue>(context, 
                this.range,
                newTopicTypes, 
                withProperties, 
                limit, 
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }

        /// <summary>
        /// Changes the value type, keeping only the current topic types readable as TNewValue and
        /// failing if none remain; for IVoidFetch all current types are kept.
        /// </summary>
        public IFetchRequest<TNewValue> WithValues<TNewValue>()
        {
            // Filtering a copy lets the loop walk the original set while it removes types from the
            // new one.
            HashSet<TopicType> newTopicTypes = new HashSet<TopicType>(topicTypes);
            if (typeof(TNewValue) != typeof(IVoidFetch))
            {
                foreach (TopicType type in topicTypes)
                {
                    if (!CanReadAs<TNewValue>(type))
                        newTopicTypes.Remove(type);
                }

                if (newTopicTypes.Count == 0)
                    throw new ArgumentException($"No selected topic types can be read as {typeof(TNewValue)}.");
            }

            return new FetchRequest<TNewValue>(context,
                this.range,
                newTopicTypes,
                withProperties,
                limit,
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }

        IFetchRequest IFetchRequest.From(string topicPath) 
            => From(topicPath);

        IFetchRequest IFetchRequest.After(string topicPath) 
            => After(topicPath);

        IFetchRequest IFetchRequest.To(string topicPath) 
            => To(topicPath);

        IFetchRequest IFetchRequest.Before(string topicPath) 
            => Before(topicPath);

        IFetchRequest IFetchRequest.TopicTypes(IEnumerable<TopicType> topicTypes) 
            => TopicTypes(topicTypes);

        /// <summary>
        /// A request typed on IVoidFetch makes FetchAsync ask for no values.
        /// </summary>
        public IFetchRequest WithoutValues() => WithValues<IVoidFetch>();

        #endregion

        #region Methods defined by the interface (attributes changers, both)

        /// <summary>
        /// Like the other flag modifiers, this only switches its flag on; no modifier here switches
        /// it back off.
        /// </summary>
        public IFetchRequest<TValue> WithProperties()
        {
            return new FetchRequest<TValue>(this.context, 
                this.range,
                this.topicTypes,
                true,
                limit,
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }

        IFetchRequest IFetchRequest.WithProperties() 
            => this.WithProperties();

        public IFetchRequest<TValue> WithUnpublishedDelayedTopics()
        {
            return new FetchRequest<TValue>(this.context,
                this.range,
                this.topicTypes,
                withProperties,
                limit,
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                true,
                withSizes);
        }

        IFetchRequest IFetchRequest.WithUnpublishedDelayedTopics() 
            => this.WithUnpublishedDelayedTopics();

        public IFetchRequest<TValue> WithSizes()
        {
            return new FetchRequest<TValue>(this.context, 
                range,
                topicTypes,
                withProperties,
                limit,
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                true);
        }

        IFetchRequest IFetchRequest.WithSizes() 
            => this.WithSizes();

        /// <summary>
        /// Zero is accepted and stored as a limit of 0.
        /// </summary>
        public IFetchRequest<TValue> First(int number)
        {
            if (number < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(number), "Must be non-negative.");
            }
            
            return new FetchRequest<TValue>(context, 
                range,
                topicTypes, 
                withProperties, 
                number, 
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }
        
        IFetchRequest IFetchRequest.First(int number) 
            => First(number);

        /// <summary>
        /// Limits the request to the last <paramref name="number"/> results, sent as a negative limit.
        /// </summary>
        /// <param name="number">The number of elements to look for, they are returned in reverse order</param>
        /// <returns>An <see cref="IFetchRequest"/> with the modified state</returns>
        public IFetchRequest<TValue> Last(int number)
        {
            if (number < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(number), "Must be non-negative.");
            }
            
            // Last(3) stores -3, while Last(0) stores 0, the same as First(0).
            return new FetchRequest<TValue>(context, 
                range,
                topicTypes, 
                withProperties, 
                0 - number,                                             // Diffusion expects negative limits for reversing results.
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }
        
        IFetchRequest IFetchRequest.Last(int number) 
            => Last(number);

        public IFetchRequest<TValue> MaximumResultSize(int maximum)
        {
            if (maximum < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maximum), "Must be non-negative.");
            }
            
            // Clamped to the context's maximum message size: with a maximum of 1000, a request for
            // 5000 stores 1000.
            return new FetchRequest<TValue>(context, 
                range,
                topicTypes, 
                withProperties, 
                limit, 
                Math.Min(context.MaximumMessageSize, maximum),
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }
        
        IFetchRequest IFetchRequest.MaximumResultSize(int maximum) 
            => MaximumResultSize(maximum);

        /// <summary>
        /// Both values must be non-negative, and they replace the current depth and limit together.
        /// </summary>
        public IFetchRequest<TValue> LimitDeepBranches(int deepBranchDepth, int deepBranchLimit)
        {
            if (deepBranchDepth < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(deepBranchDepth), "Must be non-negative.");
            }

            if (deepBranchLimit < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(deepBranchLimit), "Must be non-negative.");
            }
            
            // The parameters shadow the fields of the same names, so the new values are the ones
            // passed here.
            return new FetchRequest<TValue>(context, 
                range,
                topicTypes, 
                withProperties, 
                limit, 
                maximumResultSize,
                deepBranchDepth,
                deepBranchLimit,
                withUnpublishedDelayedTopics,
                withSizes);
        }
        
        IFetchRequest IFetchRequest.LimitDeepBranches(int deepBranchDepth, int deepBranchLimit) 
            => LimitDeepBranches(deepBranchDepth, deepBranchLimit);
        
        #endregion

        #region Methods defined by the interface (async fetch methods, both)

        public Task<IFetchResult<TValue>> FetchAsync(string topics) 
            => FetchAsync(topics, CancellationToken.None);

        /// <summary>
        /// Because this method is async, a null topics argument surfaces as a faulted task instead
        /// of being thrown at the call.
        /// </summary>
        public async Task<IFetchResult<TValue>> FetchAsync(string topics, CancellationToken cancellationToken)
        {
            if (topics == null)
                throw new ArgumentNullException(nameof(topics));
                
            // Values are requested unless the request is typed on IVoidFetch.
            var withValues = typeof(TValue) != typeof(IVoidFetch);

            var fetchQuery = new FetchQuery(topics, range, topicTypes, withValues, withProperties, limit, maximumResultSize,
                deepBranchDepth, deepBranchLimit, withUnpublishedDelayedTopics, withSizes);
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context.
            var result = await this.context.Service.SendRequestAsync<FetchQueryResult>(fetchQuery, cancellationToken)
                .ConfigureAwait(false);
            // Converts the reply with the context's data types into results typed on TValue.
            return FetchResult<TValue>.Create(result, context.DataTypes);
        }

        /// <summary>
        /// The non-generic view awaits the typed task and returns its result as the non-generic
        /// interface.
        /// </summary>
        async Task<IFetchResult> IFetchRequest.FetchAsync(string topics) 
            => await FetchAsync(topics, CancellationToken.None).ConfigureAwait(false);

        async Task<IFetchResult> IFetchRequest.FetchAsync(string topics, CancellationToken cancellationToken) 
            => await FetchAsync(topics, cancellationToken).ConfigureAwait(false);
        
        #endregion
    }
}
