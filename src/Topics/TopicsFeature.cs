/*
 * Routes a session's topic operations to the server or to local stream routing. Selector strings
 * are parsed into expressions, and update values are serialised through the data-type registry.
 * Each request is sent through one service reference, which the constructor obtains once from the
 * session's service locator and keeps for the feature's lifetime. Value streams are registered
 * with and removed from the topic routing, so incoming values reach them without a server call.
 * Most operations have convenience overloads that fill in the default scope, an unconstrained
 * update or CancellationToken.None, then delegate to the fullest overload, which validates the
 * arguments and builds the request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Subscription;
using EvteNex.ClientInterface.Topics.Fetch;
using EvteNex.ClientInterface.Topics.Update;
using EvteNex.ClientInterface.Topics.Update.Streams;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.Utils;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// A <see cref="Feature"/> than can subscribe to topics using topic
    /// selectors and register <see cref="IValueStream{TValue}"/> for
    /// receiving published values.
    /// </summary>
    ///
    /// <since>6.0</since>
    internal sealed class TopicsFeature : Feature,
        ITopics,
        ITopicViews,
        ITopicUpdate
    {
        /// <summary>
        /// The default topic selection scope.
        /// </summary>
        public static readonly string DEFAULT_SELECTION_SCOPE = string.Empty;

        /// <summary>
        /// The type registry used to convert values to and from their internal representation.
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// The <see cref="ITopicSelectorParser"/> used to parse topic selectors.
        /// </summary>
        [Obsolete(
            "INTERNAL: Will be removed in a future release.",
            false)]
        private readonly ITopicSelectorParser topicSelectorParser;

        /// <summary>
        /// The subscription service.
        /// </summary>
        private readonly IServiceReference subscribeService;

        /// <summary>
        /// The unsubscribe service.
        /// </summary>
        private readonly IServiceReference unsubscribeService;

        /// <summary>
        /// The unsubscribe all service.
        /// </summary>
        private readonly IServiceReference unsubscribeAllService;

        /// <summary>
        /// The create topic view service.
        /// </summary>
        private readonly IServiceReference createTopicViewService;

        /// <summary>
        /// The remove topic view service.
        /// </summary>
        private readonly IServiceReference removeTopicViewService;

        /// <summary>
        /// The list topic views service.
        /// </summary>
        private readonly IServiceReference listTopicViewsServices;

        /// <summary>
        /// The get topic views service.
        /// </summary>
        private readonly IServiceReference getTopicViewsService;

        /// <summary>
        /// The set topic service.
        /// </summary>
        private readonly IServiceReference setTopicService;

        /// <summary>
        /// The add AND set topic service.
        /// </summary>
        private readonly IServiceReference addAndSetTopicService;

        /// <summary>
        /// The apply JSON patch service.
        /// </summary>
        private readonly IServiceReference applyJSONPatchService;

        /// <summary>
        /// The service locator.
        /// </summary>
        private readonly IServiceLocator serviceLocator;

        /// <summary>
        /// The topic routing.
        /// </summary>
        private readonly ITopicRouting topicRouting;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TopicsFeature"/> class.
         /// </summary>
        ///
        /// <param name="session">
        /// The <see cref="ISession"/> to be used to create topics.
        /// </param>
        /// <param name="internalSession">
        /// The <see cref="IInternalSession"/> to be used to create topics.
        /// </param>
        /// <param name="topicSelectorParser">
        /// The <see cref="ITopicSelectorParser"/> that will be used to parse
        /// topic selectors.
        /// </param>
        /// <param name="topicRouting">
        /// The <see cref="ITopicRouting"/> that will be used to route received messages to streams.
        /// </param>
        /// <param name="dataTypes">The IDataTypes instance to use</param>
        ///
        /// <exception cref="ArgumentNullException">
        /// If <code>dataTypes</code> is null.
        /// </exception>
        public TopicsFeature(
            ISession session,
            IInternalSession internalSession,
            ITopicSelectorParser topicSelectorParser,
            ITopicRouting topicRouting,
            IDataTypes dataTypes)
            : base(session, internalSession)
        {
            // Only dataTypes is checked for null here; the selector parser and the topic routing
            // are stored as given and are first used when a stream or subscription method runs.
            this.dataTypes =
                dataTypes ?? throw new ArgumentNullException(nameof(dataTypes));
            this.topicSelectorParser = topicSelectorParser;
            this.topicRouting = topicRouting;
            // The locator is kept in a field, not just used here, because NewUpdateStreamBuilder
            // passes it to every builder it creates.
            this.serviceLocator = internalSession.ServiceLocator;
            // Every service reference is obtained once, here, and reused by all later calls; each
            // request-sending method below sends through exactly one of these fields.
            subscribeService = serviceLocator.ObtainService(
                StandardServices.SUBSCRIBE);
            unsubscribeService = serviceLocator.ObtainService(
                StandardServices.UNSUBSCRIBE);
            unsubscribeAllService = serviceLocator.ObtainService(
                StandardServices.UNSUBSCRIBE_ALL);
            createTopicViewService = serviceLocator.ObtainService(
                StandardServices.CREATE_TOPIC_VIEW);
            removeTopicViewService = serviceLocator.ObtainService(
                StandardServices.REMOVE_TOPIC_VIEW);
            listTopicViewsServices = serviceLocator.ObtainService(
                StandardServices.LIST_TOPIC_VIEWS);
            getTopicViewsService = serviceLocator.ObtainService(
                StandardServices.GET_TOPIC_VIEW);
            setTopicService = serviceLocator.ObtainService(
                StandardServices.SET_TOPIC);
            addAndSetTopicService = serviceLocator.ObtainService(
                StandardServices.ADD_AND_SET_TOPIC);
            applyJSONPatchService = serviceLocator.ObtainService(
                StandardServices.APPLY_JSON_PATCH);

            // Built once in the constructor and exposed through a get-only property, so every read
            // of FetchRequest returns this same instance; it is given the data types, the
            // fetch-query service and the session's maximum message size.
            FetchRequest = new FetchRequest<IVoidFetch>(
                    dataTypes,
                    serviceLocator.ObtainService(
                        StandardServices.FETCH_QUERY),
                    session.Attributes.MaximumMessageSize);
        }

        /// <inheritdoc/>
        [Obsolete(
            "INTERNAL: Will be removed in a future release.",
            false)]
        public void AddStream<TValue>(
            ITopicSelector selector,
            IValueStream<TValue> stream)
        {
            // Both arguments are checked before the cast below, so a null argument gives
            // ArgumentNullException. Registration goes through the routing cast to
            // IStreamRegistry; if the routing object does not implement that interface, the cast
            // throws InvalidCastException.
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            ((IStreamRegistry) topicRouting).AddStream(selector, stream);
        }

        /// <inheritdoc/>
        public void AddStream<TValue>(string topics, IValueStream<TValue> stream)
        {
            // ParseTopics throws ArgumentNullException on null and turns any parse failure into
            // ArgumentException, so a bad selector string is reported as an argument error before
            // the selector overload is reached.
            AddStream<TValue>(ParseTopics(topics), stream);
        }

        /// <inheritdoc/>
        public void AddFallbackStream<TValue>(IValueStream<TValue> stream)
        {
            // A fallback stream is registered without a selector, so only the stream itself needs
            // a null check before it is passed to the registry.
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            ((IStreamRegistry) topicRouting).AddFallbackStream(stream);
        }

        /// <inheritdoc/>
        [Obsolete(
            "INTERNAL: Will be removed in a future release.",
            false)]
        public void AddTimeSeriesStream<TValue>(
            ITopicSelector selector,
            IValueStream<Client.Features.TimeSeries.IEvent<TValue>> stream)
        {
            // Same checks and cast as AddStream, but the stream receives time series events
            // (IEvent of TValue) and is registered through AddTimeSeriesStream.
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            ((IStreamRegistry) topicRouting)
                .AddTimeSeriesStream(selector, stream);
        }

        /// <inheritdoc/>
        public void AddTimeSeriesStream<TValue>(
            string topics,
            IValueStream<Client.Features.TimeSeries.IEvent<TValue>> stream)
        {
            // Parses with ParseTopics, like the string AddStream, so null and malformed selectors
            // fail the same way there.
            AddTimeSeriesStream<TValue>(ParseTopics(topics), stream);
        }

        /// <inheritdoc/>
        public void RemoveStream(Client.Callbacks.IStream stream)
        {
            // The only check is for null; unlike the Add methods, removal calls ITopicRouting
            // directly, with no cast to IStreamRegistry.
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            topicRouting.RemoveStream(stream);
        }

        /// <inheritdoc/>
        [Obsolete(
            "INTERNAL: Will be removed in a future release.")]
        public Task<object> SubscribeAsync(ITopicSelector selector)
        {
            // The overloads without a scope pass DEFAULT_SELECTION_SCOPE, and those without a
            // token pass CancellationToken.None, so all four selector overloads end in the one
            // that takes both.
            return SubscribeAsync(
                selector,
                DEFAULT_SELECTION_SCOPE,
                CancellationToken.None);
        }

        /// <inheritdoc/>
        [Obsolete(
            "INTERNAL: Will be removed in a future release.")]
        public Task<object> SubscribeAsync(
            ITopicSelector selector,
            CancellationToken cancellationToken)
        {
            return SubscribeAsync(
                selector,
                DEFAULT_SELECTION_SCOPE,
                cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> SubscribeAsync(
            ITopicSelector selector,
            string scope)
        {
            return SubscribeAsync(selector, scope, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<object> SubscribeAsync(
            ITopicSelector selector,
            string scope,
            CancellationToken cancellationToken)
        {
            // The selector is converted with AsInternalSelector and only its Expression string
            // goes into the request. The scope passes through ValidateSelectionScope before
            // anything is sent, so any exception that call raises reaches the caller before any
            // request goes out.
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            var request = new TopicSelectionRequest(
                topicSelectorParser.AsInternalSelector(selector).Expression,
                ClientUtils.ValidateSelectionScope(scope));

            // The service task is returned without being awaited. The method is not async, so the
            // argument exception above is thrown directly to the caller instead of being stored in
            // the returned task.
            return subscribeService
                .SendRequestAsync<object>(request, cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> SubscribeAsync(string topics)
        {
            return SubscribeAsync(
                topics,
                DEFAULT_SELECTION_SCOPE,
                CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<object> SubscribeAsync(
            string topics,
            CancellationToken cancellationToken)
        {
            return SubscribeAsync(
                topics,
                DEFAULT_SELECTION_SCOPE,
                cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> SubscribeAsync(string topics, string scope)
        {
            return SubscribeAsync(topics, scope, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<object> SubscribeAsync(
            string topics,
            string scope,
            CancellationToken cancellationToken)
        {
            // The string overloads call Parse directly, not ParseTopics, so a malformed selector
            // surfaces as whatever exception Parse raises, without being wrapped in
            // ArgumentException.
            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }

            var request = new TopicSelectionRequest(
                topicSelectorParser.Parse(topics).Expression,
                ClientUtils.ValidateSelectionScope(scope));

            // As with the selector overload, the request holds only the parsed expression and the
            // validated scope, and the task is returned unawaited.
            return subscribeService
                .SendRequestAsync<object>(request, cancellationToken);
        }

        /// <inheritdoc/>
        [Obsolete(
            "INTERNAL: Will be removed in a future release.")]
        public Task<object> UnsubscribeAsync(ITopicSelector selector)
        {
            // The unsubscribe overloads mirror the subscribe ones: missing scopes become
            // DEFAULT_SELECTION_SCOPE and missing tokens become CancellationToken.None.
            return UnsubscribeAsync(
                selector,
                DEFAULT_SELECTION_SCOPE,
                CancellationToken.None);
        }

        /// <inheritdoc/>
        [Obsolete(
            "INTERNAL: Will be removed in a future release.")]
        public Task<object> UnsubscribeAsync(
            ITopicSelector selector,
            CancellationToken cancellationToken)
        {
            return UnsubscribeAsync(
                selector,
                DEFAULT_SELECTION_SCOPE,
                cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAsync(
            ITopicSelector selector,
            string scope)
        {
            return UnsubscribeAsync(selector, scope, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAsync(
            ITopicSelector selector,
            string scope,
            CancellationToken cancellationToken)
        {
            // The request is built exactly as for subscribing; only the target service differs, so
            // one TopicSelectionRequest type serves both directions.
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            var request = new TopicSelectionRequest(
                topicSelectorParser.AsInternalSelector(selector).Expression,
                ClientUtils.ValidateSelectionScope(scope));

            return unsubscribeService
                .SendRequestAsync<object>(request, cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAsync(string topics)
        {
            return UnsubscribeAsync(
                topics,
                DEFAULT_SELECTION_SCOPE,
                CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAsync(
            string topics,
            CancellationToken cancellationToken)
        {
            return UnsubscribeAsync(
                topics,
                DEFAULT_SELECTION_SCOPE,
                cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAsync(string topics, string scope)
        {
            return UnsubscribeAsync(topics, scope, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAsync(
            string topics,
            string scope,
            CancellationToken cancellationToken)
        {
            // String form: parsed with Parse, not ParseTopics, and thrown synchronously because
            // the method is not async.
            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }

            var request = new TopicSelectionRequest(
                topicSelectorParser.Parse(topics).Expression,
                ClientUtils.ValidateSelectionScope(scope));

            return unsubscribeService
                .SendRequestAsync<object>(request, cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAllScopesAsync(
            ITopicSelector selector)
        {
            // No scope is taken here because the request clears the selection in every scope, so
            // only the token is filled in.
            return UnsubscribeAllScopesAsync(
                selector,
                CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAllScopesAsync(
            ITopicSelector selector,
            CancellationToken cancellationToken)
        {
            // The selector is reduced to its expression string and handed to the string overload,
            // which parses that string again with Parse. For example, selector S becomes
            // AsInternalSelector(S).Expression, then Parse of that expression gives the expression
            // placed in the UnsubscribeAllRequest.
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            return UnsubscribeAllScopesAsync(
                topicSelectorParser.AsInternalSelector(selector).Expression,
                cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> UnsubscribeAllScopesAsync(string topics) =>
            UnsubscribeAllScopesAsync(topics, CancellationToken.None);

        /// <inheritdoc/>
        public async Task<object> UnsubscribeAllScopesAsync(
            string topics,
            CancellationToken cancellationToken)
        {
            // This overload is async, unlike the subscribe and unsubscribe ones, so the null check
            // and any exception from Parse are stored in the returned task rather than thrown at
            // the call.
            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }

            var request = new UnsubscribeAllRequest(
                topicSelectorParser.Parse(topics).Expression);

            return await unsubscribeAllService
                .SendRequestAsync<object>(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Used only by the string overloads of AddStream and AddTimeSeriesStream, so those two
        /// report parse failures as argument errors.
        /// </summary>
        private IInternalTopicSelector ParseTopics(string topics)
        {
            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }
            // Any exception from Parse, of any type, is rethrown as ArgumentException, with the
            // original as the inner exception so its detail is kept.
            try
            {
                return topicSelectorParser.Parse(topics);
            }
            catch (Exception e)
            {
                throw new ArgumentException(
                    "The provided string was not a valid topic selector.",
                    nameof(topics),
                    e);
            }
        }

        /// <inheritdoc/>
        public async Task<ITopicView> CreateTopicViewAsync(
            string name,
            string specification,
            CancellationToken cancellationToken)
        {
            // Null checks come before the length check, which reads name.Length. An empty name is
            // rejected, but the specification is checked only for null.
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (specification == null)
            {
                throw new ArgumentNullException(nameof(specification));
            }

            if (name.Length == 0)
            {
                throw new ArgumentException(nameof(name));
            }

            // Name and specification travel together as one NamedTopicViewSpecification, and the
            // reply is read as a CreateTopicViewResult.
            var response = await createTopicViewService
                .SendRequestAsync<CreateTopicViewResult>(
                    new NamedTopicViewSpecification(name, specification),
                    cancellationToken)
                .ConfigureAwait(false);

            // An invalid specification comes back as a normal reply with a list of errors, not as
            // a faulted task. Any non-empty list becomes an InvalidTopicViewException carrying
            // those errors, so View is returned only when the list is empty.
            var errors = response.Errors;
            if(errors.Count > 0)
            {
                throw new InvalidTopicViewException(
                    "Creation of Topic View failed.",
                    errors);
            }
            return response.View;
        }

        /// <inheritdoc/>
        public Task<ITopicView> CreateTopicViewAsync(
            string name,
            string specification)
        {
            return CreateTopicViewAsync(
                name,
                specification,
                CancellationToken.None);
        }

        /// <inheritdoc/>
        public async Task<IReadOnlyCollection<ITopicView?>>
            ListTopicViewsAsync(CancellationToken cancellationToken)
        {
            // The list service takes no arguments, so null is sent as the request body.
            var response = await listTopicViewsServices
                .SendRequestAsync<ListTopicViewsResult>(
                    null,
                    cancellationToken)
                .ConfigureAwait(false);

            // The collection is returned as received; its element type allows null entries.
            return response.Views;
        }

        /// <inheritdoc/>
        public Task<IReadOnlyCollection<ITopicView?>> ListTopicViewsAsync()
        {
            return ListTopicViewsAsync(CancellationToken.None);
        }

        /// <inheritdoc/>
        public async Task<ITopicView?> GetTopicViewAsync(
            string name,
            CancellationToken cancellationToken)
        {
            // Same name validation as CreateTopicViewAsync. Since the method is async, these
            // exceptions are carried by the returned task.
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (name.Length == 0)
            {
                throw new ArgumentException(nameof(name));
            }

            // The name string is the whole request. The reply's View is returned unchanged and, by
            // its type, may be null.
            var response = await getTopicViewsService
                .SendRequestAsync<GetTopicViewResult>(name, cancellationToken)
                .ConfigureAwait(false);

            return response.View;
        }

        /// <inheritdoc/>
        public Task<ITopicView?> GetTopicViewAsync(string name)
        {
            return GetTopicViewAsync(name, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<object> RemoveTopicViewAsync(
            string name,
            CancellationToken cancellationToken)
        {
            // The same name validation again, but this method is not async, so the exceptions are
            // thrown directly to the caller.
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (name.Length == 0)
            {
                throw new ArgumentException(nameof(name));
            }

            // The name is sent as the request, and the service task is returned without being
            // awaited.
            return removeTopicViewService
                .SendRequestAsync<object>(name, cancellationToken);
        }

        /// <inheritdoc/>
        public Task<object> RemoveTopicViewAsync(string name)
        {
            return RemoveTopicViewAsync(name, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> SetAsync<TValue>(string path, TValue value)
        {
            // The overloads without a constraint use Update.Unconstrained.Instance, and those
            // without a token use CancellationToken.None, so every set ends in the four-argument
            // overload.
            return SetAsync<TValue>(path, value, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> SetAsync<TValue>(
            string path,
            TValue value,
            CancellationToken cancellationToken)
        {
            return SetAsync(
                path,
                value,
                Update.Unconstrained.Instance,
                cancellationToken);
        }

        /// <inheritdoc />
        public Task<object> SetAsync<TValue>(
            string path,
            TValue value,
            IUpdateConstraint constraint)
        {
            return SetAsync(
                path,
                value,
                constraint,
                CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> SetAsync<TValue>(
            string path,
            TValue value,
            IUpdateConstraint constraint,
            CancellationToken cancellationToken)
        {
            // Path and constraint are checked first. The value cannot be checked for null until
            // the data type is known, so that check follows the lookup.
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (constraint == null)
            {
                throw new ArgumentNullException(nameof(constraint));
            }

            // The data type is chosen from the static type argument TValue, not from the runtime
            // type of value, so a value passed as object looks up the data type registered for
            // object.
            var dataType = dataTypes.Get<TValue>();

            // Whether null is accepted depends only on TValue. A disallowed null is rejected here,
            // before ToBytes is called.
            if (!Update.UpdateUtilities.AllowsNullValue<TValue>() && value == null)
            {
                throw new ArgumentNullException(
                    nameof(value),
                    $"A null value is only valid for int64, double or string topics.");
            }

            // The value is serialised on the client, so the request carries bytes rather than the
            // typed value.
            IBytes serialised = dataType.ToBytes(value);

            // The topic type sent with the request comes from the data type's name, so it is set
            // by TValue and not by the existing topic.
            var topicType = UpdateUtilities.GetTopicTypeFromTypeName(
                dataType.TypeName);

            // Not async, so exceptions from the checks, the data-type lookup and ToBytes are
            // thrown synchronously; only the send itself is represented by the task.
            return setTopicService.SendRequestAsync<object>(
                new SetTopicRequest(path, topicType, serialised, constraint),
                cancellationToken);
        }

        /// <inheritdoc />
        public Task<TopicCreationResult> AddAndSetAsync<TValue>(
            string path,
            ITopicSpecification specification,
            TValue value)
        {
            // These overloads fill in Update.Unconstrained.Instance and CancellationToken.None,
            // then delegate to the five-argument form.
            return AddAndSetAsync(
                path,
                specification,
                value,
                CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<TopicCreationResult> AddAndSetAsync<TValue>(
            string path,
            ITopicSpecification specification,
            TValue value,
            CancellationToken cancellationToken)
        {
            return AddAndSetAsync(
                path,
                specification,
                value,
                Update.Unconstrained.Instance,
                cancellationToken);
        }

        /// <inheritdoc />
        public Task<TopicCreationResult> AddAndSetAsync<TValue>(
            string path,
            ITopicSpecification specification,
            TValue value,
            IUpdateConstraint constraint)
        {
            return AddAndSetAsync(
                path,
                specification,
                value,
                constraint,
                CancellationToken.None);
        }

        /// <inheritdoc />
        public async Task<TopicCreationResult> AddAndSetAsync<TValue>(
            string path,
            ITopicSpecification specification,
            TValue value,
            IUpdateConstraint constraint,
            CancellationToken cancellationToken)
        {
            // This method is async, so every argument exception below, including the type
            // mismatch, reaches the caller through the returned task.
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

            // The topic type implied by TValue is worked out first, so it can be compared with the
            // specification before anything is serialised.
            var dataType = dataTypes.Get<TValue>();
            var topicType = UpdateUtilities.GetTopicTypeFromTypeName(
                dataType.TypeName);

            // The value's topic type must equal the specification's type unless the specification
            // is TIME_SERIES, which skips this check. For example, a TIME_SERIES specification
            // accepts any TValue here, while a specification whose type differs from the one
            // derived from TValue throws ArgumentException.
            if ( topicType != specification.Type &&
                specification.Type != TopicType.TIME_SERIES)
            {
                throw new ArgumentException(
                    "The specification and value have different data types.");
            }

            // The null check runs after the type check, so a mismatched type is reported even when
            // the value is also null.
            if (!Update.UpdateUtilities.AllowsNullValue<TValue>() && value == null)
            {
                throw new ArgumentNullException(
                    nameof(value),
                    "A null value is only valid for int64, double or string topics.");
            }

            IBytes serialised = dataType.ToBytes(value);

            var request =
                new AddAndSetTopicRequest(
                    path,
                    specification,
                    serialised,
                    constraint);

            // The service reply is read as an AddTopicResult and cast to the TopicCreationResult
            // that the interface returns.
            return (TopicCreationResult) await addAndSetTopicService
                .SendRequestAsync<AddTopicResult>(
                    request,
                    cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public IUpdateStream<TValue> CreateUpdateStream<TValue>(string path)
        {
            // An update stream without a specification is built with
            // Update.Unconstrained.Instance.
            return CreateUpdateStream<TValue>(path, Update.Unconstrained.Instance);
        }

        /// <inheritdoc />
        public IUpdateStream<TValue> CreateUpdateStream<TValue>(
            string path,
            IUpdateConstraint constraint)
        {
            // After the checks, a fresh builder is created for each call, so the constraint or
            // specification set for one stream never carries over to another.
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (constraint == null)
            {
                throw new ArgumentNullException(nameof(constraint));
            }

            return NewUpdateStreamBuilder()
                .Constraint(constraint)
                .Build<TValue>(path);
        }
        
        /// <inheritdoc />

        public IUpdateStream<TValue> CreateUpdateStream<TValue>(
            string path,
            ITopicSpecification specification)
        {
            // With a specification but no constraint, this also uses
            // Update.Unconstrained.Instance.
            return CreateUpdateStream<TValue>(
                path,
                specification,
                Update.Unconstrained.Instance);
        }

        /// <inheritdoc />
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

            // The same as the overload without a specification, except the builder is also given
            // the specification before Build is called with the path.
            return NewUpdateStreamBuilder()
                .Constraint(constraint)
                .Specification(specification)
                .Build<TValue>(path);
        }

        /// <inheritdoc />
        public IUpdateStreamBuilder NewUpdateStreamBuilder()
        {
            // Each call returns a new builder that shares this feature's service locator and data
            // types, plus a new TopicTypeToDataType.
            return new UpdateStreamBuilder(
                serviceLocator,
                dataTypes,
                new TopicTypeToDataType());
        }
        
        /// <inheritdoc />
        public IFetchRequest FetchRequest { get; }

        /// <inheritdoc />
        public Task<IJSONPatchResult> ApplyJSONPatchAsync(
            string path,
            string patch)
        {
            // The JSON patch overloads fill in Update.Unconstrained.Instance and
            // CancellationToken.None as needed, then delegate to the four-argument form.
            return ApplyJSONPatchAsync(
                path,
                patch,
                Update.Unconstrained.Instance,
                CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<IJSONPatchResult> ApplyJSONPatchAsync(
            string path,
            string patch,
            CancellationToken cancellationToken)
        {
            return ApplyJSONPatchAsync(
                path,
                patch,
                Update.Unconstrained.Instance,
                cancellationToken);
        }

        /// <inheritdoc />
        public Task<IJSONPatchResult> ApplyJSONPatchAsync(
            string path,
            string patch,
            IUpdateConstraint constraint)
        {
            return ApplyJSONPatchAsync(
                path,
                patch,
                constraint,
                CancellationToken.None);
        }

        /// <inheritdoc />
        public async Task<IJSONPatchResult> ApplyJSONPatchAsync(
            string path,
            string patch,
            IUpdateConstraint constraint,
            CancellationToken cancellationToken)
        {
            // Path, patch and constraint must all be non-null. Because the method is async, the
            // exceptions are stored in the returned task.
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (patch == null)
            {
                throw new ArgumentNullException(nameof(patch));
            }

            if (constraint == null)
            {
                throw new ArgumentNullException(nameof(constraint));
            }

            // The patch string is sent as given; it is not parsed or checked on the client.
            var request = new ApplyJSONPatchRequest(path, patch, constraint);

            // The service replies with a plain int status.
            var status =  await applyJSONPatchService
                .SendRequestAsync<int>(request, cancellationToken)
                .ConfigureAwait(false);

            // The status is wrapped in a JSONPatchResult without being interpreted here.
            return new JSONPatchResult(status);
        }

    }
}
