/*
 * Registration request carrying the authenticator parameters together with the id of the
 * conversation opened for the handler.
 */
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorRegistrationRequest : AbstractControlRegistrationRequest<AuthenticatorRegistrationParameters>
    {
        public AuthenticatorRegistrationRequest(AuthenticatorRegistrationParameters parameters, ConversationId cid)
            : base(parameters, cid)
        {
        }
    }
}
