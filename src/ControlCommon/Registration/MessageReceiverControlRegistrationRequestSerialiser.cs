/*
 * Serialises message receiver registration requests through the generic request layout: the
 * message receiver parameters through their serialiser, then the conversation id. The request
 * class adds no fields of its own to the stream.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.IO;

    class MessageReceiverControlRegistrationRequestSerialiser : AbstractControlRegistrationRequestSerialiser<MessageReceiverControlRegistrationRequest, MessageReceiverControlRegistrationParameters>
    {
        public MessageReceiverControlRegistrationRequestSerialiser(
            MessageReceiverControlRegistrationParametersSerialiser parametersSerialiser,
            Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser) 
            : base(
                keySerialiser: parametersSerialiser,
                idSerialiser: conversationIdSerialiser)
        {
        }

        /// <summary>
        /// Wraps the parameters and id already read into the request; no extra fields follow on the
        /// wire.
        /// </summary>
        protected override MessageReceiverControlRegistrationRequest CompleteRead(
            Stream input,
            MessageReceiverControlRegistrationParameters key,
            Conversation.ConversationId cid)
        {
            return new MessageReceiverControlRegistrationRequest(
                parameters: key,
                cid: cid);
        }
    }
}
