using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    ///     Represents a stream proxy object held within a topic cache entry.
    /// </summary>
    internal interface IStreamProxy
    {
        /// <summary>
        ///     Returns true if the stream is closed, else false.
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        ///     Notify the stream that a new topic in a subscription has been added.
        /// </summary>
        /// <param name="topicPath">The newly added topic path.</param>
        /// <param name="topicSpecification">The specification of the new topic.</param>
        void OnSubscription(string topicPath, ITopicSpecification topicSpecification);

        /// <summary>
        ///     Notify the stream that a topic in a subscription has been removed.
        /// </summary>
        /// <param name="topicPath">The removed topic path.</param>
        /// <param name="topicSpecification">The specification of the removed topic.</param>
        /// <param name="reason">The unsubscription reason.</param>
        void OnUnsubscription(string topicPath, ITopicSpecification topicSpecification, TopicUnsubscribeReason reason);

        /// <summary>
        ///     Notify the stream of a fatal error on the topic stream.
        /// </summary>
        /// <param name="reason">A reason for why the stream was closed.</param>
        void OnError(ErrorReason reason);

        /// <summary>
        ///     Gets the value stream.
        /// </summary>
        /// <returns>The value stream, if not closed, else null.</returns>
        ISubscriberStream GetStream();
    }
}
