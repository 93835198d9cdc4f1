using EvteNex.ClientInterface.Client.Session;
using System;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// A remote subscription request to a routing topic. The request should either be
    /// deferred (for the server to make the decision on an alternative topic), or routed
    /// to a topic on the local server.
    /// Note: Routing topics are deprecated and this interface will be removed in a future release.
    /// The more powerful ISessionTrees feature should be used instead.
    /// </summary>
    [Obsolete("Routing topics are deprecated. The more powerful ISessionTrees feature should be used in their place.")]
    public interface IRoutingSubscriptionRequest
    {
        /// <summary>
        /// The session ID of the remote client requesting subscription.
        /// </summary>
        ISessionId SessionId { get; }

        /// <summary>
        /// The topic path to which the remote client is requesting subscription.
        /// </summary>
        string TopicPath { get; }

        /// <summary>
        /// Indicates that the subscription request should be deferred, and
        /// handled instead by the topic selected by the server, or failing that,
        /// by a topic higher up the topic tree.
        /// </summary>
        void Defer();

        /// <summary>
        /// Routes the client to the specified topic path, passing the given subscription
        /// callback to receive notification of the success or failure of the subscription.
        /// </summary>
        /// <param name="topicPath">Topic path to route the client to.</param>
        /// <param name="callback">Callback to receive notification of the subscription
        /// status.</param>
        void Route(string topicPath, ISubscriptionCallback callback);

        /// <summary>
        /// Routes the client to the specified topic path, passing the given subscription
        /// callback to receive notification of the success or failure of the subscription.
        /// </summary>
        /// <typeparam name="TC">Type of the context.</typeparam>
        /// <param name="topicPath">Topic path to route the client to.</param>
        /// <param name="context">Subscription callback context.</param>
        /// <param name="callback">Callback to receive notification of the subscription
        /// status.</param>
        void Route<TC>(string topicPath, TC context, ISubscriptionContextCallback<TC> callback);
    }
}
