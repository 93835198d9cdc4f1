using System;
using System.Text;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Authentication {
    /// <summary>
    /// The network level object allowing incoming network authentication
    /// requests to be modeled as a client-side object and then passed to the
    /// appropriate authentication handler.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationRequest {

        /// <summary>
        /// Gets the security principal.
        /// </summary>
        public string Principal { get; }

        /// <summary>
        /// Gets the <see cref="ICredentials"/> for the security principal.
        /// </summary>
        public ICredentials Credentials { get; }

        /// <summary>
        /// Gets the session details requested for this client.
        /// </summary>
        public ISessionDetails SessionDetails { get; }

        /// <summary>
        /// Gets the <see cref="Conversation.ConversationId"/> for this request.
        /// </summary>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// All four parts are required, because Equals, GetHashCode and ToString use each of them
        /// without null checks.
        /// </summary>
        public AuthenticationRequest(
                string principal, ICredentials credentials,
                ISessionDetails sessionDetails, ConversationId conversationId) {

            Principal = principal ?? throw new ArgumentNullException(nameof(principal));
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            SessionDetails = sessionDetails ?? throw new ArgumentNullException(nameof(sessionDetails));
            ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) {
                return true;
            }

            var that = obj as AuthenticationRequest;
            // Equality includes the conversation id, so matching credentials on different
            // conversations make different requests.
            return that != null
                   && Principal == that.Principal
                   && Credentials.Equals(that.Credentials)
                   && SessionDetails.Equals(that.SessionDetails)
                   && ConversationId.Equals(that.ConversationId);
        }

        public override int GetHashCode() {
            return HashCode.Combine(
                Principal.GetHashCode(),
                Credentials.GetHashCode(),
                SessionDetails.GetHashCode(),
                ConversationId.GetHashCode());
        }

        public override string ToString() {
            // Example: "{ Principal=p, Credentials=<c>, Details=<d>, ConversationId=<id> }".
            return new StringBuilder("{ ")
                .Append("Principal=").Append(Principal)
                .Append(", Credentials=").Append(Credentials)
                .Append(", Details=").Append(SessionDetails)
                .Append(", ConversationId=").Append(ConversationId)
                .Append(" }")
                .ToString();
        }
    }
}
