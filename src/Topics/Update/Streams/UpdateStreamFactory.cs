/*
 * Builds typed update streams for a topic path. The constructor obtains seven service references
 * once, and every CreateUpdateStream call reuses them. Each call resolves the data type for TValue
 * and tries to get its binary delta type. It then packs the services into a ServiceContext, using
 * the delta service only when a delta type exists and the set service in its place otherwise. The
 * stream gets a null check and a function that produces update bytes, then a delegate stream: one
 * built on the stream alone, or, when a topic specification is given, one that also carries that
 * specification.
 */
using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Services;
using static EvteNex.ClientInterface.Services.Definition.StandardServices;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    internal class UpdateStreamFactory
    {
        private readonly IDataTypes dataTypes;
        private readonly IServiceReference createService;
        private readonly IServiceReference createAndSetService;
        private readonly IServiceReference validateService;
        private readonly IServiceReference setService;
        private readonly IServiceReference deltaService;
        private readonly IServiceReference addTopicService;
        private readonly IServiceReference addAndSetTopicService;

        public UpdateStreamFactory(IServiceLocator serviceLocator, IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes;

            createService = serviceLocator.ObtainService(CREATE_UPDATE_STREAM);
            createAndSetService = serviceLocator.ObtainService(CREATE_UPDATE_STREAM_AND_SET);
            validateService = serviceLocator.ObtainService(CHECK_UPDATE_STREAM);
            setService = serviceLocator.ObtainService(STREAM_SET_TOPIC);
            deltaService = serviceLocator.ObtainService(STREAM_APPLY_DELTA);
            addTopicService = serviceLocator.ObtainService(STREAM_ADD_TOPIC);
            addAndSetTopicService = serviceLocator.ObtainService(STREAM_ADD_AND_SET_TOPIC);
        }

        public IUpdateStream<TValue> CreateUpdateStream<TValue>(string topicPath, IUpdateConstraint updateConstraint)
        {
            var dataType = dataTypes.Get<TValue>();
            var deltaType = GetBinaryDelta<TValue>(dataType);
            // The fifth slot takes deltaService only when GetBinaryDelta returned a type, so types
            // without a binary delta reuse setService there.
            var serviceContext = new ServiceContext(createService, createAndSetService, validateService, setService,
                deltaType != null ? deltaService : setService, addTopicService, addAndSetTopicService);

            // The topic type comes from the data type's TypeName, not from any existing topic.
            var topicType = UpdateUtilities.GetTopicTypeFromTypeName(dataType.TypeName);

            var updateStream = new UpdateStream<TValue>(serviceContext, dataType, topicPath, topicType,
                updateConstraint, GetValueCheckAction<TValue>(), GetDeltaFunction(dataType, deltaType));

            // The delegate is built from the stream itself, so it can only be attached after
            // construction and must be attached before the stream is returned.
            updateStream.SetDelegateStream(new NewUpdateStream<TValue>(updateStream));
            return updateStream;
        }

        public IUpdateStream<TValue> CreateUpdateStream<TValue>(string topicPath,
            ITopicSpecification topicSpecification, IUpdateConstraint updateConstraint)
        {
            var dataType = dataTypes.Get<TValue>();
            var deltaType = GetBinaryDelta<TValue>(dataType);
            var serviceContext = new ServiceContext(createService, createAndSetService, validateService, setService,
                deltaType != null ? deltaService : setService, addTopicService, addAndSetTopicService);

            var topicType = UpdateUtilities.GetTopicTypeFromTypeName(dataType.TypeName);
            // A specification passes if its type equals the value's topic type, or if it is a time
            // series specification regardless of the value; any other combination throws.
            if (topicType != topicSpecification.Type && topicSpecification.Type != TopicType.TIME_SERIES)
            {
                throw new ArgumentException("The specification and value have different data types.");
            }

            // Passes the specification's type rather than the value-derived one, so a time series
            // specification keeps its type on the stream.
            var updateStream = new UpdateStream<TValue>(serviceContext, dataType, topicPath, topicSpecification.Type,
                updateConstraint, GetValueCheckAction<TValue>(), GetDeltaFunction(dataType, deltaType));

            // Unlike the first overload, the delegate here is also given the topic specification.
            updateStream.SetDelegateStream(new NewAddUpdateStream<TValue>(updateStream, topicSpecification));
            return updateStream;
        }

        private Action<TValue> GetValueCheckAction<TValue>()
        {
            // If UpdateUtilities allows null for TValue, the action does nothing; otherwise it
            // throws ArgumentNullException on a null value.
            return UpdateUtilities.AllowsNullValue<TValue>()
                ? _ => { }
                : new Action<TValue>(x =>
                {
                    if (x == null)
                    {
                        throw new ArgumentNullException("value", "A null value is only valid for int64, double or string topics.");
                    }
                });
        }

        private Func<TValue, TValue, IBytes> GetDeltaFunction<TValue>(IDataType<TValue> dataType, IDeltaType<TValue, IBinaryDelta> deltaType)
        {
            // With a delta type, the bytes are the encoded binary diff from the old value to the
            // new value. Without one, the old value is ignored and the new value's full encoding
            // is returned.
            return deltaType != null
                ? (Func<TValue, TValue, IBytes>)
                  ((oldValue, newValue) =>
                  {
                      var delta = deltaType.Diff(oldValue, newValue);
                      return deltaType.ToBytes(delta);
                  })
                : ((oldValue, newValue) => dataType.ToBytes(newValue));
        }

        private IDeltaType<TValue, IBinaryDelta> GetBinaryDelta<TValue>(IDataType<TValue> dataType)
        {
            // DeltaType can throw for data types with no binary delta. Non-fatal exceptions become
            // null, which the callers read as having no delta support, while exceptions that
            // IsFatal flags still propagate.
            try
            {
                return dataType.DeltaType<IBinaryDelta>();
            }
            catch (Exception ex) when (!ex.IsFatal())
            {
                // no binary delta for this type
                return null;
            }
        }
    }
}
