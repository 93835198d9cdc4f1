/*
 * A request to close a session's client, carrying a reason string that counts in equality and
 * hashing next to the base request's session id.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class
        CloseClientRequest : AbstractSessionIdRequest
    {
        public string Reason { get; }

        private CloseClientRequest(Session.IInternalSessionId sessionId, string reason)
            : base(sessionId)
        {
            Reason = reason;
        }

        /// <summary>
        /// The reason is set to an empty string, so Reason is never null here.
        /// </summary>
        public CloseClientRequest(Session.IInternalSessionId sessionId)
            : this(sessionId, string.Empty)
        {
        }


        public override int GetHashCode() { return HashCode.Combine(base.GetHashCode(), Reason.GetHashCode()); }

        public override bool Equals(object obj)
        {
            // The base check runs first, and the cast then rejects objects that are not
            // CloseClientRequest.
            if (!base.Equals(obj)) return false;
            var other = obj as CloseClientRequest;
            return other != null && Reason.Equals(other.Reason);
        }
    }
}
