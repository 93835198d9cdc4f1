/*
 * Holds an authentication request's principal, credentials and session details, plus a
 * conversation id that is handed to the base class as its context. Equality and hashing combine
 * the base class's result with all three fields, so two requests match only when the base agrees
 * and each field is equal. ToString adds the context it gets from GetContextUnchecked. The
 * three-argument constructor passes a null conversation id to the four-argument one.
 */
using System.ComponentModel;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Authentication
{
    /// <summary>
    /// A request to authenticate, used to send credentials to the server.
    /// </summary>
    internal class AuthenticationRequest : AbstractContextInjectable
    {
        /// <returns>the principal</returns>
        public string Principal { get; private set; }

        /// <returns>the credentials</returns>
        public ICredentials Credentials { get; private set; }

        /// <returns>the seesion details</returns>
        public ISessionDetails SessionDetails { get; private set; }

        /// <summary>
        /// Create an instance of this class. The conversation id defaults to null
        /// </summary>
        public AuthenticationRequest(
            string principal,
            ICredentials credentials,
            ISessionDetails sessionDetails)
            : this(principal, credentials, sessionDetails, null)
        {
        }

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        public AuthenticationRequest(
            string principal,
            ICredentials credentials,
            ISessionDetails sessionDetails,
            ConversationId conversationId) : base(conversationId)
        {
            this.Principal = principal;
            this.Credentials = credentials;
            this.SessionDetails = sessionDetails;
        }

        /// <summary>
        /// The hash starts from the base hash, so the conversation context counts here just as
        /// base.Equals makes it count in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Calculate(
                base.GetHashCode(),
                Principal,
                Credentials,
                SessionDetails);
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            // The base comparison runs first; if it fails, no field is compared.
            if (!base.Equals(obj))
            {
                return false;
            }

            // The type pattern both checks and casts the object, then each of the three fields is
            // compared with its own Equals.
            return obj is AuthenticationRequest request &&
                Principal.Equals(request.Principal) &&
                Credentials.Equals(request.Credentials) &&
                SessionDetails.Equals(request.SessionDetails);
        }

        [Localizable(false)]
        public override string ToString()
        {
            // Produces five colon-separated parts: the runtime type name, the three fields, then
            // the context.
            return string.Format(
                "{0} : {1} : {2} : {3} : {4}",
                GetType().Name,
                Principal,
                Credentials,
                SessionDetails,
                GetContextUnchecked());
        }
    }
}
