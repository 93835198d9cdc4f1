using EvteNex.ClientInterface.Conversation;
using System;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// Response to a routing subscription request.
    /// </summary>
    internal sealed class RoutingSubscriptionResponse
    {
        /// <summary>
        /// Creates a response that indicates a target topic path to route to.
        /// <param name="cid">The conversation id.</param>
        /// <param name="topicPath">Topic path to route to.</param>
        /// <returns>The response.</returns>
        /// </summary>
        public static RoutingSubscriptionResponse CreateRoutingResponse(ConversationId cid, string topicPath)
        {
            // Null path is rejected; only CreateDeferredResponse may produce a null target.
            if (cid == null)
            {
                throw new ArgumentNullException(nameof(cid));
            }

            if (topicPath == null)
            {
                throw new ArgumentNullException(nameof(topicPath));
            }

            return new RoutingSubscriptionResponse(cid, topicPath);
        }

        /// <summary>
        /// Creates a response that defers the subscription request.
        /// <param name="cid">The conversation id.</param>
        /// <returns>The response.</returns>
        /// </summary>
        public static RoutingSubscriptionResponse CreateDeferredResponse(ConversationId cid)
        {
            if (cid == null)
            {
                throw new ArgumentNullException(nameof(cid));
            }

            // A null target marks the response as deferred; IsRouting depends on this.
            return new RoutingSubscriptionResponse(cid, null);
        }

        /// <summary>
        /// Get the target topic path for this response.
        /// </summary>
        public string TargetTopicPath { get; }

        /// <summary>
        /// Conversation ID to reply on.
        /// </summary>
        public ConversationId ConversationId { get; }

        /// <summary>True if this response has a target topic path to route to, false if it is a deferred response.</summary>
        public bool IsRouting => TargetTopicPath != null;

        /// <summary>
        /// Private constructor.
        /// </summary>
        /// <param name="cid">Conversation ID.</param>
        /// <param name="topicPath">Topic path or <code>null</code> for a deferred response.</param>
        private RoutingSubscriptionResponse(ConversationId cid, string topicPath)
        {
            ConversationId = cid;
            TargetTopicPath = topicPath;
        }

        public override int GetHashCode()
        {
            // A deferred response has a null target, which hashes as 0.
            return HashCode.Combine(ConversationId.GetHashCode(), TargetTopicPath?.GetHashCode() ?? 0);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Uses string == so that two deferred responses with null targets compare equal.
            return obj is RoutingSubscriptionResponse other
                && ConversationId.Equals(other.ConversationId)
                && TargetTopicPath == other.TargetTopicPath;
        }

        public override string ToString()
        {
            return String.Format("{0}[{1},{2}]", GetType().Name, ConversationId, TargetTopicPath ?? "deferred");
        }
    }
}
