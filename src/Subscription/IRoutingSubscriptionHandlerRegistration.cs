using EvteNex.ClientInterface.Client.Features.Control.Topics;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// Registration for server handling of remote subscription requests routed to A
    /// topic from the client. If this is the topmost handler,
    /// server session started notifications will be sent each time a client's
    /// session is started. Otherwise server session started notifications will
    /// be send only if this handler is selected by another router.
    /// </summary>
    internal interface IRoutingSubscriptionHandlerRegistration
    {
        /// <summary>
        /// Register the request handler for topic selectors supplied by
        /// remote subscription request routers. The handler will be enabled
        /// only as long as it is selected by some other request handler.
        /// </summary>
        /// <param name="topicPath">Topic path selecting the default target topic.</param>
        /// <param name="handler">Control request handler.</param>
        void Register(string topicPath, IRoutingSubscriptionRequestHandler handler);
    }
}
