using System;

using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A request to subscribe to a topic.
    /// </summary>
    internal sealed class SubscriptionRequest
    {
        /// <summary>
        /// The session ID.
        /// </summary>
        public IInternalSessionId SessionId { get; }

        /// <summary>
        /// The topic selector expression.
        /// </summary>
        public string TopicSelector { get; }

        /// <summary>
        /// The subscription scope.
        /// </summary>
        public string Scope { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sessionId">The session ID.</param>
        /// <param name="selector">The selector.</param>
        /// <param name="scope">The subscription scope.</param>
        public SubscriptionRequest(
            IInternalSessionId sessionId,
            string selector,
            string scope)
        {
            // All three arguments are rejected if null, so GetHashCode, Equals and the serializer
            // can use them without checks.
            SessionId = sessionId ?? throw new ArgumentNullException(nameof(sessionId));
            TopicSelector = selector ?? throw new ArgumentNullException(nameof(selector));
            Scope = scope ?? throw new ArgumentNullException(nameof(scope));
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash covers the selector, the session ID and the scope, the same three fields
            // that Equals compares.
            return HashCode.Combine(
                TopicSelector.GetHashCode(),
                SessionId.GetHashCode(),
                Scope.GetHashCode());
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            var other = obj as SubscriptionRequest;
            // The selector is compared by value with ==, while the session ID and scope use
            // Equals; all three must match.
            return other != null
                && TopicSelector == other.TopicSelector
                && SessionId.Equals(other.SessionId)
                && Scope.Equals(other.Scope);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format(
                "{0}[{1}, {2}, {3}]",
                GetType().Name,
                SessionId,
                TopicSelector,
                Scope);
        }
    }
}
