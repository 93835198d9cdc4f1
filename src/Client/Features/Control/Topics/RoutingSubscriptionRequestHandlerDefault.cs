using System;
using NLog;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Default <see cref="IRoutingSubscriptionRequestHandler"/> implementation. 
    /// Note: Routing topics are deprecated and this class will be removed in a future release.
    /// The more powerful ISessionTrees feature should be used instead.
    /// </summary>
    [Obsolete("Routing topics are deprecated. The more powerful ISessionTrees feature should be used in their place.")]
    public class RoutingSubscriptionRequestHandlerDefault : TopicTreeHandlerDefault, IRoutingSubscriptionRequestHandler
    {
        private static readonly ILogger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>Deferral confirmation.</summary>
        /// <param name="request">Request to handle.</param>
        public virtual void OnSubscriptionRequest(IRoutingSubscriptionRequest request)
        {
            // Logs the request and always defers it, leaving the choice of topic to the server.
            LOG.Info("Subscription request: {0}", request);
            request.Defer();
        }
    }
}
