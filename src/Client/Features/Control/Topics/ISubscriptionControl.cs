using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The feature that allows a session to subscribe other sessions to topics and unsubscribe
    /// them, one session at a time or all the sessions that match a session filter, and to read
    /// the topic selections of another session.
    /// </summary>
    public interface ISubscriptionControl : IFeature
    {
        /// <summary>Request the server to subscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to subscribe.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> SubscribeAsync(ISessionId sessionId, ITopicSelector topics);

        /// <summary>Request the server to subscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to subscribe.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> SubscribeAsync(ISessionId sessionId, ITopicSelector topics, CancellationToken cancellationToken);

        /// <summary>Request the server to subscribe a client to a topic in the specified scope.</summary>
        /// <param name="sessionId">The ID of the client session to subscribe.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="scope">The selection scope.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> SubscribeAsync(ISessionId sessionId, ITopicSelector topics, string scope);

        /// <summary>Request the server to subscribe a client to a topic in the specified scope.</summary>
        /// <param name="sessionId">The ID of the client session to subscribe.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="scope">The selection scope.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> SubscribeAsync(ISessionId sessionId, ITopicSelector topics, string scope, CancellationToken cancellationToken);

        /// <summary>Request the server to subscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to subscribe.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> SubscribeAsync(ISessionId sessionId, string topics);

        /// <summary>Request the server to subscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to subscribe.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> SubscribeAsync(ISessionId sessionId, string topics, CancellationToken cancellationToken);

        /// <summary>Request the server to subscribe a client to a topic in the specified scope.</summary>
        /// <param name="sessionId">The ID of the client session to subscribe.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="scope">The selection scope.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> SubscribeAsync(ISessionId sessionId, string topics, string scope);

        /// <summary>Request the server to subscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to subscribe.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="scope">The selection scope.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> SubscribeAsync(ISessionId sessionId, string topics, string scope, CancellationToken cancellationToken);

        /// <summary>Request the server to unsubscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAsync(ISessionId sessionId, ITopicSelector topics);

        /// <summary>Request the server to unsubscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAsync(ISessionId sessionId, ITopicSelector topics, CancellationToken cancellationToken);

        /// <summary>Request the server to unsubscribe a client from a topic in the specified scope.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="scope">The selection scope.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAsync(ISessionId sessionId, ITopicSelector topics, string scope);

        /// <summary>Request the server to unsubscribe a client from a topic in the specified scope.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="scope">The selection scope.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAsync(ISessionId sessionId, ITopicSelector topics, string scope, CancellationToken cancellationToken);

        /// <summary>Request the server to unsubscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAsync(ISessionId sessionId, string topics);

        /// <summary>Request the server to unsubscribe a client to a topic.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAsync(ISessionId sessionId, string topics, CancellationToken cancellationToken);

        /// <summary>Request the server to unsubscribe a client from a topic in the specified scope.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="scope">The selection scope.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAsync(ISessionId sessionId, string topics, string scope);

        /// <summary>Request the server to unsubscribe a client from a topic in the specified scope.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="scope">The selection scope.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAsync(ISessionId sessionId, string topics, string scope, CancellationToken cancellationToken);

        /// <summary>Subscribe all clients that match the specified filter to the topics.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> SubscribeByFilterAsync(string filter, ITopicSelector topics);

        /// <summary>Subscribe all clients that match the specified filter to the topics.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> SubscribeByFilterAsync(string filter, ITopicSelector topics, CancellationToken cancellationToken);

        /// <summary>Subscribe all clients that match the specified filter to the topics in a given scope.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="scope">The selection scope.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> SubscribeByFilterAsync(string filter, ITopicSelector topics, string scope);

        /// <summary>Subscribe all clients that match the specified filter to the topics in a given scope.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="scope">The selection scope.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> SubscribeByFilterAsync(string filter, ITopicSelector topics, string scope, CancellationToken cancellationToken);

        /// <summary>Subscribe all clients that match the specified filter to the selectors.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> SubscribeByFilterAsync(string filter, string topics);

        /// <summary>Subscribe all clients that match the specified filter to the topics.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> SubscribeByFilterAsync(string filter, string topics, CancellationToken cancellationToken);

        /// <summary>Subscribe all clients that match the specified filter to the selector in a given scope.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="scope">The selection scope.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> SubscribeByFilterAsync(string filter, string topics, string scope);

        /// <summary>Subscribe all clients that match the specified filter to the selector in a given scope.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to subscribe to.</param>
        /// <param name="scope">The selection scope.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> SubscribeByFilterAsync(string filter, string topics, string scope, CancellationToken cancellationToken);

        /// <summary>Unsubscribe all clients that match the specified filter from the topics.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeByFilterAsync(string filter, ITopicSelector topics);

        /// <summary>Unsubscribe all clients that match the specified filter from the topics.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeByFilterAsync(string filter, ITopicSelector topics, CancellationToken cancellationToken);

        /// <summary>Unsubscribe all clients that match the specified filter from the topics in a given scope.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="scope">The selection scope.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeByFilterAsync(string filter, ITopicSelector topics, string scope);

        /// <summary>Unsubscribe all clients that match the specified filter from the topics in a given scope.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="scope">The selection scope.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeByFilterAsync(string filter, ITopicSelector topics, string scope, CancellationToken cancellationToken);

        /// <summary>Unsubscribe all clients that match the specified filter from the topics.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeByFilterAsync(string filter, string topics);

        /// <summary>Unsubscribe all clients that match the specified filter from the topics.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeByFilterAsync(string filter, string topics, CancellationToken cancellationToken);

        /// <summary>Unsubscribe all clients that match the specified filter from the topics in a given scope.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="scope">The selection scope.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeByFilterAsync(string filter, string topics, string scope);

        /// <summary>Unsubscribe all clients that match the specified filter from the topics in a given scope.</summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="scope">The selection scope.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeByFilterAsync(string filter, string topics, string scope, CancellationToken cancellationToken);

        /// <summary>Unsubscribe the specified client from a topic in all scopes.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAllScopesAsync(ISessionId sessionId, ITopicSelector topics);

        /// <summary>Unsubscribe the specified client from a topic in all scopes.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAllScopesAsync(ISessionId sessionId, ITopicSelector topics, CancellationToken cancellationToken);

        /// <summary>Unsubscribe the specified client from a topic in all scopes.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAllScopesAsync(ISessionId sessionId, string topics);

        /// <summary>Unsubscribe the specified client from a topic in all scopes.</summary>
        /// <param name="sessionId">The ID of the client session to unsubscribe.</param>
        /// <param name="topics">A selector representing the topics to unsubscribe from.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<object> UnsubscribeAllScopesAsync(ISessionId sessionId, string topics, CancellationToken cancellationToken);

        /// <summary>Unsubscribe all client sessions that match the session filter from a set of topics in all scopes.</summary>
        /// <param name="filter">A session filter choosing the clients to unsubscribe.</param>
        /// <param name="topics">A topic selector choosing the topics to unsubscribe.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeAllScopesByFilterAsync(string filter, ITopicSelector topics);

        /// <summary>Unsubscribe all client sessions that match the session filter from a set of topics in all scopes.</summary>
        /// <param name="filter">A session filter choosing the clients to unsubscribe.</param>
        /// <param name="topics">A topic selector choosing the topics to unsubscribe.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeAllScopesByFilterAsync(string filter, ITopicSelector topics, CancellationToken cancellationToken);

        /// <summary>Unsubscribe all client sessions that match the session filter from a set of topics in all scopes.</summary>
        /// <param name="filter">A session filter choosing the clients to unsubscribe.</param>
        /// <param name="topics">A topic selector choosing the topics to unsubscribe.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeAllScopesByFilterAsync(string filter, string topics);

        /// <summary>Unsubscribe all client sessions that match the session filter from a set of topics in all scopes.</summary>
        /// <param name="filter">A session filter choosing the clients to unsubscribe.</param>
        /// <param name="topics">A topic selector choosing the topics to unsubscribe.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<ISubscriptionByFilterResult> UnsubscribeAllScopesByFilterAsync(string filter, string topics, CancellationToken cancellationToken);

        /// <summary>Return the active subscriptions for the specified session.</summary>
        /// <param name="sessionId">The ID of the client session to retrieve active subscriptions.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<IDictionary<string, List<ITopicSelection>>> GetTopicSelectionsAsync(ISessionId sessionId);

        /// <summary>Return the active subscriptions for the specified session.</summary>
        /// <param name="sessionId">The ID of the client session to retrieve active subscriptions.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>An indication of completion of the task.</returns>
        Task<IDictionary<string, List<ITopicSelection>>> GetTopicSelectionsAsync(ISessionId sessionId, CancellationToken cancellationToken);
    }
}
