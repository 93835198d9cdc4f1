#pragma warning disable 108

namespace EvteNex.ClientInterface.Subscription
{
#region Types

    /// <summary>Feature that manages subscribing clients to topics.</summary>
internal sealed class SubscriptionControlFeature : EvteNex.ClientInterface.Client.Features.Feature, EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionControl
{
#pragma warning disable 618
    /// <summary>The topic selector parser.</summary>
    /// <remarks>INTERNAL: Will be removed in a future release.</remarks>
    [System.Obsolete("INTERNAL: Will be removed in a future release.", false)]
        private readonly EvteNex.ClientInterface.TopicSelectors.ITopicSelectorParser topicSelectorParser;
#pragma warning restore 618


    /// <summary>The service reference used for subscribing clients to topics.</summary>
    private readonly EvteNex.ClientInterface.Services.IServiceReference subscriber;


    /// <summary>The service reference used for unsubscribing clients to topics.</summary>
    private readonly EvteNex.ClientInterface.Services.IServiceReference unsubscriber;


    /// <summary>The service reference used for subscribing clients to topics via filters.</summary>
    private readonly EvteNex.ClientInterface.Services.IServiceReference filterSubscriber;


    /// <summary>The service reference used for unsubscribing clients using topic filters.</summary>
    private readonly EvteNex.ClientInterface.Services.IServiceReference filterUnsubscriber;


    /// <summary>The service reference used for getting current selectors.</summary>
    private readonly EvteNex.ClientInterface.Services.IServiceReference getSelectors;


    /// <summary>The service reference used for force unsubscribing clients from a topic.</summary>
    private readonly EvteNex.ClientInterface.Services.IServiceReference unsubscribeAllControl;


    /// <summary>The service reference used for unsubscribing all scoped selectors using filters.</summary>
    private readonly EvteNex.ClientInterface.Services.IServiceReference unsubscribeAllByFilter;


    /// <summary>Creates a new instance.</summary>
    /// <param name="session">The session owning this feature.</param>
    /// <param name="internalSession">The internal session used to access stack services.</param>
    /// <param name="topicSelectorParser">The topic selector parser.</param>
    public SubscriptionControlFeature(
        EvteNex.ClientInterface.Client.Session.ISession session,
        EvteNex.ClientInterface.V4StackClient.Session.IInternalSession internalSession,
        EvteNex.ClientInterface.TopicSelectors.ITopicSelectorParser topicSelectorParser)
        : base(session, internalSession)
    {
        // Every service reference is obtained once, at construction, and reused for all later
        // requests made through this feature.
        EvteNex.ClientInterface.Services.IServiceLocator serviceLocator =
            internalSession.ServiceLocator;

        this.topicSelectorParser = topicSelectorParser;

        subscriber =
            serviceLocator.ObtainService(
                EvteNex.ClientInterface.Services.Definition.StandardServices.SUBSCRIBE_CONTROL);

        unsubscriber =
            serviceLocator.ObtainService(
                EvteNex.ClientInterface.Services.Definition.StandardServices.UNSUBSCRIBE_CONTROL);

        filterSubscriber =
            serviceLocator.ObtainService(
                EvteNex.ClientInterface.Services.Definition.StandardServices.FILTER_SUBSCRIBE);

        filterUnsubscriber =
            serviceLocator.ObtainService(
                EvteNex.ClientInterface.Services.Definition.StandardServices.FILTER_UNSUBSCRIBE);

        unsubscribeAllControl =
            serviceLocator.ObtainService(
                EvteNex.ClientInterface.Services.Definition.StandardServices.UNSUBSCRIBE_ALL_CONTROL);

        unsubscribeAllByFilter =
            serviceLocator.ObtainService(EvteNex.ClientInterface.Services.Definition.StandardServices
                .UNSUBSCRIBE_ALL_BY_FILTER);

        getSelectors =
            serviceLocator.ObtainService(
                EvteNex.ClientInterface.Services.Definition.StandardServices.GET_SELECTORS);
    }


