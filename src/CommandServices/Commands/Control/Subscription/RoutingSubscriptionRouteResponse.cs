/*
 * Models a routing subscription response that routes the subscription to a target topic path,
 * pairing the callback conversation id with that path. IsRouting is always true, which makes
 * RoutingSubscriptionResponseSerialiser write the path and not an empty string.
 */
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription
{
    /// <summary>
    /// Routing response being a Route response.
    /// </summary>
    internal class RoutingSubscriptionRouteResponse : IRoutingSubscriptionResponse
    {
        private readonly ConversationId theConversationId;
        private readonly string theTopicPath;
        /// <inheritdoc/>
        public bool IsRouting => true;

        /// <inheritdoc/>
        public string TargetTopicPath => theTopicPath;

        /// <inheritdoc/>
        public ConversationId ConversationId => theConversationId;

        /// <summary>
        /// Create RoutingSubscriptionRouteResponse.
        /// </summary>
        /// <param name="cid">The conversationId<see cref="ConversationId"/></param>
        /// <param name="topicPath">The topicPath<see cref="string"/></param>
        public RoutingSubscriptionRouteResponse(ConversationId cid, string topicPath)
        {
            theConversationId = cid;
            theTopicPath = topicPath;
        }

        /// <inheritdoc></inheritdoc>
        public override int GetHashCode()
        {
            // Hashes the conversation id and the target path, the same two fields Equals compares.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, ConversationId, theTopicPath);
        }

        /// <inheritdoc></inheritdoc>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // This is a pattern test, so an instance of a subclass can also match here.
            if (!(obj is RoutingSubscriptionRouteResponse other))
            {
                return false;
            }

            // Both the conversation id and the target path must match, and the path comparison is
            // ordinal string Equals.
            return ConversationId.Equals(other.ConversationId) && theTopicPath.Equals(other.theTopicPath);
        }

        /// <inheritdoc></inheritdoc>
        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            return $"{GetType().Name}[{ConversationId}, {theTopicPath}]";
        }
    }
}
