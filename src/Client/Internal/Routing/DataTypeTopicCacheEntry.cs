using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Data.Binary;
using EvteNex.ClientInterface.Data.JSON;
using EvteNex.ClientInterface.Data.Record;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.TimeSeries.Data;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A <see cref="TopicCacheEntry" /> in which value and delta conversion is
    /// performed using a supplied <see cref="IDataType" /> and
    /// associated <see cref="IDataTypes" />.
    /// </summary>
    internal class DataTypeTopicCacheEntry : TopicCacheEntry
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Validate if the incoming Stream data type is compatible with the expected data type.
        /// This validation is performed by checking the <see cref="ITopicSpecification" /> as well
        /// as the <see cref="IDataType" />.
        /// </summary>
        /// <param name="dataType">The <see cref="IDataType" /> for this data type</param>
        /// <param name="streamProxy">The <see cref="IStreamProxy" /> for this transcoding route</param>
        /// <param name="topicSpec">The <see cref="ITopicSpecification"/></param>
        /// <returns>True if the types are compatible, False otherwise</returns>
        private static bool IsCompatibleStream(IDataType dataType, IStreamProxy streamProxy, ITopicSpecification topicSpec)
        {
            // Deserialize as a TimeSeries event or as a TimeSeriesEventStreamProxy - check only the topic type
            if (streamProxy.GetType().IsGenericType
                && streamProxy.GetType().GetGenericTypeDefinition() == typeof(TimeSeriesEventStreamProxy<>))
            {
                // A time series event stream is matched on topic type alone; its event value type
                // is not checked here.
                return topicSpec.Type.Equals(TopicType.TIME_SERIES);
            }

            // Streams that are not value streams carry no target type, so they are always kept on
            // this entry.
            var valueStreamProxy = streamProxy as ValueStreamProxy;
            return valueStreamProxy == null
                || IsCompatibleStream(dataType, valueStreamProxy);
        }

        /// <summary>
        /// Validate if the incoming Stream data type is compatible with the expected data type.
        /// This validation is performed by checking the <see cref="IDataType" />.
        /// </summary>
        /// <param name="dataType">The <see cref="IDataType" /> for this data type</param>
        /// <param name="streamProxy">The <see cref="ValueStreamProxy" /> for this transcoding route</param>
        /// <returns>True if the types are compatible, False otherwise</returns>
        private static bool IsCompatibleStream(IDataType dataType, ValueStreamProxy streamProxy)
        {
            // Conversion to a TimeSeries event type requires a more specialized check based on the content type
            if (dataType.GetType().IsGenericType 
                && dataType.GetType().GetGenericTypeDefinition() == typeof(TimeSeriesEventDataType<>))
            {
                // The type name picks the event value type so the generic check below can be
                // called with the right type argument; an unknown name falls through to the plain
                // check.
                switch (dataType.TypeName)
                {
                    case "timeseriesevent-string":
                        return IsCompatibleStream(dataType as TimeSeriesEventDataType<string>, streamProxy);

                    case "timeseriesevent-json":
                        return IsCompatibleStream(dataType as TimeSeriesEventDataType<IJSON>, streamProxy);

                    case "timeseriesevent-binary":
                        return IsCompatibleStream(dataType as TimeSeriesEventDataType<IBinary>, streamProxy);

                    case "timeseriesevent-record_v2":
                        return IsCompatibleStream(dataType as TimeSeriesEventDataType<IRecordV2>, streamProxy);

                    case "timeseriesevent-double":
                        return IsCompatibleStream(dataType as TimeSeriesEventDataType<double?>, streamProxy);

                    case "timeseriesevent-int64":
                        return IsCompatibleStream(dataType as TimeSeriesEventDataType<long?>, streamProxy);
                }
            }

            // Plain case: the stream is kept only if this data type can be read as the type the
            // stream asked for.
            return dataType.CanReadAs(streamProxy.ValueType);
        }

        /// <summary>
        /// Validate if the incoming Stream data type is compatible with the expected data type.
        /// This validation is performed by checking the content of the <see cref="IEvent{TValue}" />.
        /// </summary>
        /// <param name="dataType">The <see cref="IDataType" /> for this data type</param>
        /// <param name="streamProxy">The <see cref="ValueStreamProxy" /> for this transcoding route</param>
        /// <returns>True if the types are compatible, False otherwise</returns>
        private static bool IsCompatibleStream<TValue>(TimeSeriesEventDataType<TValue> dataType, ValueStreamProxy streamProxy)
        {
            // Checks the value inside the event rather than the event type itself.
            return dataType.CanReadEventAs(streamProxy.ValueType);
        }

        /// <summary>
        /// The <see cref="IDataType" /> for this data type.
        /// </summary>
        private readonly IDataType data_type;

        /// <summary>
        /// The <see cref="IDataTypes" /> factory.
        /// </summary>
        private readonly IDataTypes data_types;

        /// <summary>
        /// Flag indicating whether or not the 'don't retain value' client control
        /// is defined for this topic.
        /// </summary>
        /// <remarks>By default the value is always retained</remarks>
        private readonly bool dontRetainValue;

        /// <summary>
        /// The latest value this entry holds.
        /// </summary>
        private IBytes value;

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        protected override IBytes CurrentValue
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// Instantiates a new <see cref="DataTypeTopicCacheEntry" />.
        /// </summary>
        /// <param name="topicPath">The path that this entry represents</param>
        /// <param name="topicSpecification">
        /// The <see cref="ITopicSpecification" /> for the topic on which this entry is held
        /// </param>
        /// <param name="dataType">The <see cref="IDataType" /> of the topic on which this entry is held</param>
        /// <param name="dataTypes">The <see cref="IDataTypes" /> factory</param>
        /// <param name="streamProxies">The streams associated with this route</param>
        public DataTypeTopicCacheEntry(
            string topicPath,
            ITopicSpecification topicSpecification,
            IDataType dataType,
            IDataTypes dataTypes,
            IEnumerable<IStreamProxy> streamProxies)
            : base(
                topicPath,
                topicSpecification,
                streamProxies
                    .Where(x => IsCompatibleStream(dataType, x, topicSpecification)))
        {
            // Fields are set after the base constructor has already filtered the streams, which is
            // why that filter uses the static checks and the constructor arguments.
            data_type = dataType;
            data_types = dataTypes;

            if (topicSpecification.Properties.TryGetValue(
                TopicSpecificationProperty.DontRetainValue,
                out string prop))
            {
                // bool.Parse throws on anything other than "true" or "false" in any case, so a
                // malformed property fails construction of the entry.
                this.dontRetainValue = bool.Parse(prop);
            }
        }

        /// <summary>
        /// Checks if the value stream proxy is a time series event stream proxy.
        /// </summary>
        /// <param name="type">The incoming value data type.</param>
        /// <param name="streamProxy">The stream proxy which will be passed the value.</param>
        /// <returns><see langword="true"/> if we need to deserialize this value as a time series event.</returns>
        protected static bool IsDeserializeAsTimeSeriesEvent(IDataType type, ValueStreamProxy streamProxy)
        {
            // True only when the topic carries time series events but the subscriber did not ask
            // for an event stream, so each event must be unwrapped to its value.
            return type.GetType().IsGenericType
                && type.GetType().GetGenericTypeDefinition() == typeof(TimeSeriesEventDataType<>)
                && (!streamProxy.GetType().IsGenericType
                    || streamProxy.GetType().GetGenericTypeDefinition() != typeof(TimeSeriesEventStreamProxy<>));
        }

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        public override void HandleValue(IBytes data, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream)
        {
            // Subscribers are notified with the previous retained value as the old value before it
            // is replaced.
            NotifyValue(data, value, data, fallbackStreams, onClosedStream, onClosedFallbackStream);
            // With the don't retain value control set, the value stays null, so any later delta is
            // reported as arriving before a value.
            if (dontRetainValue)
            {
                return;
            }

            // Only retained values can serve as the base for applying later deltas.
            value = data;
        }

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        public override void HandleDelta(IBytes data, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream)
        {
            // Kept so subscribers receive the value as it was before this delta.
            var priorValue = value;
            // A delta can only be applied to a known value; without one the stream is out of sync.
            if (priorValue == null)
            {
                LOG.Error("Delta received before value for topic cache entry: {0}", this);

                // We can't recover from this as we have an out-of-sync delta stream
                NotifyError(fallbackStreams, onClosedStream, onClosedFallbackStream, ErrorReason.COMMUNICATION_FAILURE);
                // The value stays null here, so later deltas keep failing until a full value
                // arrives.
                return;
            }

            IBinaryDelta delta;
            try
            {
                var deltaType = data_type.DeltaType(typeof(IBinaryDelta));
                // The delta is read before the value is replaced, so a bad delta leaves the
                // retained value unchanged.
                delta = (IBinaryDelta)deltaType.ReadDelta(data.ToByteArray());

                var current = data_type.ReadValue(value);
                // value is only assigned if both reading and applying succeed; on failure the
                // previous value is kept.
                value = data_type.ToBytes(deltaType.Apply(current, delta));
            }
            catch (Exception ex) when (!ex.IsFatal())
            {
                // Nothing is delivered for this delta; subscribers get an error instead.
                LOG.Error("Failed to apply delta for topic cache entry: {0}", this);
                NotifyError(fallbackStreams, onClosedStream, onClosedFallbackStream, ErrorReason.INVALID_DATA);
                return;
            }

            // Subscribers get the raw delta bytes, the parsed delta and both the old and new
            // values.
            NotifyDelta(data, delta, priorValue, value, fallbackStreams, onClosedStream, onClosedFallbackStream);
        }

        /// <summary>
        /// Returns true if <see cref="ValueStreamProxy"/> is compatible with this entry,
        /// i.e. if it can be sent data transcoded to the <see cref="ValueStreamProxy.ValueType"/>.
        /// </summary>
        /// <param name="streamProxy">The stream proxy to check for compatiblity against.</param>
        /// <param name="spcification">The topic specification of this entry's topic.</param>
        /// <returns><c>true</c> if <paramref name="streamProxy"/> is compatible with this entry.</returns>
        protected override bool IsCompatibleStream(ValueStreamProxy streamProxy, ITopicSpecification spcification)
        {
            // The topic specification is not used here; only the data type decides compatibility.
            return IsCompatibleStream(data_type, streamProxy);
        }

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        protected override void ValueStreamOnValue(ValueStreamProxy streamProxy, string topicPath, ITopicSpecification specification, IBytes oldValue, IBytes newValue)
        {
            var targetType = streamProxy.ValueType;

            object oldObj, newObj;
            try
            {
                // The base type will determine how we read the value
                var tsBaseType = TimeSeriesEventDataTypeFactory.Create(data_type);

                // When the incoming value is a TimeSeriesEvent ->Read the incoming data and construct the event of the appropriate type
                if (IsDeserializeAsTimeSeriesEvent(data_type, streamProxy))
                {
                    // The type name picks the event value type so each event can be read and then
                    // converted to the stream's target type; any unlisted name is read as binary.
                    switch (tsBaseType.TypeName)
                    {
                        case "timeseriesevent-json":
                            // The old value is null for the first value of a topic, so no old
                            // object is produced then.
                            oldObj = (tsBaseType as TimeSeriesEventDataType<IJSON>).ReadEventValueAs(
                                targetType, 
                                oldValue != null
                                ? tsBaseType.ReadValue(oldValue) as IEvent<IJSON>
                                : null);
                            newObj = (tsBaseType as TimeSeriesEventDataType<IJSON>).ReadEventValueAs(
                                targetType,
                                tsBaseType.ReadValue(newValue) as IEvent<IJSON>);
                            break;
                        case "timeseriesevent-record_v2":
                            oldObj = (tsBaseType as TimeSeriesEventDataType<IRecordV2>).ReadEventValueAs(
                                targetType,
                                oldValue != null
                                ? tsBaseType.ReadValue(oldValue) as IEvent<IRecordV2>
                                : null);
                            newObj = (tsBaseType as TimeSeriesEventDataType<IRecordV2>).ReadEventValueAs(
                                targetType,
                                tsBaseType.ReadValue(newValue) as IEvent<IRecordV2>);
                            break;
                        case "timeseriesevent-string":
                            oldObj = (tsBaseType as TimeSeriesEventDataType<string>).ReadEventValueAs(
                                targetType,
                                oldValue != null
                                ? tsBaseType.ReadValue(oldValue) as IEvent<string>
                                : null);
                            newObj = (tsBaseType as TimeSeriesEventDataType<string>).ReadEventValueAs(
                                targetType,
                                tsBaseType.ReadValue(newValue) as IEvent<string>);
                            break;
                        case "timeseriesevent-int64":
                            oldObj = (tsBaseType as TimeSeriesEventDataType<long?>).ReadEventValueAs(
                                targetType,
                                oldValue != null
                                ? tsBaseType.ReadValue(oldValue) as IEvent<long?>
                                : null);
                            newObj = (tsBaseType as TimeSeriesEventDataType<long?>).ReadEventValueAs(
                                targetType,
                                tsBaseType.ReadValue(newValue) as IEvent<long?>);
                            break;
                        case "timeseriesevent-double":
                            oldObj = (tsBaseType as TimeSeriesEventDataType<double?>).ReadEventValueAs(
                                targetType,
                                oldValue != null
                                ? tsBaseType.ReadValue(oldValue) as IEvent<double?>
                                : null);
                            newObj = (tsBaseType as TimeSeriesEventDataType<double?>).ReadEventValueAs(
                                targetType,
                                tsBaseType.ReadValue(newValue) as IEvent<double?>);
                            break;
                        default:
                            oldObj = (tsBaseType as TimeSeriesEventDataType<IBinary>).ReadEventValueAs(
                                targetType,
                                oldValue != null
                                ? tsBaseType.ReadValue(oldValue) as IEvent<IBinary>
                                : null);
                            newObj = (tsBaseType as TimeSeriesEventDataType<IBinary>).ReadEventValueAs(
                                targetType,
                                tsBaseType.ReadValue(newValue) as IEvent<IBinary>);
                            break;
                    }
                }
                else 
                {
                    // A time series event stream reads the value using the data type of its event values
                    if (streamProxy.GetType().IsGenericType
                        && streamProxy.GetType().GetGenericTypeDefinition() == typeof(TimeSeriesEventStreamProxy<>))
                    {
                        // Its important we use the right data type
                        IDataType valueDataType;
                        // The event value type comes from the stream's own generic argument, not
                        // from this entry's data type.
                        if (streamProxy is TimeSeriesEventStreamProxy<IJSON> jsonProxy)
                        {
                            valueDataType = data_types.Get(jsonProxy.EventValueType);
                        }
                        else if (streamProxy is TimeSeriesEventStreamProxy<IRecordV2> recordProxy)
                        {
                            valueDataType = data_types.Get(recordProxy.EventValueType);
                        }
                        else if (streamProxy is TimeSeriesEventStreamProxy<string> stringProxy)
                        {
                            valueDataType = data_types.Get(stringProxy.EventValueType);
                        }
                        else if (streamProxy is TimeSeriesEventStreamProxy<long?> longProxy)
                        {
                            valueDataType = data_types.Get(longProxy.EventValueType);
                        }
                        else if (streamProxy is TimeSeriesEventStreamProxy<double?> doubleProxy)
                        {
                            valueDataType = data_types.Get(doubleProxy.EventValueType);
                        }
                        else
                        {
                            // Any event stream not matched above is assumed to carry binary event
                            // values.
                            valueDataType = data_types.Get(
                                (streamProxy as TimeSeriesEventStreamProxy<IBinary>).EventValueType);
                        }
                        var eventDataType = TimeSeriesEventDataTypeFactory.Create(valueDataType);

                        // A missing old value, as on the first value, gives a null old object
                        // rather than a read error.
                        oldObj = oldValue != null
                            ? eventDataType.ReadAs(targetType, oldValue)
                            : null;

                        newObj = eventDataType.ReadAs(targetType, newValue);
                    }
                    else
                    {
                        // For all other cases we can just use the standard conversion
                        oldObj = oldValue != null
                            ? data_type.ReadAs(targetType, oldValue)
                            : null;
                        newObj = data_type.ReadAs(targetType, newValue);
                    }
                }
            }
            catch (Exception ex) when (!ex.IsFatal())
            {
                LOG.Error(
                    ex,
                    "Failed to convert value to {0} for topic '{1}'. {2}",
                    targetType,
                    this.TopicPath,
                    ex.Message);

                // A conversion failure affects only this stream; other streams still receive the
                // value.
                streamProxy.OnError(ErrorReason.INVALID_DATA);
                return;
            }

            // Delivery happens outside the try block, so an exception thrown by the subscriber is
            // not reported as invalid data.
            streamProxy.OnValue(topicPath, specification, oldObj, newObj);
        }

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        protected override void ValueStreamOnDelta(ValueStreamProxy streamProxy, string topicPath, ITopicSpecification specification, IBinaryDelta delta, IBytes oldValue, IBytes newValue)
        {
            var targetType = streamProxy.ValueType;

            object oldObj;
            object newObj;
            try
            {
                // When the incoming value is a TimeSeriesEvent ->Read the incoming data and construct the event of the appropriate type
                if (IsDeserializeAsTimeSeriesEvent(data_type, streamProxy))
                {
                    // Unlike value delivery, a delta always has an old value, so no null check is
                    // made on it here.
                    var tsEventBaseDataType = TimeSeriesEventDataTypeFactory.Create(data_type);

                    switch (tsEventBaseDataType.TypeName)
                    {
                        case "timeseriesevent-json":
                            oldObj = (tsEventBaseDataType as TimeSeriesEventDataType<IJSON>).ReadEventValueAs(
                                targetType, 
                                tsEventBaseDataType.ReadValue(oldValue) as IEvent<IJSON>);
                            newObj = (tsEventBaseDataType as TimeSeriesEventDataType<IJSON>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(newValue) as IEvent<IJSON>);
                            break;
                        case "timeseriesevent-record_v2":
                            oldObj = (tsEventBaseDataType as TimeSeriesEventDataType<IRecordV2>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(oldValue) as IEvent<IRecordV2>);
                            newObj = (tsEventBaseDataType as TimeSeriesEventDataType<IRecordV2>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(newValue) as IEvent<IRecordV2>);
                            break;
                        case "timeseriesevent-string":
                            oldObj = (tsEventBaseDataType as TimeSeriesEventDataType<string>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(oldValue) as IEvent<string>);
                            newObj = (tsEventBaseDataType as TimeSeriesEventDataType<string>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(newValue) as IEvent<string>);
                            break;
                        case "timeseriesevent-int64":
                            oldObj = (tsEventBaseDataType as TimeSeriesEventDataType<long?>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(oldValue) as IEvent<long?>);
                            newObj = (tsEventBaseDataType as TimeSeriesEventDataType<long?>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(newValue) as IEvent<long?>);
                            break;
                        case "timeseriesevent-double":
                            oldObj = (tsEventBaseDataType as TimeSeriesEventDataType<double?>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(oldValue) as IEvent<double?>);
                            newObj = (tsEventBaseDataType as TimeSeriesEventDataType<double?>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(newValue) as IEvent<double?>);
                            break;
                        default:
                            oldObj = (tsEventBaseDataType as TimeSeriesEventDataType<IBinary>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(oldValue) as IEvent<IBinary>);
                            newObj = (tsEventBaseDataType as TimeSeriesEventDataType<IBinary>).ReadEventValueAs(
                                targetType,
                                tsEventBaseDataType.ReadValue(newValue) as IEvent<IBinary>);
                            break;
                    }
                }
                else
                {
                    // A time series event stream reads the value using the data type of its event values
                    if (streamProxy.GetType().IsGenericType
                        && streamProxy.GetType().GetGenericTypeDefinition() == typeof(TimeSeriesEventStreamProxy<>))
                    {
                        // Its important we use the right data type
                        IDataType valueDataType;
                        if (streamProxy is TimeSeriesEventStreamProxy<IJSON> jsonProxy)
                        {
                            valueDataType = data_types.Get(jsonProxy.EventValueType);
                        }
                        else if (streamProxy is TimeSeriesEventStreamProxy<IRecordV2> recordProxy)
                        {
                            valueDataType = data_types.Get(recordProxy.EventValueType);
                        }
                        else if (streamProxy is TimeSeriesEventStreamProxy<string> stringProxy)
                        {
                            valueDataType = data_types.Get(stringProxy.EventValueType);
                        }
                        else if (streamProxy is TimeSeriesEventStreamProxy<long?> longProxy)
                        {
                            valueDataType = data_types.Get(longProxy.EventValueType);
                        }
                        else if (streamProxy is TimeSeriesEventStreamProxy<double?> doubleProxy)
                        {
                            valueDataType = data_types.Get(doubleProxy.EventValueType);
                        }
                        else
                        {
                            valueDataType = data_types.Get(
                                (streamProxy as TimeSeriesEventStreamProxy<IBinary>).EventValueType);
                        }
                        var eventDataType = TimeSeriesEventDataTypeFactory.Create(valueDataType);

                        // Both values are read again in full; the delta itself is passed through
                        // without conversion.
                        oldObj = eventDataType.ReadAs(targetType, oldValue);
                        newObj = eventDataType.ReadAs(targetType, newValue);
                    }
                    else
                    {
                        // For all other cases we can just use the standard conversion
                        oldObj = data_type.ReadAs(targetType, oldValue);
                        newObj = data_type.ReadAs(targetType, newValue);
                    }
                }
            }
            catch (Exception ex) when (!ex.IsFatal())
            {
                LOG.Error(
                    ex,
                    "Failed to convert value to {0} for topic '{1}'. {2}",
                    targetType,
                    this.TopicPath,
                    ex.Message);

                // Only this stream gets the error; the entry keeps its updated value.
                streamProxy.OnError(ErrorReason.INVALID_DATA);
                return;
            }

            // Delivery is outside the try block so subscriber exceptions are not turned into
            // invalid data errors.
            streamProxy.OnDelta(topicPath, specification, delta, oldObj, newObj);
        }
    }
}
