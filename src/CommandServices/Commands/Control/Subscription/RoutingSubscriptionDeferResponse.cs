/*
 * Models the response to a routing subscription control request that declines to route, carrying
 * only the callback conversation id. It reports IsRouting as false and has no target path, and
 * RoutingSubscriptionResponseSerialiser uses that to write an empty path in its place.
 */
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription
{
    /// <summary>
    /// A response to a <see cref="RoutingSubscriptionControlRequest"/> which means that the request should
    /// be forwarded to another interested engine.
    /// </summary>
    internal class RoutingSubscriptionDeferResponse : IRoutingSubscriptionResponse
    {
        private readonly ConversationId theConversationId;

        /// <inheritdoc/>
        public bool IsRouting => false;

        /// <inheritdoc/>
        public string TargetTopicPath => null;

        /// <inheritdoc/>
        public ConversationId ConversationId => theConversationId;

        /// <summary>
        /// Create RoutingSubscriptionDeferResponse.
        /// </summary>
        /// <param name="cid">The conversationId<see cref="ConversationId"/></param>
        public RoutingSubscriptionDeferResponse(ConversationId cid)
        {
            theConversationId = cid;
        }

        /// <inheritdoc></inheritdoc>
        public override int GetHashCode()
        {
            // Only the conversation id feeds the hash, matching the one field Equals compares.
            return HashCode.Calculate<ConversationId>(HashCode.INITIAL_HASH, ConversationId);
        }

        /// <inheritdoc></inheritdoc>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // The exact runtime type must match, so an instance of a subclass is never equal to
            // this one.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            if (!(obj is RoutingSubscriptionDeferResponse other))
            {
                return false;
            }

            // Two defer responses are equal when their conversation ids are equal.
            return ConversationId.Equals(other.ConversationId);
        }

        /// <inheritdoc></inheritdoc>
        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            return $"{GetType().Name}[{ConversationId}]";
        }
    }
}
