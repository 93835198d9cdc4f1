using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features.Topics
{
    /// <summary>
    /// A base subscriber stream with default method implementations.
    /// </summary>
    public class DefaultSubscriberStream : DefaultStream, ISubscriberStream
    {
        /// <summary>
        /// Only logs at Debug level. Subclasses override the callbacks to act on events.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Callback that is invoked when a subscription is successful.
        /// </summary>
        /// <param name="topicPath">the path of the topic that was subscribed.</param>
        /// <param name="specification">the topic specification of the topic that was subscribed.</param>
        public virtual void OnSubscription(string topicPath, ITopicSpecification specification)
        {
            // The specification is logged through its own string form.
            LOG.Debug("{0} - Topic {1} subscribed {2}", (object)this, topicPath, specification);
        }

        /// <summary>
        /// Callback that is invoked when a unsubscription is successful.
        /// </summary>
        /// <param name="topicPath">the path of the topic that was unsubscribed.</param>
        /// <param name="specification">the topic specification of the topic that was unsubscribed.</param>
        /// <param name="reason">the reason that the topic was unsubscribed.</param>
        public virtual void OnUnsubscription(string topicPath, ITopicSpecification specification,
            TopicUnsubscribeReason reason)
        {
            // Logs the path and reason only; the specification is not written here.
            LOG.Debug("{0} - Topic {1} unsubscribed {2}", (object)this, topicPath, reason);
        }
    }
}
