using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A routing protocol between a low level router layer and a higher level feature
    /// interface which provides subscriptions.
    /// </summary>
    internal interface ITopicRoutingSubscriptionListener
    {
        /// <summary>
        /// Invoked to request functionality.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="details">The details.</param>
        void OnSubscription(string topicPath, ITopicDetails details);

        /// <summary>
        /// Invoked to request functionality.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="reason">The reason.</param>
        void OnUnsubscription(string topicPath, TopicUnsubscribeReason reason);
    }
}