    /// <summary>Request the server to subscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to subscribe.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> SubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics)
    {
        // The overloads without a scope all delegate using the default selection scope. The
        // overloads without a token use an uncancellable token.
        return
            SubscribeAsync(sessionId, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                System.Threading.CancellationToken.None);
    }


    /// <summary>Request the server to subscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to subscribe.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> SubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        System.Threading.CancellationToken cancellationToken)
    {
        return
            SubscribeAsync(sessionId, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                cancellationToken);
    }


    /// <summary>Request the server to subscribe a client to a topic in the specified scope.</summary>
    /// <param name="sessionId">The ID of the client session to subscribe.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="scope">The selection scope.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> SubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        string scope)
    {
        return SubscribeAsync(sessionId, topics, scope, System.Threading.CancellationToken.None);
    }


    /// <summary>Request the server to subscribe a client to a topic in the specified scope.</summary>
    /// <param name="sessionId">The ID of the client session to subscribe.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="scope">The selection scope.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<object> SubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        string scope,
        System.Threading.CancellationToken cancellationToken)
    {
        if (sessionId == null)
            throw new System.ArgumentNullException("sessionId");

        // Only session IDs that also implement the internal interface can be encoded into a
        // request. Any other implementation of the public interface is rejected here, before
        // anything is sent.
        if (!(sessionId is EvteNex.ClientInterface.Session.IInternalSessionId internalSessionId))
            throw new System.ArgumentException("Invalid session identifier.", "sessionId");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        // The selector is converted and the scope validated while the request is built. A bad
        // scope therefore throws before any message reaches the server.
        SubscriptionRequest request =
            new SubscriptionRequest(internalSessionId,
              topicSelectorParser.AsInternalSelector(topics).Expression,
              EvteNex.ClientInterface.Utils.ClientUtils.ValidateSelectionScope(scope));

        // ConfigureAwait(false) keeps the continuation off the caller's synchronization context.
        // This avoids deadlocks when a caller blocks on the returned task.
        return await subscriber.SendRequestAsync<object>(request, cancellationToken)
            .ConfigureAwait(false);
    }


    /// <summary>Request the server to subscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to subscribe.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> SubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics)
    {
        return
            SubscribeAsync(sessionId, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                System.Threading.CancellationToken.None);
    }


