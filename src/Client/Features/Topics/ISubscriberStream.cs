using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features.Topics
{
    /// <summary>
    ///     This class describes client callbacks for receiving notification that a session
    ///     has been successfully subscribed to or unsubscribed from topic updates matching the
    ///     provided topic selector.
    /// </summary>
    /// <remarks>
    ///     Implementations of <see cref="ISubscriberStream" /> must ensure that any long-running
    ///     operations are dispatched to another thread.   The Session Thread used to deliver events
    ///     to Stream implementations is shared by all streams on the same <see cref="ISession" /> and
    ///     so blocking the Session Thread can cause unwanted problems in applications
    ///     (such as spurious timeouts or reconnects).  In addition any operations that require
    ///     waiting for contect from the server will result in a deadlock, so don't do that sort
    ///     of thing in Session Thread callbacks.
    /// </remarks>
    public interface ISubscriberStream : Callbacks.IStream
    {
        /// <summary>
        ///     Callback to indicate to a subscriber that it has subscribed to a topic matching a provided
        ///     TopicSelector.
        /// </summary>
        /// <param name="topicPath">topicPath</param>
        /// <param name="specification">The topic specification of the subscribed topic</param>
        void OnSubscription(string topicPath, ITopicSpecification specification);

        /// <summary>
        ///     Callback to indicate to a subscriber that has been unsubscribed from a topic.
        /// </summary>
        /// <param name="topicPath">topicPath</param>
        /// <param name="specification">The topic specification of the subscribed topic</param>
        /// <param name="reason">The reason, as an <see cref="TopicUnsubscribeReason"/>, for the unsubscription from the topic.</param>
        void OnUnsubscription(
            string topicPath, ITopicSpecification specification, TopicUnsubscribeReason reason);
    }

    /// <summary>
    ///     This class describes client callbacks for receiving notification that the session
    ///     has been subscribed or unsubscribed to topics matching the provided TopicSelector and to
    ///     receive topic updates on these topics.
    /// </summary>
    public interface IValueStream<in TValue> : ISubscriberStream
    {
        /// <summary>
        ///     Callback to indicate that a new value has been received for a topic matching topic
        ///     selector.
        /// </summary>
        /// <param name="topicPath">topicPath</param>
        /// <param name="specification">The topic specification of the subscribed topic</param>
        /// <param name="oldValue">old value</param>
        /// <param name="newValue">new value</param>
        void OnValue(
            string topicPath,
            ITopicSpecification specification,
            TValue oldValue,
            TValue newValue);
    }
}
