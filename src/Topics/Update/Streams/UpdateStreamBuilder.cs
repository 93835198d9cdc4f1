/*
 * Configures and creates update streams for a topic path. The specification, constraint and
 * delta-suppression settings live in mutable fields that persist across Build calls until Reset.
 * Each Build reads them to choose one of two paths: without a specification the topic type is
 * derived from the value's data type, and with one the specification's type is checked and used.
 * Both paths assemble a ServiceContext from service references obtained once in the constructor,
 * build an UpdateStream, and install its first delegate state.
 */
using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    internal class UpdateStreamBuilder : IUpdateStreamBuilder
    {
        private readonly IDataTypes dataTypes;

        private readonly IServiceReference createService;
        private readonly IServiceReference createAndSetService;
        private readonly IServiceReference validateService;
        private readonly IServiceReference setService;
        private readonly IServiceReference deltaService;
        private readonly IServiceReference addTopicService;
        private readonly IServiceReference addAndSetTopicService;

        private readonly TopicTypeToDataType topicTypeToDataType;

        /// <summary>
        /// A null specification makes Build take the path that derives the topic type from the data
        /// type and installs NewUpdateStream.
        /// </summary>
        private static readonly ITopicSpecification DEFAULT_SPECIFICATION = null;
        private static readonly IUpdateConstraint DEFAULT_CONSTRAINT = Unconstrained.Instance;
        private static readonly bool DEFAULT_SUPPRESS_DELTAS = false;

        /// <summary>
        /// These settings are shared by every later Build call on this instance until they are
        /// changed or reset.
        /// </summary>
        private ITopicSpecification specification = DEFAULT_SPECIFICATION;
        private IUpdateConstraint constraint = DEFAULT_CONSTRAINT;
        private bool suppressDeltas = DEFAULT_SUPPRESS_DELTAS;

        public UpdateStreamBuilder(
            IServiceLocator serviceLocator,
            IDataTypes dataTypes,
            TopicTypeToDataType topicTypeToDataType)
        {
            this.dataTypes = dataTypes;
            this.topicTypeToDataType = topicTypeToDataType;

            // The service references are looked up once here and reused by every stream this
            // builder creates.
            this.createService =
                serviceLocator.ObtainService(StandardServices.CREATE_UPDATE_STREAM);
            this.createAndSetService =
                serviceLocator.ObtainService(StandardServices.CREATE_UPDATE_STREAM_AND_SET);
            this.validateService =
                serviceLocator.ObtainService(StandardServices.CHECK_UPDATE_STREAM);
            this.setService =
                serviceLocator.ObtainService(StandardServices.STREAM_SET_TOPIC);
            this.deltaService =
                serviceLocator.ObtainService(StandardServices.STREAM_APPLY_DELTA);
            this.addTopicService =
                serviceLocator.ObtainService(StandardServices.STREAM_ADD_TOPIC);
            this.addAndSetTopicService =
                serviceLocator.ObtainService(StandardServices.STREAM_ADD_AND_SET_TOPIC);
        }

        public IUpdateStream<TValue> Build<TValue>(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            // The check happens at call time, so Specification(null) or Reset switches later
            // builds back to the path without a specification.
            return specification != null
                ? CreateUpdateStream<TValue>(
                    path,
                    specification,
                    constraint)
                : CreateUpdateStream<TValue>(path, constraint);
        }

        /// <summary>
        /// The factory given to the recoverable stream calls Build(path) each time it is invoked.
        /// It therefore uses the builder's settings at that moment, not at the time this method
        /// ran.
        /// </summary>
        public IRecoverableUpdateStream<TValue> Build<TValue>(string path, RetryStrategy strategy)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (strategy == null)
            {
                throw new ArgumentNullException(nameof(strategy));
            }

            // Wrap update stream to add recovery behaviour
            return new RecoverableUpdateStream<TValue>(() => Build<TValue>(path), strategy);
        }

        /// <seealso cref="IUpdateStreamBuilder.Constraint"/>
        public IUpdateStreamBuilder Constraint(IUpdateConstraint updateConstraint)
        {
            // Passing null clears the constraint back to Unconstrained.Instance, so the stream is
            // always given a constraint object.
            this.constraint = updateConstraint ?? Unconstrained.Instance;
            return this;
        }

        /// <inheritdoc/>
        public IUpdateStreamBuilder SuppressDeltas(bool suppressDeltas)
        {
            this.suppressDeltas = suppressDeltas;
            return this;
        }

        /// <seealso cref="IUpdateStreamBuilder.Reset"/>
        public IUpdateStreamBuilder Reset()
        {
            // Restores all three settings to the values the fields start with.
            this.specification = DEFAULT_SPECIFICATION;
            this.constraint = DEFAULT_CONSTRAINT;
            this.suppressDeltas = DEFAULT_SUPPRESS_DELTAS;

            return this;
        }

        public IUpdateStreamBuilder Specification(ITopicSpecification topicSpecification)
        {
            // Null is accepted and means no specification.
            this.specification = topicSpecification;
            return this;
        }

        /// <summary>
        /// These getters give other code in the assembly read-only access to the current settings.
        /// </summary>
        internal ITopicSpecification GetSpecification()
        {
            return this.specification;
        }

        internal IUpdateConstraint GetConstraint()
        {
            return this.constraint;
        }

        internal bool GetSuppressDeltas()
        {
            return this.suppressDeltas;
        }

        private IUpdateStream<TValue> CreateUpdateStream<TValue>(
            string topicPath,
            IUpdateConstraint updateConstraint)
        {
            var dataType = this.dataTypes.Get<TValue>();
            // This is null when the data type has no binary delta support; see GetBinaryDelta.
            var deltaType = GetBinaryDelta(dataType);

            // When there is no delta type, or deltas are suppressed, the delta slot gets the set
            // service, so updates go out as full values. This pairs with GetDeltaFunction, which
            // then returns the full serialized value.
            var serviceContext = new ServiceContext(
                this.createService,
                    this.createAndSetService,
                    this.validateService,
                    this.setService,
                    deltaType == null || this.suppressDeltas ? this.setService : this.deltaService,
                        this.addTopicService, this.addAndSetTopicService);

            // Without a specification, the topic type comes from the data type's name.
            var topicType = UpdateUtilities.GetTopicTypeFromTypeName(dataType.TypeName);

            var newUpdateStream = new UpdateStream<TValue>(
                serviceContext,
                dataType,
                topicPath,
                topicType,
                updateConstraint,
                this.GetValueCheckAction<TValue>(),
                this.GetDeltaFunction(dataType, deltaType, this.suppressDeltas));

            // The stream and its first delegate refer to each other, and the NewUpdateStream state
            // handles the stream's first operations.
            newUpdateStream.SetDelegateStream(new NewUpdateStream<TValue>(newUpdateStream));

            return newUpdateStream;
        }

        private IUpdateStream<TValue> CreateUpdateStream<TValue>(
            string topicPath,
            ITopicSpecification topicSpecification,
            IUpdateConstraint updateConstraint)
        {
            var dataType = this.dataTypes.Get<TValue>();
            var deltaType = GetBinaryDelta(dataType);

            var serviceContext = new ServiceContext(
                this.createService,
                this.createAndSetService,
                this.validateService,
                this.setService,
                deltaType == null || this.suppressDeltas ? this.setService : this.deltaService,
                this.addTopicService,
                this.addAndSetTopicService);

            var topicType = UpdateUtilities.GetTopicTypeFromTypeName(dataType.TypeName);

            // For example, a string value with a string specification passes and a string value
            // with a double specification throws. Any value with a TIME_SERIES specification
            // passes, because that type is exempt from the match.
            if (topicType != topicSpecification.Type && topicSpecification.Type != TopicType.TIME_SERIES)
            {
                throw new ArgumentException("The specification and value have different data types.");
            }

            // This stores the specification's type rather than the derived one, which differs for
            // TIME_SERIES.
            var newUpdateStream = new UpdateStream<TValue>(
                serviceContext,
                dataType,
                topicPath,
                topicSpecification.Type,
                updateConstraint,
                this.GetValueCheckAction<TValue>(),
                this.GetDeltaFunction(dataType, deltaType, this.suppressDeltas));

            // Unlike the path without a specification, this first delegate is given the
            // specification.
            newUpdateStream.SetDelegateStream(
                new NewAddUpdateStream<TValue>(newUpdateStream, topicSpecification));

            return newUpdateStream;
        }

        /// <summary>
        /// Types for which AllowsNullValue is true get a check that does nothing. For every other
        /// type, a null value throws ArgumentNullException.
        /// </summary>
        private Action<TValue> GetValueCheckAction<TValue>()
        {
            return UpdateUtilities.AllowsNullValue<TValue>()
                ? new Action<TValue>(x => { })
                : x =>
                {
                    if (x == null)
                    {
                        throw new ArgumentNullException(
                            "value", "A null value is only valid for int64, double or string topics.");
                    }
                };
        }

        /// <summary>
        /// We first bind the delta type (could be null if no delta type could be obtained)
        /// then we can compose the TValue/IBytes value delta function.
        /// </summary>
        private Func<TValue, TValue, IBytes> GetDeltaFunction<TValue>(
            IDataType<TValue> dataType,
            IDeltaType<TValue, IBinaryDelta> deltaType,
            bool suppressDeltas)
        {
            // The choice is made once, when the stream is built, so a later SuppressDeltas call
            // does not affect existing streams. Without deltas, oldValue is ignored and the full
            // bytes of newValue are returned. Otherwise old is diffed against new, and the binary
            // delta is serialized.
            return deltaType == null || suppressDeltas
                ? new Func<TValue, TValue, IBytes>((oldValue, newValue) => dataType.ToBytes(newValue))
                : new Func<TValue, TValue, IBytes>((oldValue, newValue) =>
                {
                    var runtimeDelta = deltaType.Diff(oldValue, newValue);
                    return deltaType.ToBytes(runtimeDelta);
                });
        }

        private IDeltaType<TValue, IBinaryDelta> GetBinaryDelta<TValue>(IDataType<TValue> dataType)
        {
            // Any non-fatal exception from DeltaType is treated as no binary delta support and
            // becomes null. Fatal exceptions still propagate.
            try
            {
                return dataType.DeltaType<IBinaryDelta>();
            }
            catch (Exception ex) when (!ex.IsFatal())
            {
                return null;
            }
        }
    }
}