    /// <summary>Request the server to subscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to subscribe.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> SubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics,
        System.Threading.CancellationToken cancellationToken)
    {
        return
            SubscribeAsync(sessionId, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                cancellationToken);
    }


    /// <summary>Request the server to subscribe a client to a topic in the specified scope.</summary>
    /// <param name="sessionId">The ID of the client session to subscribe.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="scope">The selection scope.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> SubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics,
        string scope)
    {
        return SubscribeAsync(sessionId, topics, scope, System.Threading.CancellationToken.None);
    }


    /// <summary>Request the server to subscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to subscribe.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="scope">The selection scope.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<object> SubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics,
        string scope,
        System.Threading.CancellationToken cancellationToken)
    {
        if (sessionId == null)
            throw new System.ArgumentNullException("sessionId");

        if (!(sessionId is EvteNex.ClientInterface.Session.IInternalSessionId internalSessionId))
            throw new System.ArgumentException("Invalid session identifier.", "sessionId");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        // A string selector is parsed here. A parse failure throws before the request is built, so
        // nothing is sent to the server.
        SubscriptionRequest request =
            new SubscriptionRequest(internalSessionId,
                topicSelectorParser.Parse(topics).Expression,
                EvteNex.ClientInterface.Utils.ClientUtils.ValidateSelectionScope(scope));

        return await subscriber.SendRequestAsync<object>(request, cancellationToken)
            .ConfigureAwait(false);
    }


    /// <summary>Request the server to unsubscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> UnsubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics)
    {
        return
            UnsubscribeAsync(sessionId, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                System.Threading.CancellationToken.None);
    }


    /// <summary>Request the server to unsubscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> UnsubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        System.Threading.CancellationToken cancellationToken)
    {
        return
            UnsubscribeAsync(sessionId, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                cancellationToken);
    }


    /// <summary>Request the server to unsubscribe a client from a topic in the specified scope.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="scope">The selection scope.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> UnsubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        string scope)
    {
        return UnsubscribeAsync(sessionId, topics, scope, System.Threading.CancellationToken.None);
    }


    /// <summary>Request the server to unsubscribe a client from a topic in the specified scope.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="scope">The selection scope.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<object> UnsubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        string scope,
        System.Threading.CancellationToken cancellationToken)
    {
        if (sessionId == null)
            throw new System.ArgumentNullException("sessionId");

        if (!(sessionId is EvteNex.ClientInterface.Session.IInternalSessionId internalSessionId))
            throw new System.ArgumentException("Invalid session identifier.", "sessionId");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        SubscriptionRequest request =
            new SubscriptionRequest(internalSessionId,
                topicSelectorParser.AsInternalSelector(topics).Expression,
                EvteNex.ClientInterface.Utils.ClientUtils.ValidateSelectionScope(scope));

        return await unsubscriber.SendRequestAsync<object>(request, cancellationToken)
            .ConfigureAwait(false);
    }


    /// <summary>Request the server to unsubscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> UnsubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics)
    {
        return
            UnsubscribeAsync(sessionId, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                System.Threading.CancellationToken.None);
    }


    /// <summary>Request the server to unsubscribe a client to a topic.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> UnsubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics,
        System.Threading.CancellationToken cancellationToken)
    {
        return
            UnsubscribeAsync(sessionId, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                cancellationToken);
    }


    /// <summary>Request the server to unsubscribe a client from a topic in the specified scope.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="scope">The selection scope.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> UnsubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics,
        string scope)
    {
        return UnsubscribeAsync(sessionId, topics, scope, System.Threading.CancellationToken.None);
    }


    /// <summary>Request the server to unsubscribe a client from a topic in the specified scope.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="scope">The selection scope.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<object> UnsubscribeAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics,
        string scope,
        System.Threading.CancellationToken cancellationToken)
    {
        if (sessionId == null)
            throw new System.ArgumentNullException("sessionId");

        if (!(sessionId is EvteNex.ClientInterface.Session.IInternalSessionId internalSessionId))
            throw new System.ArgumentException("Invalid session identifier.", "sessionId");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        SubscriptionRequest request =
            new SubscriptionRequest(internalSessionId,
                topicSelectorParser.Parse(topics).Expression,
                EvteNex.ClientInterface.Utils.ClientUtils.ValidateSelectionScope(scope));

        return await unsubscriber.SendRequestAsync<object>(request, cancellationToken)
            .ConfigureAwait(false);
    }


    /// <summary>Subscribe all clients that match the specified filter to the topics.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> SubscribeByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics)
    {
        return
            SubscribeByFilterAsync(filter, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                System.Threading.CancellationToken.None);
    }


    /// <summary>Subscribe all clients that match the specified filter to the topics.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> SubscribeByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        System.Threading.CancellationToken cancellationToken)
    {
        return
            SubscribeByFilterAsync(filter, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                cancellationToken);
    }


    /// <summary>Subscribe all clients that match the specified filter to the topics in a given scope.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="scope">The selection scope.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> SubscribeByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        string scope)
    {
        return SubscribeByFilterAsync(filter, topics, scope, System.Threading.CancellationToken.None);
    }


    /// <summary>Subscribe all clients that match the specified filter to the topics in a given scope.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="scope">The selection scope.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> SubscribeByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        string scope,
        System.Threading.CancellationToken cancellationToken)
    {
        if (filter == null)
            throw new System.ArgumentNullException("filter");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterSubscribeRequest request =
            new EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterSubscribeRequest(filter,
              topicSelectorParser.AsInternalSelector(topics).Expression,
              EvteNex.ClientInterface.Utils.ClientUtils.ValidateSelectionScope(scope));

        EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterSubscribeResult
            result = await filterSubscriber.SendRequestAsync<EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterSubscribeResult>(request, cancellationToken).ConfigureAwait(false);

        // The server reports filter parse errors inside the result rather than failing the
        // request. Any non-empty error list becomes an exception, so the selected count is only
        // returned when the filter was accepted.
        if (result.Errors.Count > 0)
            throw new EvteNex.DiffusionCore.Exceptions.InvalidFilterException("Invalid filter.", result.Errors);

        return new SubscriptionByFilterResult(result.NumberSelected);
    }


    /// <summary>Subscribe all clients that match the specified filter to the selectors.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> SubscribeByFilterAsync(
        string filter,
        string topics)
    {
        return
            SubscribeByFilterAsync(filter, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                System.Threading.CancellationToken.None);
    }


    /// <summary>Subscribe all clients that match the specified filter to the topics.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> SubscribeByFilterAsync(
        string filter,
        string topics,
        System.Threading.CancellationToken cancellationToken)
    {
        return
            SubscribeByFilterAsync(filter, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                cancellationToken);
    }


    /// <summary>Subscribe all clients that match the specified filter to the selector in a given scope.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="scope">The selection scope.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> SubscribeByFilterAsync(
        string filter,
        string topics,
        string scope)
    {
        return SubscribeByFilterAsync(filter, topics, scope, System.Threading.CancellationToken.None);
    }


    /// <summary>Subscribe all clients that match the specified filter to the selector in a given scope.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to subscribe to.</param>
    /// <param name="scope">The selection scope.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> SubscribeByFilterAsync(
        string filter,
        string topics,
        string scope,
        System.Threading.CancellationToken cancellationToken)
    {
        if (filter == null)
            throw new System.ArgumentNullException("filter");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterSubscribeRequest request =
            new EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterSubscribeRequest(filter,
                topicSelectorParser.Parse(topics).Expression,
                EvteNex.ClientInterface.Utils.ClientUtils.ValidateSelectionScope(scope));

        EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterSubscribeResult
            result = await filterSubscriber.SendRequestAsync<EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterSubscribeResult>(request, cancellationToken).ConfigureAwait(false);

        // As with the selector overload, filter errors in the result are turned into an exception,
        // and the count is used only when there are none.
        if (result.Errors.Count > 0)
            throw new EvteNex.DiffusionCore.Exceptions.InvalidFilterException("Invalid filter.", result.Errors);

        return new SubscriptionByFilterResult(result.NumberSelected);
    }


    /// <summary>Unsubscribe all clients that match the specified filter from the topics.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics)
    {
        return
            UnsubscribeByFilterAsync(filter, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                System.Threading.CancellationToken.None);
    }


    /// <summary>Unsubscribe all clients that match the specified filter from the topics.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        System.Threading.CancellationToken cancellationToken)
    {
        return
            UnsubscribeByFilterAsync(filter, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                cancellationToken);
    }


    /// <summary>Unsubscribe all clients that match the specified filter from the topics in a given scope.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="scope">The selection scope.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        string scope)
    {
        return UnsubscribeByFilterAsync(filter, topics, scope, System.Threading.CancellationToken.None);
    }


    /// <summary>Unsubscribe all clients that match the specified filter from the topics in a given scope.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="scope">The selection scope.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        string scope,
        System.Threading.CancellationToken cancellationToken)
    {
        if (filter == null)
            throw new System.ArgumentNullException("filter");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterUnsubscribeRequest request =
            new EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterUnsubscribeRequest(
              filter, topicSelectorParser.AsInternalSelector(topics).Expression,
              EvteNex.ClientInterface.Utils.ClientUtils.ValidateSelectionScope(scope));

        EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterUnsubscribeResult
            result = await filterUnsubscriber.SendRequestAsync<EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterUnsubscribeResult>(request, cancellationToken).ConfigureAwait(false);

        // Filter errors come back in the result, not as a failure, so they are raised here before
        // the count is trusted.
        if (result.Errors.Count > 0)
            throw new EvteNex.DiffusionCore.Exceptions.InvalidFilterException("Invalid filter.", result.Errors);

        return new SubscriptionByFilterResult(result.NumberSelected);
    }


    /// <summary>Unsubscribe all clients that match the specified filter from the topics.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeByFilterAsync(
        string filter,
        string topics)
    {
        return
            UnsubscribeByFilterAsync(filter, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                System.Threading.CancellationToken.None);
    }


    /// <summary>Unsubscribe all clients that match the specified filter from the topics.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeByFilterAsync(
        string filter,
        string topics,
        System.Threading.CancellationToken cancellationToken)
    {
        return
            UnsubscribeByFilterAsync(filter, topics,
                EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE,
                cancellationToken);
    }


    /// <summary>Unsubscribe all clients that match the specified filter from the topics in a given scope.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="scope">The selection scope.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeByFilterAsync(
        string filter,
        string topics,
        string scope)
    {
        return UnsubscribeByFilterAsync(filter, topics, scope, System.Threading.CancellationToken.None);
    }


    /// <summary>Unsubscribe all clients that match the specified filter from the topics in a given scope.</summary>
    /// <param name="filter">The session filter.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="scope">The selection scope.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeByFilterAsync(
        string filter,
        string topics,
        string scope,
        System.Threading.CancellationToken cancellationToken)
    {
        if (filter == null)
            throw new System.ArgumentNullException("filter");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterUnsubscribeRequest request =
            new EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterUnsubscribeRequest(
                filter, topicSelectorParser.Parse(topics).Expression,
                EvteNex.ClientInterface.Utils.ClientUtils.ValidateSelectionScope(scope));

        EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterUnsubscribeResult
            result = await filterUnsubscriber.SendRequestAsync<EvteNex.ClientInterface.CommandServices.Commands.Control.Client.ClientFilterUnsubscribeResult>(request, cancellationToken).ConfigureAwait(false);

        // Filter errors returned by the server are raised as an exception, so the count is
        // reported only for a valid filter.
        if (result.Errors.Count > 0)
            throw new EvteNex.DiffusionCore.Exceptions.InvalidFilterException("Invalid filter.", result.Errors);

        return new SubscriptionByFilterResult(result.NumberSelected);
    }


    /// <summary>Unsubscribe the specified client from a topic in all scopes.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> UnsubscribeAllScopesAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics)
    {
        return UnsubscribeAllScopesAsync(sessionId, topics, System.Threading.CancellationToken.None);
    }


    /// <summary>Unsubscribe the specified client from a topic in all scopes.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<object> UnsubscribeAllScopesAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        System.Threading.CancellationToken cancellationToken)
    {
        if (sessionId == null)
            throw new System.ArgumentNullException("sessionId");

        if (!(sessionId is EvteNex.ClientInterface.Session.IInternalSessionId internalSessionId))
            throw new System.ArgumentException("Invalid session identifier.", "sessionId");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        // This request takes the selector first and the session ID second, the reverse of
        // SubscriptionRequest. No scope is sent, so the unsubscription applies to every scope.
        UnsubscribeAllControlRequest request =
            new UnsubscribeAllControlRequest(topicSelectorParser.AsInternalSelector(topics).Expression,
                internalSessionId);

        return await unsubscribeAllControl.SendRequestAsync<object>(request, cancellationToken)
            .ConfigureAwait(false);
    }


    /// <summary>Unsubscribe the specified client from a topic in all scopes.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<object> UnsubscribeAllScopesAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics)
    {
        return UnsubscribeAllScopesAsync(sessionId, topics, System.Threading.CancellationToken.None);
    }


    /// <summary>Unsubscribe the specified client from a topic in all scopes.</summary>
    /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
    /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<object> UnsubscribeAllScopesAsync(
        EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
        string topics,
        System.Threading.CancellationToken cancellationToken)
    {
        if (sessionId == null)
            throw new System.ArgumentNullException("sessionId");

        if (!(sessionId is EvteNex.ClientInterface.Session.IInternalSessionId internalSessionId))
            throw new System.ArgumentException("Invalid session identifier.", "sessionId");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        // The selector comes first and the session ID second. No scope is included, so every scope
        // is affected.
        UnsubscribeAllControlRequest request =
            new UnsubscribeAllControlRequest(
                topicSelectorParser.Parse(topics).Expression,
                internalSessionId);

        return await unsubscribeAllControl.SendRequestAsync<object>(request, cancellationToken)
            .ConfigureAwait(false);
    }


    /// <summary>Unsubscribe all client sessions that match the session filter from a set of topics in all scopes.</summary>
    /// <param name="filter">A session filter choosing the clients to unsubscribe.</param>
    /// <param name="topics">A topic selector choosing the topics to unsubscribe.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeAllScopesByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics)
    {
        return UnsubscribeAllScopesByFilterAsync(filter, topics, System.Threading.CancellationToken.None);
    }


    /// <summary>Unsubscribe all client sessions that match the session filter from a set of topics in all scopes.</summary>
    /// <param name="filter">A session filter choosing the clients to unsubscribe.</param>
    /// <param name="topics">A topic selector choosing the topics to unsubscribe.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeAllScopesByFilterAsync(
        string filter,
        EvteNex.ClientInterface.Client.Topics.ITopicSelector topics,
        System.Threading.CancellationToken cancellationToken)
    {
        if (filter == null)
            throw new System.ArgumentNullException("filter");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        // The selector comes first and the filter second, with no scope. A filter rejected by the
        // server is reported through the error list of the CountOrParserErrors result.
        UnsubscribeAllByFilterRequest request =
            new UnsubscribeAllByFilterRequest(topicSelectorParser.AsInternalSelector(topics).Expression,
                filter);

        EvteNex.ClientInterface.Common.CountOrParserErrors
            result =
                await unsubscribeAllByFilter.SendRequestAsync<EvteNex.ClientInterface.Common.CountOrParserErrors>(request, cancellationToken)
                    .ConfigureAwait(false);

        // A non-empty error list means the filter was rejected. In that case Count is not
        // returned.
        if (result.Errors.Count > 0)
            throw new EvteNex.DiffusionCore.Exceptions.InvalidFilterException("Invalid filter.", result.Errors);

        return new SubscriptionByFilterResult(result.Count);
    }


    /// <summary>Unsubscribe all client sessions that match the session filter from a set of topics in all scopes.</summary>
    /// <param name="filter">A session filter choosing the clients to unsubscribe.</param>
    /// <param name="topics">A topic selector choosing the topics to unsubscribe.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeAllScopesByFilterAsync(
        string filter,
        string topics)
    {
        return UnsubscribeAllScopesByFilterAsync(filter, topics, System.Threading.CancellationToken.None);
    }


    /// <summary>Unsubscribe all client sessions that match the session filter from a set of topics in all scopes.</summary>
    /// <param name="filter">A session filter choosing the clients to unsubscribe.</param>
    /// <param name="topics">A topic selector choosing the topics to unsubscribe.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<EvteNex.ClientInterface.Client.Features.Control.Topics.ISubscriptionByFilterResult> UnsubscribeAllScopesByFilterAsync(
        string filter,
        string topics,
        System.Threading.CancellationToken cancellationToken)
    {
        if (filter == null)
            throw new System.ArgumentNullException("filter");

        if (topics == null)
            throw new System.ArgumentNullException("topics");

        UnsubscribeAllByFilterRequest request =
            new UnsubscribeAllByFilterRequest(topicSelectorParser.Parse(topics).Expression, filter);

        EvteNex.ClientInterface.Common.CountOrParserErrors
            result =
                await unsubscribeAllByFilter.SendRequestAsync<EvteNex.ClientInterface.Common.CountOrParserErrors>(request, cancellationToken)
                    .ConfigureAwait(false);

        // A rejected filter is signalled through the error list and raised here, so Count is
        // returned only on success.
        if (result.Errors.Count > 0)
            throw new EvteNex.DiffusionCore.Exceptions.InvalidFilterException("Invalid filter.", result.Errors);

        return new SubscriptionByFilterResult(result.Count);
    }


    /// <summary>Return the active subscriptions for the specified session.</summary>
    /// <param name="sessionId">The ID of the client session to retrieve active subscriptions.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public System.Threading.Tasks.Task<System.Collections.Generic.IDictionary<string, System.Collections.Generic.List<EvteNex.ClientInterface.Client.Features.Control.Topics.ITopicSelection>>>
        GetTopicSelectionsAsync(
            EvteNex.ClientInterface.Client.Session.ISessionId sessionId)
    {
        return GetTopicSelectionsAsync(sessionId, System.Threading.CancellationToken.None);
    }


    /// <summary>Return the active subscriptions for the specified session.</summary>
    /// <param name="sessionId">The ID of the client session to retrieve active subscriptions.</param>
    /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
    ///
    /// <returns>An indication of completion of the task.</returns>
    public async System.Threading.Tasks.Task<System.Collections.Generic.IDictionary<string, System.Collections.Generic.List<EvteNex.ClientInterface.Client.Features.Control.Topics.ITopicSelection>>>
        GetTopicSelectionsAsync(
            EvteNex.ClientInterface.Client.Session.ISessionId sessionId,
            System.Threading.CancellationToken cancellationToken)
    {
        if (sessionId == null)
            throw new System.ArgumentNullException("sessionId");

        if (!(sessionId is EvteNex.ClientInterface.Session.IInternalSessionId internalSessionId))
            throw new System.ArgumentException("Invalid session identifier.", "sessionId");

        GetSelectorsRequest request = new GetSelectorsRequest(internalSessionId);

        GetSelectorsResult result =
            await getSelectors.SendRequestAsync<GetSelectorsResult>(request, cancellationToken).ConfigureAwait(false);

        // The raw per-scope selector map from the server is turned into selection objects using
        // the same parser that encoded the outgoing selectors.
        return
            EvteNex.ClientInterface.Utils.ClientUtils.ConvertSelectorMap(result.Scopes, topicSelectorParser);
    }
}

  /// <summary>A request message to subscribe or unsubscribe the clients that match the session filter to the given selector.
  /// This is serialized on the way in and the result is sent back as a query result.</summary>
