using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Exception;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Topics.Update.Streams;
using EvteNex.ClientInterface.V4StackClient.Session;
using static EvteNex.ClientInterface.Client.Topics.TopicType;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// Implementation of the topic update feature.
    /// </summary>
    internal sealed class TopicUpdateFeature : Feature, ITopicUpdate
    {
        /// <summary>
        /// The available data types.
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// The service for setting the value of a topic.
        /// </summary>
        private readonly IServiceReference setTopicService;

        /// <summary>
        /// The service for adding and setting a topic.
        /// </summary>
        private readonly IServiceReference addAndSetTopicService;

        /// <summary>
        /// A factory for creating update streams.
        /// </summary>
        private readonly UpdateStreamFactory updateStreamFactory;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The session to which the feature applies.</param>
        /// <param name="internalSession">An internal interface to the session.</param>
        /// <param name="dataTypes">The available data types.</param>
        public TopicUpdateFeature(
            ISession session,
            IInternalSession internalSession,
            IDataTypes dataTypes)
            : base(session, internalSession)
        {
            // Data types are checked for null here, before the service lookups, because every
            // later set, add and stream call resolves its value type through them.
            this.dataTypes = dataTypes ?? throw new ArgumentNullException(nameof(dataTypes));

            var serviceLocator = internalSession.ServiceLocator;
            this.setTopicService = serviceLocator.ObtainService(StandardServices.SET_TOPIC);
            this.addAndSetTopicService = serviceLocator.ObtainService(StandardServices.ADD_AND_SET_TOPIC);
            // The stream factory shares the same service locator and data types, so update streams
            // encode values the same way as the direct set calls.
            this.updateStreamFactory = new UpdateStreamFactory(serviceLocator, dataTypes);
        }


        /// <see cref="ITopicUpdate.SetAsync{TValue}(string, TValue)"/>
        public Task<object> SetAsync<TValue>(string path, TValue value)
        {
            // Each shorter overload fills in defaults (no cancellation, Unconstrained.Instance)
            // and ends in the full overload, which alone does validation.
            return SetAsync(path, value, CancellationToken.None);
        }

        /// <see cref="ITopicUpdate.SetAsync{TValue}(string, TValue, CancellationToken)"/>
        /// <exception cref="ConnectionException">
        /// There was an error communicating with the server.
        /// </exception>
        /// <exception cref="OperationCancelledException">
        /// The specified <paramref name="cancellationToken"/> was cancelled.
        /// </exception>
        public Task<object> SetAsync<TValue>(string path, TValue value, CancellationToken cancellationToken)
        {
            return SetAsync(path, value, Unconstrained.Instance, cancellationToken);
        }

        /// <see cref="ITopicUpdate.SetAsync{TValue}(string, TValue, IUpdateConstraint)"/>
        /// <exception cref="ConnectionException">
        /// There was an error communicating with the server.
        /// </exception>
        public Task<object> SetAsync<TValue>(
            string path,
            TValue value,
            IUpdateConstraint constraint)
        {
            return SetAsync(path, value, constraint, CancellationToken.None);
        }

        /// <see cref="ITopicUpdate.SetAsync{TValue}(string, TValue, IUpdateConstraint, CancellationToken)"/>
        /// <exception cref="ConnectionException">
        /// There was an error communicating with the server.
        /// </exception>
        /// <exception cref="OperationCancelledException">
        /// The specified <paramref name="cancellationToken"/> was cancelled.
        /// </exception>
        public Task<object> SetAsync<TValue>(
            string path,
            TValue value,
            IUpdateConstraint constraint,
            CancellationToken cancellationToken)
        {
            // Arguments are checked before any encoding, so a null path or constraint fails at
            // once without a request being sent.
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (constraint == null)
            {
                throw new ArgumentNullException(nameof(constraint));
            }

            // The data type is looked up from TValue, not from the runtime type of value, so a
            // null value still resolves to a data type.
            var dataType = this.dataTypes.Get<TValue>();
            // Null is rejected only for value types whose data type cannot represent it; where
            // AllowsNullValue holds, null is passed on to ToBytes.
            if (!(UpdateUtilities.AllowsNullValue<TValue>()) && value == null)
            {
                throw new ArgumentNullException(
                    nameof(value),
                    $"A null value is only valid for int64, double or string topics.");
            }

            var bytes = dataType.ToBytes(value);
            // The topic type is derived from the data type's name and sent with the bytes, so the
            // server can compare it against the existing topic's type.
            var topicType = UpdateUtilities.GetTopicTypeFromTypeName(dataType.TypeName);

            // The request carries the constraint; the returned task completes with the server's
            // reply and is cancelled through the given token.
            return this.setTopicService.SendRequestAsync<object>(
                new SetTopicRequest(path, topicType, bytes, constraint),
                cancellationToken);
        }

        /// <see cref="ITopicUpdate.AddAndSetAsync{TValue}(string, Client.Topics.Details.ITopicSpecification, TValue)"/>
        /// <exception cref="ConnectionException">
        /// There was an error communicating with the server.
        /// </exception>
        public Task<TopicCreationResult> AddAndSetAsync<TValue>(
            string path,
            ITopicSpecification specification,
            TValue value)
        {
            return AddAndSetAsync(path, specification, value, CancellationToken.None);
        }

        /// <see cref="ITopicUpdate.AddAndSetAsync{TValue}(string, Client.Topics.Details.ITopicSpecification, TValue, CancellationToken)"/>
        /// <exception cref="ConnectionException">
        /// There was an error communicating with the server.
        /// </exception>
        /// <exception cref="OperationCancelledException">
        /// The specified <paramref name="cancellationToken"/> was cancelled.
        /// </exception>
        public Task<TopicCreationResult> AddAndSetAsync<TValue>(
            string path,
            ITopicSpecification specification,
            TValue value,
            CancellationToken cancellationToken)
        {
            return AddAndSetAsync(path, specification, value, Unconstrained.Instance, cancellationToken);
        }

        /// <see cref="ITopicUpdate.AddAndSetAsync{TValue}(string, Client.Topics.Details.ITopicSpecification, TValue, IUpdateConstraint)"/>
        /// <exception cref="ConnectionException">
        /// There was an error communicating with the server.
        /// </exception>
        public Task<TopicCreationResult> AddAndSetAsync<TValue>(
            string path,
            ITopicSpecification specification,
            TValue value,
            IUpdateConstraint constraint)
        {
            return AddAndSetAsync(path, specification, value, constraint, CancellationToken.None);
        }

        /// <see cref="ITopicUpdate.AddAndSetAsync{TValue}(string, Client.Topics.Details.ITopicSpecification, TValue, IUpdateConstraint, CancellationToken)"/>
        /// <exception cref="ConnectionException">
        /// There was an error communicating with the server.
        /// </exception>
        /// <exception cref="OperationCancelledException">
        /// The specified <paramref name="cancellationToken"/> was cancelled.
        /// </exception>
        public async Task<TopicCreationResult> AddAndSetAsync<TValue>(
            string path,
            ITopicSpecification specification,
            TValue value,
            IUpdateConstraint constraint,
            CancellationToken cancellationToken)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (specification == null)
            {
                throw new ArgumentNullException(nameof(specification));
            }

            if (constraint == null)
            {
                throw new ArgumentNullException(nameof(constraint));
            }

            var dataType = this.dataTypes.Get<TValue>();
            // The value's topic type must equal the specification's type; a mismatch is thrown
            // here rather than creating a topic whose value cannot be decoded.
            var valueTopicType = UpdateUtilities.GetTopicTypeFromTypeName(dataType.TypeName);
            if (valueTopicType != specification.Type)
            {
                throw new ArgumentException("The specification and value have different data types.");
            }

            // This null check comes after the type comparison, so a type mismatch is reported in
            // preference to a null value.
            if (!(UpdateUtilities.AllowsNullValue<TValue>()) && value == null)
            {
                throw new ArgumentNullException(
                    nameof(value),
                    $"A null value is only valid for int64, double or string topics.");
            }

            var bytes = dataType.ToBytes(value);
            var request = new AddAndSetTopicRequest(path, specification, bytes, constraint);
            // The server replies with an AddTopicResult, which is cast to the public
            // TopicCreationResult; ConfigureAwait(false) keeps the continuation off the caller's
            // context.
            return (TopicCreationResult)await this.addAndSetTopicService.SendRequestAsync<AddTopicResult>(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <see cref="ITopicUpdate.CreateUpdateStream{TValue}(string)"/>
        public IUpdateStream<TValue> CreateUpdateStream<TValue>(string path)
        {
            return CreateUpdateStream<TValue>(path, Unconstrained.Instance);
        }

        /// <see cref="ITopicUpdate.CreateUpdateStream{TValue}(string, IUpdateConstraint)"/>
        public IUpdateStream<TValue> CreateUpdateStream<TValue>(string path, IUpdateConstraint constraint)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (constraint == null)
            {
                throw new ArgumentNullException(nameof(constraint));
            }

            // Only the arguments are checked here; the data type and topic type are resolved
            // inside the factory.
            return this.updateStreamFactory.CreateUpdateStream<TValue>(path, constraint);
        }

        /// <see cref="ITopicUpdate.CreateUpdateStream{TValue}(string, ITopicSpecification)"/>
        public IUpdateStream<TValue> CreateUpdateStream<TValue>(string path, ITopicSpecification specification)
        {
            return CreateUpdateStream<TValue>(path, specification, Unconstrained.Instance);
        }

        /// <see cref="ITopicUpdate.CreateUpdateStream{TValue}(string, ITopicSpecification, IUpdateConstraint)"/>
        public IUpdateStream<TValue> CreateUpdateStream<TValue>(
            string path,
            ITopicSpecification specification,
            IUpdateConstraint constraint)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (specification == null)
            {
                throw new ArgumentNullException(nameof(specification));
            }

            if (constraint == null)
            {
                throw new ArgumentNullException(nameof(constraint));
            }

            // This overload also carries a specification, so the factory can create the topic as
            // well as update it.
            return this.updateStreamFactory.CreateUpdateStream<TValue>(path, specification, constraint);
        }
    }
}
