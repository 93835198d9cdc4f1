using System.Timers;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// Represents a topic topicRouting.
    /// </summary>
    internal interface ITopicRouting : IStreamRegistry
    {
        /// <summary>
        /// Notify the topic topicRouting that a subscription to a topic has succeeded.
        /// </summary>
        /// <param name="topicId">The id of the topic.</param>
        /// <param name="topicPath">The path of the topic.</param>
        /// <param name="specification">The topic specification.</param>
        void NotifySubscription(int topicId, string topicPath, ITopicSpecification specification);

        /// <summary>
        /// Notify the topic topicRouting that a value has been received for a value topic.
        /// </summary>
        /// <param name="session">The internal session.</param>
        /// <param name="topicId">The id of the topic.</param>
        /// <param name="data">The value data.</param>
        void NotifyValue(IInternalSession session, int topicId, IBytes data);


        /// <summary>
        /// Notify the topic topicRouting that a value has been received for a value topic.
        /// </summary>
        /// <param name="session">The internal session.</param>
        /// <param name="topicPath">The path of the topic.</param>
        /// <param name="data">The value data.</param>
        void NotifyValue(IInternalSession session, string topicPath, IBytes data);

        /// <summary>
        /// Notify the topic topicRouting that a delta has been received for a delta topic.
        /// </summary>
        /// <param name="session">The internal session.</param>
        /// <param name="topicId">The id of the topic.</param>
        /// <param name="data">The delta data.</param>
        void NotifyDelta(IInternalSession session, int topicId, IBytes data);

        /// <summary>
        /// Notify the topic topicRouting that a delta has been received for a delta topic.
        /// </summary>
        /// <param name="session">The internal session.</param>
        /// <param name="topicPath">The path of the topic.</param>
        /// <param name="data">The delta data.</param>
        void NotifyDelta(IInternalSession session, string topicPath, IBytes data);

        /// <summary>
        /// Notify the topic topicRouting of an unsubscription.
        /// </summary>
        /// <param name="topicId">The topic id.</param>
        /// <param name="reason">The reason for the unsubscription.</param>
        void NotifyUnsubscription(int topicId, TopicUnsubscribeReason reason);

        /// <summary>
        /// Disable value caching.
        /// </summary>
        /// <remarks>
        /// To re-enable value caching, the object must be discarded and re-created.
        /// </remarks>
        void DisableValueCaching();

        /// <summary>
        /// Notify the topic topicRouting that the local topic tree has been refreshed.
        /// </summary>
        void NotifyUnsubscriptionOfAllTopics();

        /// <summary>
        /// Close the topic topicRouting.
        /// </summary>
        void Close();
    }
}