internal sealed class SubscriptionByFilterRequest
{
      /// <summary>The filter used to select clients.</summary>
  public string SessionFilter { get; }


      /// <summary>The selector used to select topics.</summary>
  public string TopicSelector { get; }


      /// <summary>The selector scope to subscribe to.</summary>
  public string Scope { get; }

    /// <summary>Creates a new instance.</summary>
    /// <param name="sessionFilter">The client session filter.</param>
    /// <param name="selector">The topic selector.</param>
    /// <param name="scope">The selection scope.</param>
  public SubscriptionByFilterRequest(string sessionFilter, string selector, string scope)
  {
      // All three values are required, because they are serialized as strings and used in hashing
      // and equality. A null value fails at construction rather than later.
      SessionFilter = sessionFilter ?? throw new System.ArgumentNullException("sessionFilter");
      TopicSelector = selector ?? throw new System.ArgumentNullException("selector");
      Scope = scope ?? throw new System.ArgumentNullException("scope");
  }


  public override int GetHashCode()
  {
      // The hash is built from the same three fields that Equals compares, so equal requests
      // always hash alike.
      return HashCode.Combine(
          TopicSelector.GetHashCode(),
          SessionFilter.GetHashCode(),
          Scope.GetHashCode());
  }

  public override bool Equals(object obj)
  {
      // A reference-equal object is treated as equal without comparing its fields.
      if (obj == this)
          return true;
      if (!(obj is SubscriptionByFilterRequest r))
          return false;
      // Fields are compared with ordinal string equality, so a filter or scope that differs only
      // in case counts as a different request.
      return TopicSelector == r.TopicSelector && SessionFilter.Equals(r.SessionFilter) &&
          Scope.Equals(r.Scope);
  }

