/*
 * Serialises authentication registration requests by plugging the authentication parameters
 * serialiser and the conversation id serialiser into the generic request layout: parameters first,
 * then the conversation id.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.IO;

    using EvteNex.ClientInterface.Conversation;

    class AuthenticationControlRegistrationRequestSerialiser : AbstractControlRegistrationRequestSerialiser<AuthenticationControlRegistrationRequest, AuthenticationControlRegistrationParameters>
    {
        public AuthenticationControlRegistrationRequestSerialiser(
            AuthenticationControlRegistrationParametersSerialiser parametersSerialiser,
            Conversation.ConversationIdSerialiser conversationIdSerialiser) 
            : base(
                keySerialiser: parametersSerialiser,
                idSerialiser: conversationIdSerialiser)
        {
        }

        /// <summary>
        /// Reads nothing more from the stream; the parameters and id already read are all the
        /// request holds.
        /// </summary>
        protected override AuthenticationControlRegistrationRequest CompleteRead(
            Stream input,
            AuthenticationControlRegistrationParameters key,
            ConversationId cid)
        {
            return new AuthenticationControlRegistrationRequest(
                parameters: key,
                cid: cid);
        }
    }
}
