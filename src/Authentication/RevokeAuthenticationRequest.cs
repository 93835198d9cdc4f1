/*
 * Request to revoke the authentication of one session, carrying only that session's internal
 * identifier through its base class.
 */
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class RevokeAuthenticationRequest : AbstractSessionIdRequest
    {
        public RevokeAuthenticationRequest(IInternalSessionId sessionId)
            : base(sessionId)
        {
        }
    }
}
