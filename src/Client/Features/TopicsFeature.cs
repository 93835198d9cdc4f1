/*
 * Implements the topics feature of a client session by checking arguments and handing each call
 * either to the topic router or to one of four service references obtained once in the
 * constructor. Stream registration and removal go to the router, while subscribe, unsubscribe,
 * fetch and topic-details requests go through the matching service. String overloads first turn
 * the text into an internal selector through ParseTopics, and selector overloads convert their
 * selector with the parser before sending. Callback forms without a context pass the user's
 * callback as the context together with a shared stateless adapter, so one context-based
 * implementation serves both forms.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.CommandServices.Commands;
using EvteNex.ClientInterface.CommandServices.Commands.Fetch;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TopicDetails.Details;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.Utils;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Topic handling feature implementation.
    /// </summary>
    internal sealed class TopicsFeature : Feature, ITopics
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Adapts a completion callback to a completion context callback.
        /// </summary>
        private static readonly ITopicsCompletionContextCallback<ITopicsCompletionCallback> COMPLETION_CONTEXT_CALLBACK_ADAPTER = new CompletionContextCallbackAdapter();

        /// <summary>
        /// Adapts a fetch stream to a fetch context stream.
        /// </summary>
        private static readonly IFetchContextStream<IFetchStream> FETCH_CONTEXT_STREAM_ADAPTER = new FetchContextStreamAdapter();

        /// <summary>
        /// Adapts a topic details callback to a topic details context callback.
        /// </summary>
        private static readonly ITopicDetailsContextCallback<ITopicDetailsCallback> TOPIC_DETAILS_CONTEXT_CALLBACK_ADAPTER = new TopicDetailsContextCallbackAdapter();

        /// <summary>
        /// Topic stream routing implementation. Handles all topic notifications.
        /// </summary>
        private readonly ITopicRouting topicRouting;

        /// <summary>
        /// Topic selector parser.
        /// </summary>
        private readonly ITopicSelectorParser topicSelectorParser;

        /// <summary>
        /// The subscribe service.
        /// </summary>
        private readonly IServiceReference subscribeService;

        /// <summary>
        /// The unsubcribe service.
        /// </summary>
        private readonly IServiceReference unsubscribeService;

        /// <summary>
        /// The fetch service.
        /// </summary>
        private readonly IServiceReference fetchService;

        /// <summary>
        /// The get topic details service.
        /// </summary>
        private readonly IServiceReference getTopicDetailsService;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="session"> The client session.</param>
        /// <param name="internalSession"> The internal client session.</param>
        /// <param name="topicSelectorParser">A topic selector parser with its own type cache.</param>
        /// <param name="topicRouting"> Topic stream router and value checker.</param>
        public TopicsFeature(ISession session,
            IInternalSession internalSession,
            ITopicSelectorParser topicSelectorParser,
            ITopicRouting topicRouting) : base(session, internalSession)
        {
            // The parser is kept so every public selector can be converted to the internal form,
            // and string overloads can be parsed, before a request is sent.
            this.topicSelectorParser = topicSelectorParser;
            this.topicRouting = topicRouting;
            // The four service references are looked up here once from the internal session's
            // locator and reused by every later request, so the session must already have its
            // locator in place when this feature is built.
            var serviceLocator = internalSession.ServiceLocator;
            subscribeService = serviceLocator.ObtainService(StandardServices.SUBSCRIBE);
            unsubscribeService = serviceLocator.ObtainService(StandardServices.UNSUBSCRIBE);
            fetchService = serviceLocator.ObtainService(StandardServices.FETCH);
            getTopicDetailsService = serviceLocator.ObtainService(StandardServices.GET_TOPIC_DETAILS);
        }

        #region ITopics

        #region IStreamRegistry

        /// <inheritdoc />
        public void AddTopicStream(ITopicSelector selector, ITopicStream stream)
        {
            // Both arguments are checked here, before the router sees them, so a null argument
            // fails in the caller's frame.
            Pre.OfArgument(nameof(selector)).NotNull.OfArgument(nameof(stream)).NotNull.Check();
            topicRouting.AddStream(selector, stream);
        }

        /// <inheritdoc />
        public void AddTopicStream(string topics, ITopicStream stream)
        {
            // ParseTopics rejects a null string and wraps any parse failure in an
            // ArgumentException, so a bad string never reaches the router.
            AddTopicStream(ParseTopics(topics), stream);
        }

        /// <inheritdoc />
        public void AddStream<TValue>(ITopicSelector selector, IValueStream<TValue> stream)
        {
            // The same checks as the topic stream overload apply; only the router overload that is
            // chosen differs, by the stream's type.
            Pre.OfArgument(nameof(selector)).NotNull.OfArgument(nameof(stream)).NotNull.Check();
            topicRouting.AddStream(selector, stream);
        }

        /// <inheritdoc />
        public void AddStream<TValue>(string topics, IValueStream<TValue> stream)
        {
            // Parsing happens first, so an invalid selector string throws before the stream is
            // registered.
            AddStream(ParseTopics(topics), stream);
        }

        /// <inheritdoc />
        public void AddFallbackTopicStream(ITopicStream stream)
        {
            // A fallback stream takes no selector, so only the stream itself is checked.
            Pre.OfArgument(nameof(stream)).NotNull.Check();
            topicRouting.AddFallbackStream(stream);
        }

        /// <inheritdoc />
        public void AddFallbackStream<TValue>(IValueStream<TValue> stream)
        {
            Pre.OfArgument(nameof(stream)).NotNull.Check();
            topicRouting.AddFallbackStream(stream);
        }

        /// <inheritdoc />
        public void AddTimeSeriesStream<TValue>(ITopicSelector selector, IValueStream<IEvent<TValue>> stream)
        {
            // The stream carries IEvent values, which selects the router's time series
            // registration rather than the plain value stream one.
            Pre.OfArgument(nameof(selector)).NotNull.OfArgument(nameof(stream)).NotNull.Check();
            topicRouting.AddTimeSeriesStream(selector, stream);
        }

        /// <inheritdoc />
        public void AddTimeSeriesStream<TValue>(string topics, IValueStream<IEvent<TValue>> stream)
        {
            // Delegates after parsing, so the selector overload's null checks run on the parsed
            // result.
            AddTimeSeriesStream(ParseTopics(topics), stream);
        }

        /// <inheritdoc />
        public void RemoveStream(IStream stream)
        {
            // Removal goes straight to the router; the same instance that was registered must be
            // passed to remove it.
            Pre.OfArgument(nameof(stream)).NotNull.Check();
            topicRouting.RemoveStream(stream);
        }
        #endregion IStreamRegistry

        #region ITopicSubscription

        /// <inheritdoc />
        public Task<object> SubscribeAsync(ITopicSelector selector)
        {
            // CancellationToken.None means the returned task can only end through the service's
            // response or error.
            return SubscribeAsync(selector, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> SubscribeAsync(ITopicSelector selector, CancellationToken cancellationToken)
        {
            // Only the selector is checked here; the parser then converts it to the internal form
            // that the subscribe service is sent.
            Pre.OfArgument(nameof(selector)).NotNull.Check();
            return subscribeService.SendRequestAsync<object>(
                topicSelectorParser.AsInternalSelector(selector),
                cancellationToken);
        }

        /// <inheritdoc />
        public Task<object> SubscribeAsync(string topics)
        {
            return SubscribeAsync(topics, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> SubscribeAsync(string topics, CancellationToken cancellationToken)
        {
            // ParseTopics already yields an internal selector, so unlike the selector overload no
            // AsInternalSelector conversion is needed.
            var selector = ParseTopics(topics);
            return subscribeService.SendRequestAsync<object>(selector, cancellationToken);
        }

        /// <inheritdoc />
        public void Subscribe(ITopicSelector selector, ITopicsCompletionCallback callback)
        {
            // The callback must be checked here because the overload below checks only the shared
            // adapter, which is never null, while the user's callback travels as the context.
            Pre.OfArgument(nameof(callback)).NotNull.Check();

            // The user's callback becomes the context and the static adapter forwards OnComplete
            // and OnDiscard to it, so this overload reuses the context implementation.
            Subscribe(
                selector,
                callback,
                COMPLETION_CONTEXT_CALLBACK_ADAPTER);
        }

        /// <inheritdoc />
        public void Subscribe(string topics, ITopicsCompletionCallback callback)
        {
            // Parsing first means a null or malformed string throws ArgumentException before
            // anything is sent.
            Subscribe(ParseTopics(topics), callback);
        }

        /// <inheritdoc />
        public void Subscribe<TContext>(ITopicSelector selector, TContext context, ITopicsCompletionContextCallback<TContext> callback)
        {
            // The context itself is not checked and may be null; it is only handed back to the
            // callback.
            Pre.OfArgument(nameof(selector)).NotNull.OfArgument(nameof(callback)).NotNull.Check();

            // The response and error values are dropped: a reply of any kind calls OnComplete with
            // the context, and any error calls OnDiscard with it.
            subscribeService.SendRequest(
                topicSelectorParser.AsInternalSelector(selector),
                new ReferenceCallback<object>(
                    (rc, response) => callback.OnComplete(context),
                    (rc, error) => callback.OnDiscard(context)));
        }

        /// <inheritdoc />
        public void Subscribe<TContext>(string topics, TContext context, ITopicsCompletionContextCallback<TContext> callback)
        {
            // Parses the string and delegates, so the same context and callback reach the selector
            // overload unchanged.
            Subscribe(ParseTopics(topics), context, callback);
        }
        #endregion ITopicSubscription

        #region ITopicUnsubscription

        /// <inheritdoc />
        public Task<object> UnsubscribeAsync(ITopicSelector selector)
        {
            // CancellationToken.None means the task can only end through the service's response or
            // error.
            return UnsubscribeAsync(selector, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> UnsubscribeAsync(ITopicSelector selector, CancellationToken cancellationToken)
        {
            // Mirrors SubscribeAsync, but the converted selector is sent to the unsubscribe
            // service.
            Pre.OfArgument(nameof(selector)).NotNull.Check();
            return unsubscribeService.SendRequestAsync<object>(
                topicSelectorParser.AsInternalSelector(selector),
                cancellationToken);
        }

        /// <inheritdoc />
        public Task<object> UnsubscribeAsync(string topics)
        {
            return UnsubscribeAsync(topics, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<object> UnsubscribeAsync(string topics, CancellationToken cancellationToken)
        {
            // ParseTopics already returns the internal selector type, so it is sent without
            // conversion.
            var selector = ParseTopics(topics);
            return unsubscribeService.SendRequestAsync<object>(selector, cancellationToken);
        }

        /// <inheritdoc />
        public void Unsubscribe(ITopicSelector selector, ITopicsCompletionCallback callback)
        {
            // Checked here because the user's callback becomes the context, and the context
            // overload checks only the non-null adapter.
            Pre.OfArgument(nameof(callback)).NotNull.Check();

            // Uses the same stateless adapter as Subscribe, forwarding completion or discard to
            // the user's callback.
            Unsubscribe(
                selector,
                callback,
                COMPLETION_CONTEXT_CALLBACK_ADAPTER);
        }

        /// <inheritdoc />
        public void Unsubscribe(string topics, ITopicsCompletionCallback callback)
        {
            // A parse failure surfaces as ArgumentException before any unsubscribe request is
            // sent.
            Unsubscribe(ParseTopics(topics), callback);
        }

        /// <inheritdoc />
        public void Unsubscribe<TContext>(ITopicSelector selector, TContext context, ITopicsCompletionContextCallback<TContext> callback)
        {
            // As with Subscribe, a null context is allowed and simply returned to the callback.
            Pre.OfArgument(nameof(selector)).NotNull.OfArgument(nameof(callback)).NotNull.Check();

            // The outcome is reduced to two calls: OnComplete for any response and OnDiscard for
            // any error.
            unsubscribeService.SendRequest(
                topicSelectorParser.AsInternalSelector(selector),
                new ReferenceCallback<object>(
                    (rc, response) => callback.OnComplete(context),
                    (rc, error) => callback.OnDiscard(context)));
        }

        /// <inheritdoc />
        public void Unsubscribe<TContext>(string topics, TContext context, ITopicsCompletionContextCallback<TContext> callback)
        {
            // Parses the string and delegates with the context and callback unchanged.
            Unsubscribe(ParseTopics(topics), context, callback);
        }
        #endregion ITopicUnsubscription

        #region ITopicFetching

        /// <inheritdoc />
        public void Fetch(ITopicSelector selector, IFetchStream stream)
        {
            // The stream is checked here since it travels as the context; the selector is checked
            // by the overload called next.
            Pre.OfArgument(nameof(stream)).NotNull.Check();
            // The static adapter forwards OnFetchReply, OnClose and OnDiscard to the stream passed
            // as the context.
            Fetch(
                selector,
                stream,
                FETCH_CONTEXT_STREAM_ADAPTER);
        }

        /// <inheritdoc />
        public void Fetch(string topics, IFetchStream stream)
        {
            // A malformed selector string throws ArgumentException before any conversation is
            // opened.
            Fetch(ParseTopics(topics), stream);
        }

        /// <inheritdoc />
        public void Fetch<TContext>(ITopicSelector selector, TContext context, IFetchContextStream<TContext> stream)
        {
            // Both checks run before the conversation is created, so a bad argument leaves no open
            // conversation behind.
            Pre.OfArgument(nameof(selector)).NotNull.OfArgument(nameof(stream)).NotNull.Check();

            // Conversion happens before the conversation exists, so a conversion failure also
            // leaves nothing to clean up.
            var topicSelector = topicSelectorParser.AsInternalSelector(selector);

            // The same conversation set is used both to open the conversation and to discard it if
            // the request fails.
            var conversations = InternalSession.Conversations;

            // The conversation is opened first because its id must exist before it can be placed
            // in the FetchRequest; the handler then receives each reply as a topic path paired
            // with its content.
            var cid = conversations.NewConversation(
              new ResponseHandler<Tuple<string, IContent>>(
                null,
                (id, response) =>
                {
                    var topicPath = response.Item1;
                    var content = response.Item2;

                    // An empty or null topic path marks a reply that ends the fetch rather than
                    // carrying topic data.
                    if (string.IsNullOrEmpty(topicPath))
                    {
                        var bytes = content.ToBytes();
                        // A single byte equal to 1 leads to OnClose; any other content, including
                        // empty content, leads to OnDiscard.
                        if (bytes.Length == 1 && bytes[0] == 1)
                        {
                            stream.OnClose(context);
                        }
                        else
                        {
                            stream.OnDiscard(context);
                        }
                        // Done is returned on either ending, so the stream gets exactly one of
                        // OnClose or OnDiscard for that reply.
                        return ResponseResult.Done;
                    }

                    // Each reply with a topic path is passed on with its path and content, and the
                    // conversation stays Active for further replies.
                    stream.OnFetchReply(context, topicPath, content);

                    return ResponseResult.Active;
                },
                (id, reason) => stream.OnDiscard(context)));

            // The service response only produces a debug log entry; topic data and the end of the
            // fetch arrive through the conversation handler above.
            fetchService.SendRequest(
                new FetchRequest(topicSelector, cid),
                new ReferenceCallback<object>(
                    (rc, response) =>
                        LOG.Debug("{0} received response {1}.", fetchService, response),
                   (rc, error) =>
                    {
                        // The conversation opened above is discarded with the same error, and the
                        // failure is also reported to the session as a SessionError that names the
                        // service.
                        conversations.Discard(cid, error);
                        InternalSession.OnError(new SessionError(string.Format("Failed to invoke {0} - {1}", fetchService, error)));
                    }));
        }

        /// <inheritdoc />
        public void Fetch<TContext>(string topics, TContext context, IFetchContextStream<TContext> stream)
        {
            // Parses the string and delegates, so a parse failure occurs before a conversation is
            // opened.
            Fetch(ParseTopics(topics), context, stream);
        }
        #endregion ITopicFetching

        #region ITopicDetailsFetching

        /// <summary>
        /// Callers are warned to use ITopicSpecification; the method still delegates to the context
        /// overload below.
        /// </summary>
        [Obsolete("Since 6.1.  The use of ITopicDetails to describe topics is being phased out. Use ITopicSpecification instead. The latter is supplied on subscription with IValueStream and may also be obtained using the ITopicNotifications feature. This method will be removed in a future release.")]
        /// <inheritdoc />
        public void GetTopicDetails(string topicPath, TopicDetailsLevel level, ITopicDetailsCallback callback)
        {
            // The callback is checked here because it becomes the context, and the overload below
            // checks only the adapter as its callback.
            Pre.OfArgument(nameof(callback)).NotNull.Check();

            // The static adapter forwards the details, unknown and discard calls to the user's
            // callback.
            GetTopicDetails(
                topicPath,
                level,
                callback,
                TOPIC_DETAILS_CONTEXT_CALLBACK_ADAPTER);
        }

        [Obsolete("Since 6.1.  The use of ITopicDetails to describe topics is being phased out. Use ITopicSpecification instead. The latter is supplied on subscription with IValueStream and may also be obtained using the ITopicNotifications feature. This method will be removed in a future release.")]
        /// <inheritdoc />
        public void GetTopicDetails<TContext>(string topicPath, TopicDetailsLevel level, TContext context,
            ITopicDetailsContextCallback<TContext> callback)
        {
            // Unlike the other context overloads, this one checks the topic path and level as well
            // as the callback.
            Pre.OfArgument(nameof(topicPath)).NotNull.OfArgument(nameof(level)).NotNull.OfArgument(nameof(callback)).NotNull.Check();

            getTopicDetailsService.SendRequest(
                new GetTopicDetailsRequest(topicPath, level),
                new ReferenceCallback<IInternalTopicDetails>(
                    (rc, response) =>
                    {
                        // Casting both sides to object forces a reference comparison, so only the
                        // NONE instance itself, not an equal value, means the topic is unknown.
                        if ((object)response == (object)TopicDetails.Details.TopicDetails.NONE)
                        {
                            // An unknown topic ends the request through OnTopicUnknown with the
                            // requested path, not through OnDiscard.
                            callback.OnTopicUnknown(context, topicPath);
                        }
                        else
                        {
                            // Any other response is passed on as the details for the requested
                            // path.
                            callback.OnTopicDetails(context, topicPath, response);
                        }
                    },
                    (rc, error) =>
                    {
                        // The error is reported to the session first and the callback is then
                        // discarded, so both are told of the failure.
                        InternalSession.OnError(new SessionError(error.ToString()));
                        callback.OnDiscard(context);
                    }));
        }
        #endregion ITopicDetailsFetching

        #endregion ITopics

        /// <summary>
        /// Parse the topic selector from the provided string.
        /// </summary>
        /// <param name="topics"> Topics to parse.</param>
        /// <returns>The parsed topic selector.</returns>
        private IInternalTopicSelector ParseTopics(string topics)
        {
            // A null string fails here as a precondition, before the parser is called.
            Pre.OfArgument(nameof(topics)).NotNull.Check();
            try
            {
                // Any exception from the parser is rethrown as ArgumentException naming the topics
                // parameter, with the original kept as the inner exception.
                return topicSelectorParser.Parse(topics);
            }
            catch (Exception exception)
            {
                throw new ArgumentException("The provided string was not a valid topic selector.", nameof(topics), exception);
            }
        }

        #region Context callback adaptors

        /// <summary>
        /// Adapter to convert a <see cref="ITopicsCompletionCallback"/> to a <see cref="ITopicsCompletionContextCallback{TContext}"/>.
        /// </summary>
        private sealed class CompletionContextCallbackAdapter :
            ITopicsCompletionContextCallback<ITopicsCompletionCallback>
        {
            /// <inheritdoc />
            public void OnDiscard(ITopicsCompletionCallback context)
            {
                // The context here is the user's callback, so each adapter method simply calls the
                // matching method that takes no context.
                context.OnDiscard();
            }

            /// <inheritdoc />
            public void OnComplete(ITopicsCompletionCallback context)
            {
                context.OnComplete();
            }
        }

        /// <summary>
        /// Adapter to convert a <see cref="IFetchStream"/> to a <see cref="IFetchContextStream{TContext}"/>.
        /// </summary>
        private sealed class FetchContextStreamAdapter : IFetchContextStream<IFetchStream>
        {
            /// <inheritdoc />
            public void OnDiscard(IFetchStream context)
            {
                // One static instance serves every fetch because the adapter holds no state; the
                // stream arrives as the context.
                context.OnDiscard();
            }

            /// <inheritdoc />
            public void OnClose(IFetchStream context)
            {
                context.OnClose();
            }

            /// <inheritdoc />
            public void OnFetchReply(IFetchStream context, string topicPath, IContent content)
            {
                // The topic path and content are forwarded unchanged.
                context.OnFetchReply(topicPath, content);
            }
        }

        /// <summary>
        /// Adapter to convert a <see cref="ITopicDetailsCallback"/> to a <see cref="ITopicDetailsContextCallback{TContext}"/>.
        /// </summary>
        private sealed class TopicDetailsContextCallbackAdapter : ITopicDetailsContextCallback<ITopicDetailsCallback>
        {
            /// <inheritdoc />
            public void OnDiscard(ITopicDetailsCallback context)
            {
                // Stateless, so the single static instance is shared by all topic-details
                // requests.
                context.OnDiscard();
            }

            /// <inheritdoc />
            public void OnTopicDetails(ITopicDetailsCallback context, string topicPath, ITopicDetails details)
            {
                context.OnTopicDetails(topicPath, details);
            }

            /// <inheritdoc />
            public void OnTopicUnknown(ITopicDetailsCallback context, string topicPath)
            {
                // The requested path is passed through, so the callback learns which topic was
                // unknown.
                context.OnTopicUnknown(topicPath);
            }
        }
        #endregion Context callback adaptors
    }
}
