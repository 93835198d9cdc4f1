/*
 * Serialises generic control registration requests as plain parameters followed by a conversation
 * id, using the base request layout with the plain parameters serialiser as the key serialiser.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.IO;

    class ControlRegistrationRequestImplSerialiser : AbstractControlRegistrationRequestSerialiser<ControlRegistrationRequestImpl, ControlRegistrationParameters>
    {
        public ControlRegistrationRequestImplSerialiser(
            ControlRegistrationParametersSerialiser parametersSerialiser,
            Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser) 
            : base(
                keySerialiser: parametersSerialiser,
                idSerialiser: conversationIdSerialiser)
        {
        }

        /// <summary>
        /// Builds the request from the parameters and id already read; nothing more is read from
        /// the stream.
        /// </summary>
        protected override ControlRegistrationRequestImpl CompleteRead(
            Stream input,
            ControlRegistrationParameters key,
            Conversation.ConversationId cid)
        {
            return new ControlRegistrationRequestImpl(
                controlRegistrationParameters: key,
                cid: cid);
        }
    }
}
