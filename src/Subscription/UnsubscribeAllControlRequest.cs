using EvteNex.ClientInterface.Data.JSON;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// Used by a client to unsubscribe other clients from topics or topics that match a selector.
    /// </summary>
    internal sealed class UnsubscribeAllControlRequest
    {
        /// <summary>
        /// The topic selector whose subscribers are to be stopped.
        /// </summary>
        public string TopicSelector { get; }

        /// <summary>
        /// The session identifier of session to be unsubscribed.
        /// </summary>
        public IInternalSessionId SessionId { get; }

        /// <summary>
        /// Constructs a new UnsubscribeAllControlRequest.
        /// </summary>
        public UnsubscribeAllControlRequest(string selector) : this(selector, null)
        {
        }

        /// <summary>
        /// Constructs a new UnsubscribeAllControlRequest
        /// </summary>
        public UnsubscribeAllControlRequest(string selector, IInternalSessionId sessionId)
        {
            TopicSelector = selector;
            // Null when built with the selector alone, meaning no single session.
            SessionId = sessionId;
        }

        /// <summary>
        /// Calculates the hash code of this UnsubscribeAllControlRequest
        /// </summary>
        /// <returns>Hash code for this UnsubscribeAllControlRequest</returns>
        public override int GetHashCode() => HashCode.Combine(TopicSelector?.GetHashCode() ?? 0, SessionId?.GetHashCode() ?? 0);

        /// <summary>
        /// Compares this UnsubscribeAllControlRequest to another object for equality.
        /// </summary>
        /// <param name="obj">The object to compare to this UnsubscribeAllControlRequest.</param>
        /// <returns>
        /// <code>true</code> if <paramref name="obj"/> and this UnsubscribeAllControlRequest instance are
        /// the same instance or if both are instances of UnsubscribeAllControlRequest with
        /// the same selector and session.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Reference comparison, since obj is typed as object.
            if (obj == this)
            {
                return true;
            }

            // Yields null both for a null obj and for any other type, so either case returns
            // false.
            UnsubscribeAllControlRequest otherRequest = obj as UnsubscribeAllControlRequest;
            // Selector compares by value; static Equals treats two null SessionIds as equal. Keep
            // these fields in step with GetHashCode so equal requests hash alike.
            return otherRequest != null && (TopicSelector == otherRequest.TopicSelector &&
                Equals(SessionId, otherRequest.SessionId));
        }

        /// <summary>
        /// Produces a string representation of the UnsubscribeAllControlRequest.
        /// </summary>
        /// <returns>
        /// String representation of the UnsubscribeAllControlRequest.
        /// </returns>
        public override string ToString()
        {
            // A null selector or SessionId prints as an empty value rather than throwing.
            return "UnsubscribeAllControlRequest [Selector=" + TopicSelector + ", SessionId=" + SessionId + "]";
        }
    }
}
