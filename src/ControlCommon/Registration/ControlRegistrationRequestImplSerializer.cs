/*
 * Serializes requests that carry plain registration parameters: the parameters are written through
 * the supplied parameters serializer, then the conversation id. On reading, CompleteRead only
 * pairs the already decoded parameters and id into a new request and consumes nothing more from
 * the stream.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class ControlRegistrationRequestImplSerializer : AbstractControlRegistrationRequestSerializer<ControlRegistrationRequestImpl, ControlRegistrationParameters>
    {
        public ControlRegistrationRequestImplSerializer(
            ControlRegistrationParametersSerializer parametersSerializer,
            ConversationIdSerializer conversationIdSerializer) : base(parametersSerializer, conversationIdSerializer)
        {
        }

        protected override ControlRegistrationRequestImpl CompleteRead(Stream input, ControlRegistrationParameters key, ConversationId cid)
        {
            return new ControlRegistrationRequestImpl(key, cid);
        }
    }
}
