/*
 * Serializes message receiver registration requests: the extended parameters are written first,
 * then the conversation id. The constructor accepts only the message receiver parameters
 * serializer, so the path and keys travel with each request. CompleteRead wraps the decoded values
 * in a new request and reads nothing further.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class MessageReceiverControlRegistrationRequestSerializer : AbstractControlRegistrationRequestSerializer<MessageReceiverControlRegistrationRequest, MessageReceiverControlRegistrationParameters>
    {
        public MessageReceiverControlRegistrationRequestSerializer(
            MessageReceiverControlRegistrationParametersSerializer parametersSerializer,
            ConversationIdSerializer conversationIdSerializer) : base(parametersSerializer, conversationIdSerializer)
        {
        }

        protected override MessageReceiverControlRegistrationRequest CompleteRead(Stream input, MessageReceiverControlRegistrationParameters key, ConversationId cid)
        {
            return new MessageReceiverControlRegistrationRequest(key, cid);
        }
    }
}
