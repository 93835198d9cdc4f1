using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.TopicSelectors;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription
{
    /// <summary>
    /// This class fully represents a Subscribe/Unsubscribe request to the data distribution layer.
    /// </summary>
    /// <userdoc>
    /// - No object identity.
    /// - Immutable and safe for publication between threads.
    /// </userdoc>
    internal class SubscriptionRequest : AbstractContextInjectable
    {
        /// <summary>
        /// Gets the session identifier for this request.
        /// </summary>
        /// <value>The session identifier.</value>
        public ISessionId SessionId { get; private set; }

        /// <summary>
        /// Gets the topic selector used to select the topics to subscribe to.
        /// </summary>
        /// <value>The topic selector.</value>
        public IInternalTopicSelector TopicSelector { get; private set; }

        /// <summary>
        /// Creates a new SubscriptionRequest with the given session ID and selector.
        /// </summary>
        /// <param name="id">The session identifier.</param>
        /// <param name="selector">The topic selector.</param>
        public SubscriptionRequest(ISessionId id, IInternalTopicSelector selector) : this(id, selector, null)
        {
        }

        /// <summary>
        /// Creates a new SubscriptionRequest
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="selector">The topic selector.</param>
        /// <param name="conversationId">The context.</param>
        public SubscriptionRequest(ISessionId sessionId, IInternalTopicSelector selector, ConversationId conversationId) : base(conversationId)
        {
            // No argument is checked here; Equals dereferences TopicSelector and SessionId, so
            // they are expected to be non-null.
            SessionId = sessionId;
            TopicSelector = selector;
        }

        /// <inheritdoc></inheritdoc>
        public override int GetHashCode()
        {
            // The hash omits the base context, which is allowed because equal objects still hash
            // alike.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, TopicSelector, SessionId);
        }

        /// <inheritdoc></inheritdoc>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // The base comparison runs first so requests from different contexts never compare
            // equal.
            if (!base.Equals(obj))
            {
                return false;
            }

            if (!(obj is SubscriptionRequest other))
            {
                return false;
            }

            // Selector and session id must both match in addition to the base state.
            return TopicSelector.Equals(other.TopicSelector) && SessionId.Equals(other.SessionId);
        }

        /// <inheritdoc></inheritdoc>
        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            // The context is not printed, only session id and selector.
            return $"{GetType().Name}[{SessionId}, {TopicSelector}]";
        }
    }
}
