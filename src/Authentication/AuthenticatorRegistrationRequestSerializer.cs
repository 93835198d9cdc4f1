/*
 * Reads and writes AuthenticatorRegistrationRequest by reusing the base serializer with the
 * injected parameters and conversation id serializers.
 */
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Conversation;
using System.IO;
using EvteNex.ClientInterface.Conversation.Conversation;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorRegistrationRequestSerializer : AbstractControlRegistrationRequestSerializer<AuthenticatorRegistrationRequest, AuthenticatorRegistrationParameters>
    {
        public AuthenticatorRegistrationRequestSerializer(AuthenticatorRegistrationParametersSerializer parametersSerializer, ConversationIdSerializer conversationIdSerializer)
            : base(parametersSerializer, conversationIdSerializer)
        {
        }

        /// <summary>
        /// The parameters and conversation id are already decoded when this runs, and nothing
        /// follows them, so this only builds the request.
        /// </summary>
        protected override AuthenticatorRegistrationRequest CompleteRead(Stream input, AuthenticatorRegistrationParameters key, ConversationId cid)
        {
            return new AuthenticatorRegistrationRequest(key, cid);
        }
    }
}
