/*
 * Pairs authentication registration parameters with a conversation id, passing both to the generic
 * control registration request base without adding anything.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using EvteNex.ClientInterface.Conversation;

    class AuthenticationControlRegistrationRequest : AbstractControlRegistrationRequest<AuthenticationControlRegistrationParameters>
    {
        public AuthenticationControlRegistrationRequest(
            AuthenticationControlRegistrationParameters parameters, 
            ConversationId cid)
            : base(parameters, cid)
        {
        }
    }
}
