using System;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// Request to get a scope map contained by the <see cref="ISubscriptionWrite"/> object for a given session.
    /// </summary>
    internal sealed class GetSelectorsRequest
    {
        /// <summary>
        /// The id of the session for which we are getting the scope map.
        /// </summary>
        public IInternalSessionId SessionId { get; }

        public GetSelectorsRequest(IInternalSessionId sessionId)
        {
            // A null session id is rejected here, so Equals and GetHashCode can dereference
            // SessionId without checks.
            SessionId = sessionId ?? throw new ArgumentNullException(nameof(sessionId));
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return SessionId.GetHashCode();
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // Equality depends only on the session id, consistent with GetHashCode.
            return obj is GetSelectorsRequest msg && SessionId.Equals(msg.SessionId);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"GetSelectorsRequest [SessionId={SessionId}]";
        }
    }
}