  public override string ToString()
  {
        return $"{GetType().Name}[{SessionFilter}, {TopicSelector}, {Scope}]";
  }
}

  /// <summary>Serializer/deserializer for subscription by filter requests.</summary>
internal sealed class SubscriptionByFilterRequestSerializer :
  EvteNex.DiffusionCore.Serialization.AbstractSerializer<SubscriptionByFilterRequest>
{
    /// <summary>Serialize a message onto the given stream.</summary>
    ///
    /// <param name="output">The stream to write the serialized instance to.</param>
    /// <param name="value">The object instance to serialize.</param>
    ///
    /// <exception cref="System.ArgumentNullException">If either <code>output</code> or
    /// <code>value</code> are <code>null</code></exception>
  public override void Write(System.IO.Stream output, SubscriptionByFilterRequest value)
  {
      // The write order is session filter, selector, then scope. ReadUnchecked must read the
      // fields in exactly this order, or they will be swapped on decoding.
      EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.WriteString(output, value.SessionFilter);
      EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.WriteString(output, value.TopicSelector);
      EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.WriteString(output, value.Scope);
  }


    /// <summary>Deserialize a message from the given stream.</summary>
    ///
    /// <param name="input">The stream from which to read the serialized form.</param>
    ///
    /// <returns>The deserialized instance.</returns>
    ///
    /// <exception cref="System.ArgumentNullException">If <code>input</code> is
    /// <code>null</code></exception>
  protected override SubscriptionByFilterRequest ReadUnchecked(
    System.IO.Stream input)
  {
      // The read order mirrors Write. Reordering either method breaks compatibility with the
      // encoded form.
      string sessionFilter = EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.ReadString(input);
      string selector = EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.ReadString(input);
      string scope = EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.ReadString(input);

    // Decoded values go through the constructor, so a null string read from the stream throws
    // ArgumentNullException.
    return new SubscriptionByFilterRequest(sessionFilter, selector, scope);
  }
}

  /// <summary>A request message to select topics by selector (without subscribing any sessions).
  /// This is serialized on the way in and the result is sent back as a query result.</summary>
