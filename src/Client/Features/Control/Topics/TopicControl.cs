/*
 * Creates, removes and watches topics for a session, turning each call into a request on one of
 * three services obtained from the session's service locator. SINGLE_VALUE and RECORD topics, and
 * any call that supplies ITopicDetails, are turned into details and sent as an AddTopicRequest on
 * the add-topic service. Other topic types given only by type or specification are sent as a
 * TopicAddRequest on the topic-add service, which answers with an AddTopicResult. The task-based
 * overloads turn responses into results or exceptions, while the callback overloads route them to
 * context callbacks. Plain callbacks are adapted by passing the callback itself as the context.
 * The sentKeys set is shared by the callback add path, so details the server has confirmed as
 * cached are later sent by reference only.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Impl;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.TopicDetails.Details;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.Content;
using EvteNex.ClientInterface.Content.Delta;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Private implementation.
    /// </summary>
    internal sealed class TopicControl : Feature, ITopicControl
    {
        /// <summary>
        /// Carries TopicAddRequest messages built from a specification, and its responses are read
        /// as AddTopicResult values.
        /// </summary>
        private readonly IServiceReference topicAddService;
        /// <summary>
        /// Carries AddTopicRequest messages holding a details reference and details, and its
        /// responses are read as AddTopicResponse with a status and optional fail reason.
        /// </summary>
        private readonly IServiceReference addTopicService;
        private readonly IServiceReference topicRemovalService;
        /// <summary>
        /// Supplies details for a topic type, or details plus content inferred from a value, for
        /// the details-based add path.
        /// </summary>
        private readonly TopicDetailsCache topicDetailsCache;
        private readonly ITopicDetailsBuilderFactory detailsBuilderFactory;
        private readonly ITopicSelectorParser topicSelectorParser;
        private readonly ISessionWillRegistration sessionWillRegistration;
        private readonly IMissingTopicHandlerRegistration missingTopicHandlerRegistration;
        private readonly ITopicEventListenerRegistration topicEventListenerRegistration;
        /// <summary>
        /// Used as a concurrent set of details reference keys: the bool value is never read, and
        /// keys are added only when a callback add gets an OK_CACHED response. Requests whose
        /// reference is present send NONE instead of the full details.
        /// </summary>
        private readonly ConcurrentDictionary<int, bool> sentKeys = new ConcurrentDictionary<int, bool>();

        public TopicControl(
            ISession session,
            IInternalSession internalSession,
            ITopicSelectorParser topicSelectorParser,
            IMetadataFactory metadataFactory,
            ITopicDetailsBuilderFactory detailsBuilderFactory,
            IMissingTopicHandlerRegistration missingTopicHandlerRegistration,
            ITopicEventListenerRegistration topicEventListenerRegistration,
            ISessionWillRegistration sessionWillRegistration)
            : base(session, internalSession)
        {
            // Stores the injected collaborators, then resolves the three services and builds the
            // details cache.
            this.topicSelectorParser = topicSelectorParser;
            this.detailsBuilderFactory = detailsBuilderFactory;
            this.missingTopicHandlerRegistration = missingTopicHandlerRegistration;
            this.topicEventListenerRegistration = topicEventListenerRegistration;
            this.sessionWillRegistration = sessionWillRegistration;
            topicAddService =
                internalSession.ServiceLocator.ObtainService(StandardServices.TOPIC_ADD);
            addTopicService =
                internalSession.ServiceLocator.ObtainService(StandardServices.ADD_TOPIC);
            topicRemovalService =
                internalSession.ServiceLocator.ObtainService(StandardServices.TOPIC_REMOVAL);
            // The cache shares detailsBuilderFactory with CreateDetailsBuilder and
            // SpecificationToDetails, so all three build details from the same factory.
            topicDetailsCache = new TopicDetailsCache(metadataFactory, detailsBuilderFactory);
        }

        #region ITopicControl

        /// <inheritdoc />
        public TBuilder CreateDetailsBuilder<TBuilder>()
            where TBuilder : class,
            ITopicDetailsBuilder<ITopicDetails>
        {
            return detailsBuilderFactory.CreateDetailsBuilder<TBuilder>();
        }

        /// <inheritdoc />
        public ITopicDetails NewDetails(TopicType topicType)
        {
            // Details come from topicDetailsCache for the type rather than from a builder created
            // here.
            return topicDetailsCache.GetDetailsForType(topicType);
        }

        /// <inheritdoc />
        public ITopicSpecification NewSpecification(TopicType topicType)
        {
            return new TopicSpecification(topicType);
        }

        /// <inheritdoc />
        public Task<AddTopicResult> AddTopicAsync(string topicPath, TopicType topicType)
        {
            // Same as the cancellable overload with a token that never cancels.
            return AddTopicAsync(topicPath, topicType, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<AddTopicResult> AddTopicAsync(string topicPath, TopicType topicType, CancellationToken cancellationToken)
        {
            // The null check runs before any details lookup or request, so a null path fails at
            // once with ArgumentNullException.
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            // SINGLE_VALUE and RECORD go through details and the add-topic service, while every
            // other type becomes a specification carrying only the type. For example, ("a/b",
            // RECORD) takes cached RECORD details and reaches the private AddTopicAsync.
            if (topicType == TopicType.SINGLE_VALUE || topicType == TopicType.RECORD) {
                var details = topicDetailsCache.GetDetailsForType(topicType);

                return AddTopicAsync(topicPath, details, cancellationToken);
            } else {
                var request = new TopicAddRequest(topicPath, new TopicSpecification(topicType));
                // The topic-add service answers with the AddTopicResult directly, so no status
                // mapping happens on this branch.
                return topicAddService.SendRequestAsync<AddTopicResult>(request, cancellationToken);
            }
        }

        /// <inheritdoc />
        public Task<AddTopicResult> AddTopicAsync(string topicPath, ITopicSpecification specification)
        {
            return AddTopicAsync(topicPath, specification, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<AddTopicResult> AddTopicAsync(string topicPath, ITopicSpecification specification, CancellationToken cancellationToken)
        {
            // Both arguments are checked before the switch, because the switch reads
            // specification.Type.
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            if (specification == null) {
                throw new ArgumentNullException("specification");
            }

            switch (specification.Type) {
                case TopicType.SINGLE_VALUE:
                case TopicType.RECORD:
                    {
                        // For these two types the specification's properties are converted into
                        // details so they can travel in an AddTopicRequest. Other types send the
                        // specification unchanged.
                        var details = SpecificationToDetails(specification);

                        return AddTopicAsync(topicPath, details, cancellationToken);
                    }
                default:
                    {
                        var request = new TopicAddRequest(topicPath, specification);
                        return topicAddService.SendRequestAsync<AddTopicResult>(request, cancellationToken);
                    }
            }
        }

        /// <summary>
        /// Always sends the full details with null content, without reading or updating sentKeys.
        /// The cast throws InvalidCastException if the details are not IInternalTopicDetails.
        /// </summary>
        private async Task<AddTopicResult> AddTopicAsync(string topicPath, ITopicDetails topicDetails, CancellationToken cancellationToken)
        {
            var internalDetails = (IInternalTopicDetails)topicDetails;
            var request = new AddTopicRequest(topicPath, internalDetails.Reference, internalDetails, null);

            // ConfigureAwait(false) lets the status mapping run without returning to the caller's
            // synchronization context.
            var response = await addTopicService.SendRequestAsync<AddTopicResponse>(request, cancellationToken).ConfigureAwait(false);

            switch (response.Status)
            {
                // Both success statuses give the same Created result, because the task path does
                // not track cached references.
                case AddTopicResponseStatus.OK:
                case AddTopicResponseStatus.OK_CACHED:
                    return AddTopicResult.Created;
                case AddTopicResponseStatus.FAIL:
                    {
                        // A FAIL response is expected to carry a reason, and .Value on an empty
                        // nullable throws InvalidOperationException.
                        var failReason = response.FailReason.Value;
                        switch (failReason)
                        {
                            // EXISTS is the only fail reason returned as a result instead of being
                            // thrown.
                            case TopicAddFailReason.EXISTS:
                                return AddTopicResult.Exists;
                            case TopicAddFailReason.EXISTS_MISMATCH:
                                throw new ExistingTopicException(string.Format("A topic with a different specification is bound to {0}", topicPath));
                            case TopicAddFailReason.INVALID_NAME:
                                throw new InvalidTopicPathException(string.Format("The topic path \"{0}\" is invalid", topicPath));
                            case TopicAddFailReason.PERMISSIONS_FAILURE:
                                throw new SessionSecurityException();
                            case TopicAddFailReason.INVALID_DETAILS:
                                throw new InvalidTopicSpecificationException(string.Format("Failed to add topic at {0} because the specification is invalid", topicPath));
                            case TopicAddFailReason.CLUSTER_REPARTITION:
                                throw new ClusterRepartitionException(string.Format("Failed to add topic at {0} because the cluster was repartitioning", topicPath));
                            case TopicAddFailReason.INCOMPATIBLE_PARENT:
                                throw new IncompatibleParentTopicException(string.Format("The parent topic of {0} is incompatible.", topicPath));
                            case TopicAddFailReason.EXISTS_INCOMPATIBLE:
                                throw new IncompatibleExistingTopicException(string.Format("An existing incompatible topic exists at {0}.", topicPath));
                            case TopicAddFailReason.EXCEEDED_LICENSE_LIMIT:
                                throw new TopicLicenseLimitException(string.Format("Topic license limit prevents addition of {0}.", topicPath));
                            // Reasons not listed here, such as INCOMPATIBLE_MASTER or UNKNOWN,
                            // become a general AddTopicException that includes the reason's text.
                            default:
                                throw new AddTopicException(string.Format("Failed to add topic at {0}: {1}", topicPath, failReason));
                        }
                    }
                default:
                    // Any other status, including CACHE_FAILURE, reaches this branch and ends the
                    // task with InvalidOperationException.
                    throw new InvalidOperationException(string.Format("Unexpected response: {0}", response));
            }
        }

        /// <inheritdoc />
        public void AddTopic<TContext>(
            string topicPath,
            ITopicDetails details,
            IBytes value,
            TContext context,
            ITopicControlAddContextCallback<TContext> callback)
        {
            // Core callback add that every details, type, value and value-carrying specification
            // overload funnels into. Argument errors are thrown synchronously, and outcomes arrive
            // later through the callback.
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            if (details == null) {
                throw new ArgumentNullException("details");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            // The details need to be the internal kind, which exposes Type and the Reference key
            // used for caching. Any other implementation is rejected as an invalid argument.
            var internalDetails = details as IInternalTopicDetails;
            if (internalDetails == null) {
                throw new ArgumentException("Invalid topic details provided.", "details");
            }

            IContent content;
            // A null value means the topic is added with no initial content, and the
            // stateless-type check below is skipped.
            if (value == null) {
                content = null;
            } else {
                // Types that hold no state of their own (SLAVE, ROUTING, STATELESS) cannot take an
                // initial value.
                switch (internalDetails.Type) {
                    case TopicType.SLAVE:
                    case TopicType.ROUTING:
                    case TopicType.STATELESS:
                        throw new ArgumentException("Supplied topic type must not be stateless.", "details");
                    default:
                        // A value that is already IContent is passed through, and any other bytes
                        // are wrapped in BinaryContent.
                        content = (value as IContent) ?? new BinaryContent(value);
                        break;
                }
            }

            // Sends NONE in place of details once the reference is known as cached. For example,
            // the first add with reference 7 sends full details; after an OK_CACHED reply adds 7,
            // the next add sends only 7 with NONE.
            var request = new AddTopicRequest(
                topicPath,
                internalDetails.Reference,
                sentKeys.ContainsKey(internalDetails.Reference) ? TopicDetails.Details.TopicDetails.NONE : internalDetails,
                content);

            // The first lambda handles responses and the second handles errors. Any transport or
            // service error leads only to OnDiscard, with no fail reason.
            addTopicService.SendRequest(
                request,
                new ReferenceCallback<AddTopicResponse>(
                    (rc, response) =>
                    {
                        switch (response.Status)
                        {
                            case AddTopicResponseStatus.OK_CACHED:
                                // Maintain a list of sent keys so full topic details aren't sent, just the reference key
                                sentKeys.TryAdd(internalDetails.Reference, true);
                                callback.OnTopicAdded(context, topicPath);
                                break;
                            case AddTopicResponseStatus.OK:
                                callback.OnTopicAdded(context, topicPath);
                                break;
                            case AddTopicResponseStatus.FAIL:
                                callback.OnTopicAddFailed(context, topicPath, response.FailReason.Value);
                                break;
                            // On CACHE_FAILURE the same path, reference and content are resent
                            // with the full details. Reusing rc sends the retry's response back
                            // through this same handler.
                            case AddTopicResponseStatus.CACHE_FAILURE:
                                var retryRequest = new AddTopicRequest(
                                    topicPath,
                                    internalDetails.Reference,
                                    internalDetails,
                                    content);
                                addTopicService.SendRequest(retryRequest, rc);
                                break;
                        }
                    },
                    (rc, error) => { callback.OnDiscard(context); }));
        }

        /// <inheritdoc />
        public void AddTopic<TContext>(
            string topicPath,
            ITopicDetails details,
            TContext context,
            ITopicControlAddContextCallback<TContext> callback)
        {
            // Passing a null value selects the no-content branch of the core overload.
            AddTopic(topicPath, details, null, context, callback);
        }

        /// <inheritdoc />
        public void AddTopic(
            string topicPath,
            ITopicDetails details,
            IBytes value,
            ITopicControlAddCallback callback)
        {
            // The callback is checked here because it becomes the context, and the static adapter
            // later calls its methods. For example, adapter.OnTopicAdded(callback, path) becomes
            // callback.OnTopicAdded(path).
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            AddTopic(topicPath, details, value, callback, ADD_TOPIC_CONTEXT_CALLBACK_ADAPTER);
        }

        /// <inheritdoc />
        public void AddTopic(
            string topicPath,
            ITopicDetails details,
            ITopicControlAddCallback callback)
        {
            AddTopic(topicPath, details, null, callback);
        }

        /// <inheritdoc />
        public ITopicDetails AddTopic<TContext>(
            string topicPath,
            TopicType topicType,
            IBytes value,
            TContext context,
            ITopicControlAddContextCallback<TContext> callback)
        {
            // Returns the cached details it used, so the caller can inspect them. Validation of
            // the path and callback happens in the core overload.
            var details = topicDetailsCache.GetDetailsForType(topicType);

            AddTopic(topicPath, details, value, context, callback);

            return details;
        }

        /// <inheritdoc />
        public ITopicDetails AddTopic<TContext>(
            string topicPath,
            TopicType topicType,
            TContext context,
            ITopicControlAddContextCallback<TContext> callback)
        {
            return AddTopic(topicPath, topicType, null, context, callback);
        }

        /// <inheritdoc />
        public ITopicDetails AddTopic(
            string topicPath,
            TopicType topicType,
            IBytes value,
            ITopicControlAddCallback callback)
        {
            // Same as the context overload above, but the plain callback is adapted inside the
            // details-based AddTopic.
            var details = topicDetailsCache.GetDetailsForType(topicType);

            AddTopic(topicPath, details, value, callback);

            return details;
        }

        /// <inheritdoc />
        public ITopicDetails  AddTopic(
            string topicPath,
            TopicType topicType,
            ITopicControlAddCallback callback)
        {
            return AddTopic(topicPath, topicType, null, callback);
        }

        /// <inheritdoc />
        public void AddTopic<TContext>(
            string topicPath,
            ITopicSpecification specification,
            IBytes value,
            TContext context,
            ITopicControlAddContextCallback<TContext> callback)
        {
            // With a value, every specification type is converted to details, even types the
            // value-free overload would send as a TopicAddRequest. The core overload then rejects
            // a value for SLAVE, ROUTING and STATELESS.
            if (specification == null) {
                throw new ArgumentNullException("specification");
            }

            AddTopic(topicPath, SpecificationToDetails(specification), value, context, callback);
        }

        /// <inheritdoc />
        public void AddTopic<TContext>(
            string topicPath,
            ITopicSpecification specification,
            TContext context,
            ITopicControlAddContextCallback<TContext> callback)
        {
            // All three checks run before the switch, because the specification branch sends a
            // request directly and does not pass through the core overload's checks.
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            if (specification == null) {
                throw new ArgumentNullException("specification");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            switch (specification.Type) {
                case TopicType.SINGLE_VALUE:
                case TopicType.RECORD:
                    AddTopic(topicPath, SpecificationToDetails(specification), null, context, callback);
                    break;
                default:
                    {
                        var request = new TopicAddRequest(topicPath, specification);
                        // A SLAVE specification without the master topic property is rejected
                        // before any request is sent.
                        if (specification.Type == TopicType.SLAVE &&
                            !specification.Properties.ContainsKey(TopicSpecificationProperty.SlaveMasterTopic))
                            throw new ArgumentException("No master topic specified for slave topic.");

                        // The topic-add service answers with an AddTopicResult, and anything other
                        // than Created is reported as an EXISTS failure.
                        topicAddService.SendRequest(
                            request,
                            new ReferenceCallback<AddTopicResult>(
                                (rc, response) =>
                                {
                                    if (response == AddTopicResult.Created) {
                                        callback.OnTopicAdded(context, topicPath);
                                    } else {
                                        callback.OnTopicAddFailed(context, topicPath, TopicAddFailReason.EXISTS);
                                    }
                                },
                                (rc, error) => {
                                    // Errors that map to a known fail reason are reported as
                                    // failures, and the rest are reported as discards.
                                    var reason = ExceptionToReason(error);
                                    if (reason.HasValue) {
                                        callback.OnTopicAddFailed(context, topicPath, reason.Value);
                                    } else {
                                        callback.OnDiscard(context);
                                    }
                                }));
                    }
                    break;
            }
        }

        /// <summary>
        /// Converts the error into its API exception, then tests types in order so the first match
        /// decides the reason. This mostly mirrors, in reverse, the reason-to-exception mapping in
        /// the private AddTopicAsync, and also maps IncompatibleMasterTopicException.
        /// </summary>
        private TopicAddFailReason? ExceptionToReason(Exception error)
        {
            var exception = ErrorReasonException.ToApiException(error);
            if (exception is ExistingTopicException) {
                return TopicAddFailReason.EXISTS_MISMATCH;
            }

            if (exception is InvalidTopicPathException) {
                return TopicAddFailReason.INVALID_NAME;
            }

            if (exception is SessionSecurityException) {
                return TopicAddFailReason.PERMISSIONS_FAILURE;
            }

            if (exception is InvalidTopicSpecificationException) {
                return TopicAddFailReason.INVALID_DETAILS;
            }

            if (exception is ClusterRepartitionException) {
                return TopicAddFailReason.CLUSTER_REPARTITION;
            }

            if (exception is IncompatibleExistingTopicException) {
                return TopicAddFailReason.EXISTS_INCOMPATIBLE;
            }

            if (exception is IncompatibleParentTopicException) {
                return TopicAddFailReason.INCOMPATIBLE_PARENT;
            }

            if (exception is IncompatibleMasterTopicException) {
                return TopicAddFailReason.INCOMPATIBLE_MASTER;
            }

            if (exception is TopicLicenseLimitException) {
                return TopicAddFailReason.EXCEEDED_LICENSE_LIMIT;
            }

            // Checked last, so the more specific exception types above are matched first. Any
            // other plain AddTopicException becomes UNKNOWN.
            if (exception is AddTopicException) {
                return TopicAddFailReason.UNKNOWN;
            }

            // Null tells the caller to report a discard instead of a failure.
            return null;
        }

        /// <inheritdoc />
        public void AddTopic(
            string topicPath,
            ITopicSpecification specification,
            IBytes value,
            ITopicControlAddCallback callback)
        {
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            // Routes through the context overload with the callback as its own context. That
            // overload checks the specification before converting it.
            AddTopic(topicPath, specification, value, callback, ADD_TOPIC_CONTEXT_CALLBACK_ADAPTER);
        }

        /// <inheritdoc />
        public void AddTopic(
            string topicPath,
            ITopicSpecification specification,
            ITopicControlAddCallback callback)
        {
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            // Reaches the value-free specification overload, which keeps the split between details
            // and specification requests.
            AddTopic(topicPath, specification, callback, ADD_TOPIC_CONTEXT_CALLBACK_ADAPTER);
        }

        /// <inheritdoc />
        public ITopicDetails AddTopicFromValue<TValue, TContext>(string topicPath, TValue value, TContext context, ITopicControlAddContextCallback<TContext> callback)
        {
            // The object cast allows a null test on an unconstrained generic. For a non-nullable
            // value type the test is never true.
            if ((object)value == null) {
                throw new ArgumentNullException("value");
            }

            // The cache infers details (Item1) and content (Item2) from the value. The details are
            // returned so the caller can reuse them.
            var topicDetailsAndContent = topicDetailsCache.GetDetailsForValue(value);
            AddTopic(topicPath, topicDetailsAndContent.Item1, topicDetailsAndContent.Item2, context, callback);
            return topicDetailsAndContent.Item1;
        }

        /// <inheritdoc />
        public ITopicDetails AddTopicFromValue<TValue>(string topicPath, TValue value, ITopicControlAddCallback callback)
        {
            if ((object)value == null) {
                throw new ArgumentNullException("value");
            }

            // Same inference as above, then delegates to the plain-callback details overload,
            // which adapts the callback.
            var topicDetailsAndContent = topicDetailsCache.GetDetailsForValue(value);
            AddTopic(topicPath, topicDetailsAndContent.Item1, topicDetailsAndContent.Item2, callback);
            return topicDetailsAndContent.Item1;
        }

        /// <inheritdoc />
        public Task<object> RemoveTopicsAsync(string topicSelector)
        {
            return RemoveTopicsAsync(topicSelector, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> RemoveTopicsAsync(string topicSelector, CancellationToken cancellationToken)
        {
            if (topicSelector == null) {
                throw new ArgumentNullException("topicSelector");
            }

            // Parses the text first, and the cast picks the ITopicSelector overload for sending.
            var selector = topicSelectorParser.Parse(topicSelector);

            return RemoveTopicsAsync((ITopicSelector)selector, cancellationToken);
        }

        /// <inheritdoc />
        public Task<object> RemoveTopicsAsync(ITopicSelector topicSelector)
        {
            return RemoveTopicsAsync(topicSelector, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> RemoveTopicsAsync(ITopicSelector topicSelector, CancellationToken cancellationToken)
        {
            if (topicSelector == null) {
                throw new ArgumentNullException("topicSelector");
            }

            // The selector is converted to its internal form before it is placed in the request.
            var request = new RemoveTopicsRequest(topicSelectorParser.AsInternalSelector(topicSelector));

            return topicRemovalService.SendRequestAsync<object>(request, cancellationToken);
        }

        /// <inheritdoc />
        public void Remove<TContext>(
            string topicSelector,
            TContext context,
            ITopicControlRemovalContextCallback<TContext> callback)
        {
            if (topicSelector == null) {
                throw new ArgumentNullException("topicSelector");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            // Parses the selector before sending, so a parse error is thrown to the caller instead
            // of reaching the callback.
            var selector = topicSelectorParser.Parse(topicSelector);

            var request = new RemoveTopicsRequest(selector);

            topicRemovalService.SendRequest(
                request,
                new ReferenceCallback<object>(
                    (rc, response) => { callback.OnTopicsRemoved(context); },
                    (rc, error) => { callback.OnError(context, ErrorReasonUtilities.ExceptionToErrorReason(error)); }));
        }

        /// <inheritdoc />
        public void Remove(string topicSelector, ITopicControlRemovalCallback callback)
        {
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            // Adapts the plain callback by passing it as the context to the static removal
            // adapter.
            Remove(topicSelector, callback, TOPIC_REMOVAL_CONTEXT_CALLBACK_ADAPTER);
        }

        /// <inheritdoc />
        [Obsolete("Since 6.1. Use the TopicSpecificationProperty.Removal property instead. This method will be removed in a future version.")]
        public Task<IRegistration> RemoveTopicsWithSessionAsync(string topicPath)
        {
            return RemoveTopicsWithSessionAsync(topicPath, CancellationToken.None);
        }

        /// <inheritdoc />
        [Obsolete("Since 6.1. Use the TopicSpecificationProperty.Removal property instead. This method will be removed in a future version.")]
        public Task<IRegistration> RemoveTopicsWithSessionAsync(string topicPath, CancellationToken cancellationToken)
        {
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            // Registration is delegated in full to the session-will registration, which returns
            // the IRegistration task.
            return sessionWillRegistration.RegisterRemoveTopicsAsync(topicPath, cancellationToken);
        }

        /// <inheritdoc />
        [Obsolete("Since 6.1. Use the TopicSpecificationProperty.Removal property instead. This method will be removed in a future version.")]
        public void RemoveTopicsWithSession(string topicPath, ITopicTreeHandler registrationHandler)
        {
            if (topicPath == null)
            {
                throw new ArgumentNullException("topicPath");
            }

            if (registrationHandler == null) {
                throw new ArgumentNullException("registrationHandler");
            }

            // Callback form of the same delegation; the handler receives the registration outcome.
            sessionWillRegistration.RegisterRemoveTopics(topicPath, registrationHandler);
        }

        /// <inheritdoc />
        public Task<IRegistration> AddMissingTopicHandlerAsync(string topicPath, IMissingTopicNotificationStream stream)
        {
            return AddMissingTopicHandlerAsync(topicPath, stream, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<IRegistration> AddMissingTopicHandlerAsync(string topicPath, IMissingTopicNotificationStream stream, CancellationToken cancellationToken)
        {
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            if (stream == null) {
                throw new ArgumentNullException("stream");
            }

            // Both arguments are checked here, and registration is handled entirely by the
            // missing-topic registration object.
            return missingTopicHandlerRegistration.RegisterAsync(topicPath, stream, cancellationToken);
        }

        /// <inheritdoc />
        public void AddMissingTopicHandler(string topicPath, IMissingTopicHandler handler)
        {
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            if (handler == null) {
                throw new ArgumentNullException("handler");
            }

            // Callback form of the same registration, keyed by the same topic path.
            missingTopicHandlerRegistration.Register(topicPath, handler);
        }

        /// <inheritdoc />
        [Obsolete("Since 6.1. This method does not work across a cluster and will be removed in a future release. The main use case for this method was the removal of unused topics, now better satisfied by the TopicSpecificationProperty.REMOVAL topic property, using the 'subscriptions < n for' condition.")]
        public Task<IRegistration> AddTopicEventListenerAsync(string topicPath, ITopicEventStream stream)
        {
            return AddTopicEventListenerAsync(topicPath, stream, CancellationToken.None);
        }

        /// <inheritdoc />
        [Obsolete("Since 6.1. This method does not work across a cluster and will be removed in a future release. The main use case for this method was the removal of unused topics, now better satisfied by the TopicSpecificationProperty.REMOVAL topic property, using the 'subscriptions < n for' condition.")]
        public Task<IRegistration> AddTopicEventListenerAsync(string topicPath, ITopicEventStream stream, CancellationToken cancellationToken)
        {
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            if (stream == null) {
                throw new ArgumentNullException("stream");
            }

            // Delegates to the topic event listener registration after both null checks.
            return topicEventListenerRegistration.RegisterAsync(topicPath, stream, cancellationToken);
        }

        /// <inheritdoc />
        [Obsolete("Since 6.1. This method does not work across a cluster and will be removed in a future release. The main use case for this method was the removal of unused topics, now better satisfied by the TopicSpecificationProperty.REMOVAL topic property, using the 'subscriptions < n for' condition.")]
        public void AddTopicEventListener(string topicPath, ITopicControlTopicEventListener listener)
        {
            if (topicPath == null) {
                throw new ArgumentNullException("topicPath");
            }

            if (listener == null) {
                throw new ArgumentNullException("listener");
            }

            // Callback form of the same registration, keyed by the same topic path.
            topicEventListenerRegistration.Register(topicPath, listener);
        }

        #endregion

        /// <summary>
        /// Method to convert from a specification to commonly used topic properties.
        /// </summary>
        /// <param name="specification">The topic specification.</param>
        private ITopicDetails SpecificationToDetails(ITopicSpecification specification)
        {
            // SLAVE uses a dedicated builder fed from two properties. Every other type copies all
            // properties into a type builder, except TidyOnUnsubscribe, which goes through its
            // setter, and SlaveMasterTopic, which is dropped.
            var topicType = specification.Type;
            var properties = specification.Properties;

            if (topicType == TopicType.SLAVE)
            {
                ISlaveTopicDetailsBuilder slaveTopicDetailsBuilder = detailsBuilderFactory.CreateDetailsBuilder<ISlaveTopicDetailsBuilder>();

                string masterTopic;
                // If the master topic property is absent, TryGetValue leaves masterTopic null and
                // null is passed to the builder.
                properties.TryGetValue(TopicSpecificationProperty.SlaveMasterTopic, out masterTopic);
                slaveTopicDetailsBuilder.SetMasterTopic(masterTopic);

                string tidyOnUnsubscribe;
                // An absent property gives false. bool.Parse accepts "true" or "false" in any
                // letter case and throws FormatException for other text, such as "yes".
                bool tidyOnUnsubscribeBool = properties.TryGetValue(TopicSpecificationProperty.TidyOnUnsubscribe, out tidyOnUnsubscribe) &&
                                             bool.Parse(tidyOnUnsubscribe);
                slaveTopicDetailsBuilder.SetTidyOnUnsubscribe(tidyOnUnsubscribeBool);

                return slaveTopicDetailsBuilder.Build();
            }

            ITopicDetailsBuilder<ITopicDetails> topicDetailsBuilder =
                detailsBuilderFactory.CreateDetailsBuilder(topicType);

            foreach (var keyValuePair in properties)
            {
                if (keyValuePair.Key == TopicSpecificationProperty.TidyOnUnsubscribe)
                {
                    // The same parse rule applies here, so a malformed value makes the whole
                    // conversion throw before anything is sent.
                    topicDetailsBuilder.SetTidyOnUnsubscribe(bool.Parse(keyValuePair.Value));
                }
                else if (keyValuePair.Key != TopicSpecificationProperty.SlaveMasterTopic)
                {
                    topicDetailsBuilder.SetProperty(keyValuePair.Key, keyValuePair.Value);
                }
            }

            return topicDetailsBuilder.Build();
        }

        /// <summary>
        /// One shared stateless adapter serves all plain add callbacks, because the callback
        /// travels as the context argument and each call just forwards to it.
        /// </summary>
        private static readonly ITopicControlAddContextCallback<ITopicControlAddCallback> ADD_TOPIC_CONTEXT_CALLBACK_ADAPTER = new AddTopicContextCallbackAdapter();
        private sealed class AddTopicContextCallbackAdapter : ITopicControlAddContextCallback<ITopicControlAddCallback>
        {
            public void OnDiscard(ITopicControlAddCallback context)
            {
                context.OnDiscard();
            }

            public void OnTopicAdded(ITopicControlAddCallback context, string topicPath)
            {
                context.OnTopicAdded(topicPath);
            }

            public void OnTopicAddFailed(ITopicControlAddCallback context, string topicPath, TopicAddFailReason reason)
            {
                context.OnTopicAddFailed(topicPath, reason);
            }
        }

        /// <summary>
        /// Removal counterpart of the add adapter, forwarding OnError and OnTopicsRemoved to the
        /// callback passed as context.
        /// </summary>
        private static readonly ITopicControlRemovalContextCallback<ITopicControlRemovalCallback> TOPIC_REMOVAL_CONTEXT_CALLBACK_ADAPTER = new TopicRemovalContextCallbackAdapter();
        private sealed class TopicRemovalContextCallbackAdapter : ITopicControlRemovalContextCallback<ITopicControlRemovalCallback>
        {
            public void OnError(ITopicControlRemovalCallback context, ErrorReason errorReason)
            {
                context.OnError(errorReason);
            }

            public void OnTopicsRemoved(ITopicControlRemovalCallback context)
            {
                context.OnTopicsRemoved();
            }
        }
    }
}
