using System;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Handler for remote subscription requests for any selected topic path in the topic tree to
    /// which this handler is bound. The handler will be deactivated by the server if no acceptable
    /// topic path can be found in the topic tree.
    /// Note: Routing topics are deprecated and this interface will be removed in a future release.
    /// The more powerful ISessionTrees feature should be used instead.
    /// </summary>
    [Obsolete("Routing topics are deprecated. The more powerful ISessionTrees feature should be used in their place.")]
    public interface IRoutingSubscriptionRequestHandler : ITopicTreeHandler
    {
        /// <summary>
        /// Notifies an incoming subscription request.
        /// </summary>
        /// <param name="request">The subscription request.</param>
        void OnSubscriptionRequest(IRoutingSubscriptionRequest request);
    }
}