internal sealed class TopicSelectionRequest
{
      /// <summary>Get the selector to lookup.</summary>
  public string TopicSelector { get; }


      /// <summary>Get the selection scope to search in.</summary>
  public string Scope { get; }


    /// <summary>Creates a new instance.</summary>
    /// <param name="selector">The selector to lookup.</param>
    /// <param name="scope">The selection scope to search in.</param>
  public TopicSelectionRequest(string selector, string scope)
  {
    TopicSelector = selector;
    Scope = scope;
  }


  public override int GetHashCode()
  {
    // The hash covers the same two fields that Equals compares.
    return HashCode.Combine(TopicSelector.GetHashCode(), Scope.GetHashCode());
  }

  public override bool Equals(object obj)
  {
    if (obj == this)
      return true;

    if (!(obj is TopicSelectionRequest r))
      return false;

    // Both fields use ordinal string equality.
    return TopicSelector == r.TopicSelector &&
           Scope == r.Scope;
  }

  public override string ToString()
  {
    System.Text.StringBuilder b = new System.Text.StringBuilder(
        "TopicSelectionRequest [TopicSelector=" + TopicSelector +
        ", Selection Scope=");

    // The default scope is shown with a readable marker instead of its raw value, so that log
    // output stays clear.
    if (EvteNex.ClientInterface.Topics.TopicsFeature.DEFAULT_SELECTION_SCOPE.Equals(Scope))
    {
      b.Append("$default");
    }
    else
    {
      b.Append(Scope);
    }

    b.Append(']');

    return b.ToString();
  }
}

#endregion



} // namespace
